/*
 * Drives the calibration screen. The constructor takes the read model of the repository's first
 * descriptor and builds the child view models for levels, admittance, pressure, certificate fields
 * and the two probe overviews. It then registers for messenger events. UpdateHardwareInfo copies
 * device details and the read model's contra phones into bindable properties, writing "-" wherever
 * a probe or phone is absent. Event handlers close the window on disconnect and mark overview or
 * contra statuses. Commands export, import or reset calibration settings by sending messenger
 * commands and then refreshing CertificateFieldsVM. MainWindow forwards its Closing event to
 * WindowClosing, and Dispose releases the children and unregisters before the base is disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using IxbeVel.Immittance.Zodiac.Interface;
using Jalvetro.Framework.DialogService.Interface;
using System.Windows.Input;
using NorsaVel.GenericXmlSerializer;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;



namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Messenger, DeviceDetails, ZDev, ScrAvailable and DiagAvailable are used here but not
    /// declared in this class, so they come through CalibrationVMBase.
    /// </summary>
    internal class MainViewVM : CalibrationVMBase
    {

        private readonly IxbeVel.ReportBuilder.ReportBuilder.Interface.IReporting _reporting;
        private readonly IxbeVel.Immittance.Zodiac.Interface.Calibration.Model.ICalibrationModelRepository _repository;
        private readonly IDialogService _dialogService;
		private readonly ICalibrationReadModel _readModel;
        /// <summary>
        /// The export and import dialogs both use this value, as their default extension and in
        /// their filter, which ends in "| *.zcalsettings".
        /// </summary>
        private const string _settingsExtension = ".zcalsettings";

        #region Properties
        /// <summary>
        /// Assigned from outside this class. HandleEvent for a disconnect closes it and sets it to
        /// null, so a second disconnect event does not call Close again.
        /// </summary>
        public MainWindow MainWindow { get; set; }

        #endregion

        #region Private fields

        private StringBuilder _infoTextBuilder = new StringBuilder();


        #endregion

        /// <summary>
        /// Only creates the status view models. The read model, the child view models and the
        /// commands stay null here, so Leaving, Dispose and the commands depend on the other
        /// constructor having run.
        /// </summary>
        internal MainViewVM()
        {
            InitializeCalStatusVMs();
        }


        /// <summary>
        /// Order matters: the read model must exist before the overview, levels and certificate
        /// view models that take it. The status view models must exist before the handlers and
        /// UpdateHardwareInfo write to their Status.
        /// </summary>
        public MainViewVM(
            IGUIMessenger messenger,
            IDeviceDetailsProvider deviceDetailsProvider,
            IZodiacDevice device,
            IDialogService dialogService,
            IReporting reporting,
            IxbeVel.Immittance.ConfigurationSettings.Interface.IConfigurationSettings _configurationSettings,
            IxbeVel.Immittance.Zodiac.Interface.Calibration.Model.ICalibrationModelRepository repository) :
            base(messenger, deviceDetailsProvider, device)
        {
            _reporting = reporting;
            _dialogService = dialogService;
            _repository = repository;
            // First() throws InvalidOperationException if GetDescriptors yields nothing, so the
            // constructor needs at least one descriptor. The Value of the first entry selects the
            // read model used for the whole screen.
            _readModel = _repository.GetReadModel(_repository.GetDescriptors().First().Value);

            // The two overviews share the read model and differ only in the last argument: false
            // for the diagnostic probe and true for the screener. The CalibrationInfoUpdateEvent
            // handler writes to the matching one.
            DiagOverviewVM = new ProbeCalibrationOverviewVM(messenger, _readModel, false);
            ScrOverviewVM = new ProbeCalibrationOverviewVM(messenger, _readModel, true);

            InitializeCalStatusVMs();

            LevelsCalibrationVM = new LevelsCalibrationVM(messenger, deviceDetailsProvider, device, _readModel, dialogService);
            // Unlike the levels view model, this one gets null instead of the read model, and
            // InServiceCal is set to true.
            AdmittanceCalibrationVM = new AdmittanceCalibrationVM(messenger, deviceDetailsProvider, device, null, dialogService) { InServiceCal = true };

            PressureCalibrationVM = new PressureCalibrationVM(messenger, deviceDetailsProvider, device, dialogService);


            CertificateFieldsVM = new CertificateFieldsVM(messenger, deviceDetailsProvider, device, dialogService, reporting, _repository);

            // Two HandleEvent overloads are registered here and at the
            // DeviceConnectionStateChangedEvent line. The overload is picked by event type, and
            // Dispose removes both through Unregister(this).
            Messenger.Register<CalibrationProbeStatusUpdatedEvent>(this, HandleEvent);

            ResetSettingsCommand = new DelegateCommand(this.ResetSettingsCommandExecute);
            ExportCalSettingsCommand = new DelegateCommand(this.ExportCalSettingsCommandExecute);
            ImportCalSettingsCommand = new DelegateCommand(this.ImportCalSettingsCommandExecute);

            Messenger.Register<DeviceConnectionStateChangedEvent>(this, HandleEvent);

            // Fills every displayed serial, date, ID and count once at startup. Later refreshes
            // come from the CalibrationDataUpdatedEvent<HardwareInfo> override.
            UpdateHardwareInfo();
            GetLabels();
        }

        /// <summary>
        /// Copies localized resource strings into the bindable label properties once. Nothing in
        /// the code shown sets them again.
        /// </summary>
        private void GetLabels()
        {
            MeasurementStatisticsLabel = StringResource.MeasurementStatistics;
            TympanogramLabel = StringResource.TympFull;
            ReflexScreeningLabel = StringResource.ReflexScreening;
            ReflexThresholdLabel = StringResource.ReflexThreshold;
            ReflexDecayLabel = StringResource.ReflexDecay;
            ProbeCheckLabel = StringResource.ProbeCheck;
            AdmittanceCalibrationLabel = StringResource.AdmittanceCalibration;
        }

        /// <summary>
        /// Only ContraPhone updates are handled. The status goes to ContraReflexInsert when the
        /// read model's current contra phone is of Insert type, and to ContraReflexSupra for any
        /// other type.
        /// </summary>
        private void HandleEvent(CalibrationProbeStatusUpdatedEvent ev)
        {
            switch (ev.StatusField)
            {
                // Contra phone
                case CalibrationProbeStatusField.ContraPhone:
                    if (_readModel.CurrentContraReflexPhone.Details.Type == TestModel.Interface.ContraPhoneType.Insert)
                    {
                        ContraReflexInsert.Status = ev.Status;
                    }
                    else
                    {
                        ContraReflexSupra.Status = ev.Status;
                    }
                    break;

                // Any other status field does nothing
                default:
                    break;
            }
        }

        /// <summary>
        /// With ||, evaluation stops at the first child that returns true. For example, if
        /// LevelsCalibrationVM returns true, the admittance and pressure view models are not asked.
        /// WindowClosing treats a true result as a reason to cancel closing.
        /// </summary>
        public override bool Leaving()
        {
            return LevelsCalibrationVM.Leaving() || AdmittanceCalibrationVM.Leaving() || PressureCalibrationVM.Leaving();
        }

        private void HandleEvent(DeviceConnectionStateChangedEvent ev)
        {
            // Close window if device is disconnected
            if (ev.Connected == false && MainWindow != null)
            {
                MainWindow.Close();
                MainWindow = null;
            }
            // The warning is shown on every disconnect, even when no MainWindow was set.
            if (ev.Connected == false)
            {
                // The message box runs on a started Task that is never awaited, so this handler
                // returns without waiting for the user to answer.
                var pri = new System.Threading.Tasks.Task(() =>
                        _dialogService.ShowWarningMessageBox(StringResource.Warning, StringResource.DeviceDisconnectedWarning, JalvetroMessageBoxButtons.Ok)
                );
                pri.Start();
            }
        }


        /// <summary>
        /// Called when the main window is closing; cancels closing while a connected device refuses to leave.
        /// </summary>
        public void WindowClosing(System.ComponentModel.CancelEventArgs e)
        {
            // When the device is not connected, Leaving is not called and closing is never
            // cancelled.
            if (ZDev.IsConnected)
            {
                bool cancelled=Leaving();
               if (cancelled)
                {
                    e.Cancel = true;
                   
                }
            }
        }



        /// <summary>
        /// Disposes every child view model this constructor created before unregistering from the
        /// messenger.
        /// </summary>
        public override void Dispose()
        {
            LevelsCalibrationVM.Dispose();
            AdmittanceCalibrationVM.Dispose();
            PressureCalibrationVM.Dispose();
            CertificateFieldsVM.Dispose();
            DiagOverviewVM.Dispose();
            ScrOverviewVM.Dispose();

            // Removes both event registrations made in the constructor for this instance.
            Messenger.Unregister(this);

            // BELOW: Base class must always be last to be disposed.
            base.Dispose();
        }

        #region CalibrationMessages
        /// <summary>
        /// The base handler runs first, so the properties are re-read from DeviceDetails only after
        /// the base has processed the update.
        /// </summary>
        protected override void HandleEvent(CalibrationDataUpdatedEvent<HardwareInfo> ev)
        {
            base.HandleEvent(ev);
            UpdateHardwareInfo();
        }

        

        /// <summary>
        /// The device calibration date and ID are taken from the pressure calibration fields of the
        /// hardware info. Every DateTime is formatted with ToShortDateString, which uses the
        /// current culture.
        /// </summary>
        private void UpdateHardwareInfo()
        {
            var hwInfo = DeviceDetails.HardwareInfo;

            DeviceCalDate = hwInfo.PressureCalibrationDate.ToShortDateString();
            DeviceCalId = hwInfo.PressureCalibrationOperatorId;
            DeviceSerial = DeviceDetails.SerialNumber;
            NumberOfTymps = DeviceDetails.NumberOfTymps;
            NumberOfReflexScreenings = DeviceDetails.NumberOfReflexScreenings;
            NumberOfReflexThresholds = DeviceDetails.NumberOfReflexThresholds;
            NumberOfReflexDecays = DeviceDetails.NumberOfReflexDecays;
            NumberOfProbeChecks = DeviceDetails.NumberOfProbeChecks;
            NumberOfAdmittanceCalibrations = DeviceDetails.NumberOfAdmittanceCalibrations;

            // If the screener is not available, all five screener strings become "-" and the
            // probe's data is never read.
            if (ScrAvailable)
            {
                var probe1 = DeviceDetails.HardwareInfo.ScreenerProbe;
                ScrSerial = probe1.SerialNumber;
                ScrStandard = Utils.ToMultiLineString(probe1.CalibrationStandard);
                ScrCalDate = probe1.CalibrationDate.ToShortDateString();
                ScrAdmCalDate = probe1.AdmittanceCalibrationDate.ToShortDateString();
                ScrCalId = probe1.CalibrationId;
            }

            else
            {
                ScrSerial = "-";
                ScrStandard = "-";
                ScrCalDate = "-";
                ScrAdmCalDate = "-";
                ScrCalId = "-";
            }

            // Same pattern for the diagnostic probe: real values when available, otherwise "-" in
            // all five fields.
            if (DiagAvailable)
            {
                var probe1 = DeviceDetails.HardwareInfo.DiagnosticProbe;
                DiagSerial = probe1.SerialNumber;
                DiagStandard = Utils.ToMultiLineString(probe1.CalibrationStandard);
                DiagCalDate = probe1.CalibrationDate.ToShortDateString();
                DiagAdmCalDate = probe1.AdmittanceCalibrationDate.ToShortDateString();
                DiagCalId = probe1.CalibrationId;
            }

            else
            {
                DiagSerial = "-";
                DiagStandard = "-";
                DiagCalDate = "-";
                DiagAdmCalDate = "-";
                DiagCalId = "-";
            }

            // A missing insert contra phone also sets its status to NotToMeasure, so the status
            // indicator changes together with the text fields.
            if (_readModel.InsertContraPhone != null)
            {
                var contra1 = _readModel.InsertContraPhone;
                ContraReflexInsert.Status = contra1.Status;
                ContraSerialInsert = contra1.Details.SerialNumber;
                ContraStandardInsert = Utils.ToMultiLineString(contra1.Details.CalibrationStandard);
                ContraCalDateInsert = contra1.Details.CalibrationDate.ToShortDateString();
                ContraCalIdInsert = contra1.Details.CalibrationId;
            }

            else
            {
                ContraReflexInsert.Status = CalStatusEnum.NotToMeasure;
                ContraSerialInsert = "-";
                ContraStandardInsert = "-";
                ContraCalDateInsert = "-";
                ContraCalIdInsert = "-";
            }

            // Mirrors the insert branch for the supra contra phone.
            if (_readModel.SupraContraPhone != null)
            {
                var contra2 = _readModel.SupraContraPhone;
                ContraReflexSupra.Status = contra2.Status;
                ContraSerialSupra = contra2.Details.SerialNumber;
                ContraStandardSupra = Utils.ToMultiLineString(contra2.Details.CalibrationStandard);
                ContraCalDateSupra = contra2.Details.CalibrationDate.ToShortDateString();
                ContraCalIdSupra = contra2.Details.CalibrationId;
            }
            else
            {
                ContraReflexSupra.Status = CalStatusEnum.NotToMeasure;
                ContraSerialSupra = "-";
                ContraStandardSupra = "-";
                ContraCalDateSupra = "-";
                ContraCalIdSupra = "-";
            }
        }
        #endregion CalibrationMessages

        #region Properties
        public PressureCalibrationVM PressureCalibrationVM { get; protected set; }
        public AdmittanceCalibrationVM AdmittanceCalibrationVM { get; protected set; }

        public LevelsCalibrationVM LevelsCalibrationVM { get; protected set; }

        public CertificateFieldsVM CertificateFieldsVM { get; protected set; }

        public ProbeCalibrationOverviewVM DiagOverviewVM { get; protected set; }
        public ProbeCalibrationOverviewVM ScrOverviewVM { get; protected set; }

        public CalStatusVM ContraReflexInsert { get; protected set; }
        public CalStatusVM ContraReflexSupra { get; protected set; }

        public CalStatusVM LegendDone { get; protected set; }
        public CalStatusVM LegendNotMeasured { get; protected set; }
        public CalStatusVM LegendNotToMeasure { get; protected set; }


        /// <summary>
        /// A probe other than Screener updates the diagnostic overview. Only three Info values are
        /// handled, and each only sets Done, so a status set here is never reset by this handler.
        /// Any other Info value is ignored.
        /// </summary>
        protected override void HandleEvent(CalibrationInfoUpdateEvent ev)
        {
            ProbeCalibrationOverviewVM _overview;

            if (ev.Probe == ProbeType.Screener)
            {
                _overview = ScrOverviewVM;
            }

            else
            {
                _overview = DiagOverviewVM;
            }

            switch (ev.Info)
            {
                case CalibrationInfo.FullAdmittanceCalibration:
                    _overview.Admittance.Status = CalStatusEnum.Done;
                    break;

                case CalibrationInfo.PressureCalibration:
                    _overview.Pressure.Status = CalStatusEnum.Done;
                    break;

                case CalibrationInfo.IpsiReflexScreeningTest:
                    _overview.IpsiReflex.Status = CalStatusEnum.Done;
                    break;
            }
        }
        #region Strings holding calibration status

        /// <summary>
        /// Each of these properties stores its value in the base class under a key equal to its own
        /// name, through GetValue and SetValue.
        /// </summary>
        public string DeviceSerial { get { return GetValue<string>("DeviceSerial"); }
            set { SetValue<string>("DeviceSerial", value); }
        }

        public string DeviceCalId { get { return GetValue<string>("DeviceCalId"); }
            set { SetValue<string>("DeviceCalId", value); }
        }

        public string DeviceCalDate { get { return GetValue<string>("DeviceCalDate"); }
            set { SetValue<string>("DeviceCalDate", value); }
        }

        public string ScrSerial { get { return GetValue<string>("ScrSerial"); }
            set { SetValue<string>("ScrSerial", value); }
        }

        public string ScrCalId
        {
            get { return GetValue<string>("ScrCalId"); }
            set { SetValue<string>("ScrCalId", value); }
        }

        public string ScrStandard { get { return GetValue<string>("ScrStandard"); }
            set { SetValue<string>("ScrStandard", value); }
        }

        public string ScrAdmCalDate
        {
            get { return GetValue<string>("ScrAdmCalDate"); }
            set { SetValue<string>("ScrAdmCalDate", value); }
        }

        public string ScrCalDate
        {
            get { return GetValue<string>("ScrCalDate"); }
            set { SetValue<string>("ScrCalDate", value); }
        }

        public string DiagSerial
        {
            get { return GetValue<string>("DiagSerial"); }
            set { SetValue<string>("DiagSerial", value); }
        }

        public string DiagCalId
        {
            get { return GetValue<string>("DiagCalId"); }
            set { SetValue<string>("DiagCalId", value); }
        }

        public string DiagStandard
        {
            get { return GetValue<string>("DiagStandard"); }
            set { SetValue<string>("DiagStandard", value); }
        }

        public string DiagAdmCalDate
        {
            get { return GetValue<string>("DiagAdmCalDate"); }
            set { SetValue<string>("DiagAdmCalDate", value); }
        }

        public string DiagCalDate
        {
            get { return GetValue<string>("DiagCalDate"); }
            set { SetValue<string>("DiagCalDate", value); }
        }


        public string ContraSerialInsert
        {
            get { return GetValue<string>("ContraSerialInsert"); }
            set { SetValue<string>("ContraSerialInsert", value); }
        }

        public string ContraCalIdInsert
        {
            get { return GetValue<string>("ContraCalIdInsert"); }
            set { SetValue<string>("ContraCalIdInsert", value); }
        }

        public string ContraStandardInsert
        {
            get { return GetValue<string>("ContraStandardInsert"); }
            set { SetValue<string>("ContraStandardInsert", value); }
        }

        public string ContraCalDateInsert
        {
            get { return GetValue<string>("ContraCalDateInsert"); }
            set { SetValue<string>("ContraCalDateInsert", value); }
        }


        public string ContraSerialSupra
        {
            get { return GetValue<string>("ContraSerialSupra"); }
            set { SetValue<string>("ContraSerialSupra", value); }
        }

        public string ContraCalIdSupra
        {
            get { return GetValue<string>("ContraCalIdSupra"); }
            set { SetValue<string>("ContraCalIdSupra", value); }
        }

        public string ContraStandardSupra
        {
            get { return GetValue<string>("ContraStandardSupra"); }
            set { SetValue<string>("ContraStandardSupra", value); }
        }

        public string ContraCalDateSupra
        {
            get { return GetValue<string>("ContraCalDateSupra"); }
            set { SetValue<string>("ContraCalDateSupra", value); }
        }

        #endregion Strings holding calibration status

        #region Number of measurements
        /// <summary>
        /// These counts are copied from DeviceDetails in UpdateHardwareInfo and are not written
        /// anywhere else in this class.
        /// </summary>
        public int NumberOfTymps
        {
            get { return GetValue<int>("NumberOfTymps"); }
            set { SetValue<int>("NumberOfTymps", value); }
        }

        public int NumberOfReflexScreenings
        {
            get { return GetValue<int>("NumberOfReflexScreenings"); }
            set { SetValue<int>("NumberOfReflexScreenings", value); }
        }

        public int NumberOfReflexThresholds
        {
            get { return GetValue<int>("NumberOfReflexThresholds"); }
            set { SetValue<int>("NumberOfReflexThresholds", value); }
        }

        public int NumberOfReflexDecays
        {
            get { return GetValue<int>("NumberOfReflexDecays"); }
            set { SetValue<int>("NumberOfReflexDecays", value); }
        }


        public int NumberOfProbeChecks
        {
            get { return GetValue<int>("NumberOfProbeChecks"); }
            set { SetValue<int>("NumberOfProbeChecks", value); }
        }

        public int NumberOfAdmittanceCalibrations
        {
            get { return GetValue<int>("NumberOfAdmittanceCalibrations"); }
            set { SetValue<int>("NumberOfAdmittanceCalibrations", value); }
        }

        /// <summary>
        /// Set once by GetLabels during construction.
        /// </summary>
        public string MeasurementStatisticsLabel { get { return GetValue<string>("MeasurementStatisticsLabel"); } set { SetValue<string>("MeasurementStatisticsLabel", value); } }
        public string TympanogramLabel { get { return GetValue<string>("TympanogramLabel"); } set { SetValue<string>("TympanogramLabel", value); } }
        public string ReflexScreeningLabel { get { return GetValue<string>("ReflexScreeningLabel"); } set { SetValue<string>("ReflexScreeningLabel", value); } }
        public string ReflexThresholdLabel { get { return GetValue<string>("ReflexThresholdLabel"); } set { SetValue<string>("ReflexThresholdLabel", value); } }
        public string ReflexDecayLabel { get { return GetValue<string>("ReflexDecayLabel"); } set { SetValue<string>("ReflexDecayLabel", value); } }
        public string ProbeCheckLabel { get { return GetValue<string>("ProbeCheckLabel"); } set { SetValue<string>("ProbeCheckLabel", value); } }
        public string AdmittanceCalibrationLabel { get { return GetValue<string>("AdmittanceCalibrationLabel"); } set { SetValue<string>("AdmittanceCalibrationLabel", value); } }

        #endregion
        #endregion Properties

        #region Commands
        /// <summary>
        /// The setters are private, and the constructor assigns all three commands once.
        /// </summary>
        public ICommand ResetSettingsCommand
        {
            get { return GetValue<ICommand>("ResetSettingsCommand"); }
            private set { SetValue<ICommand>("ResetSettingsCommand", value); }
        }

        public ICommand ExportCalSettingsCommand
        {
            get { return GetValue<ICommand>("ExportCalSettingsCommand"); }
            private set { SetValue<ICommand>("ExportCalSettingsCommand", value); }
        }

        public ICommand ImportCalSettingsCommand
        {
            get { return GetValue<ICommand>("ImportCalSettingsCommand"); }
            private set { SetValue<ICommand>("ImportCalSettingsCommand", value); }
        }


        #endregion

        #region Command executes

        /// <summary>
        /// The settings object is built from the certificate fields before the dialog opens. It is
        /// discarded if the user cancels.
        /// </summary>
        private void ExportCalSettingsCommandExecute()
        {
            var settings = new ConfigurationSettings.Interface.PersistedCalibrationSettings(CertificateFieldsVM.CreateSettings());

            var saveFileDialog = _dialogService.GetSaveFileDialog();
            saveFileDialog.DefaultExt = _settingsExtension;
            saveFileDialog.Filter = StringResource.CalibrationSettingsFileFilter + "| *" + _settingsExtension;
            saveFileDialog.Title = StringResource.CalibrationSettingsExportDialog;

            var result = saveFileDialog.ShowDialog();
            // Only a true result writes the file. Both null and false skip the export.
            if (result != null && result == true)
            {
                GenericXmlSerializer.ObjectToXmlFile(settings, saveFileDialog.FileName);
            }
        }
        /// <summary>
        /// Deserializes the chosen file, sends it as a CalibrationDataCmd, and then refreshes the
        /// certificate fields. Nothing is sent if the dialog returns null or false.
        /// </summary>
        private void ImportCalSettingsCommandExecute()
        {
            var openFileDialog = _dialogService.GetOpenFileDialog();
            openFileDialog.DefaultExt = _settingsExtension;
            openFileDialog.Filter = StringResource.CalibrationSettingsFileFilter + "| *" + _settingsExtension;
            openFileDialog.Title = StringResource.CalibrationSettingsImportDialog;

            var result = openFileDialog.ShowDialog();
            if (result != null && result == true)
            {
                var cmd = new CalibrationDataCmd<CalibrationSettings>(new CalibrationSettings(GenericXmlSerializer.XmlFileToObject<ConfigurationSettings.Interface.PersistedCalibrationSettings>(openFileDialog.FileName)));
                Messenger.Send(cmd);
                // update UI
                CertificateFieldsVM.UpdateCalibrationSettings(_readModel.Settings);
            }
        }

        /// <summary>
        /// Runs only when the user answers Yes. It first stores null as the
        /// AnnualCalibrationSettings configuration value under a new TransactionId, then sends
        /// default calibration settings.
        /// </summary>
        private void ResetSettingsCommandExecute()
        {
            if (_dialogService.ShowMessageBox(StringResource.Question, StringResource.ResetCalibrationSettingsAndCertificateHeader, JalvetroMessageBoxButtons.YesNo) ==  JalvetroMessageBoxResult.Yes)
            {
                ConfigurationSettings.Interface.PersistedCalibrationSettings persistedCalSettings = null;
                var settingsDict = new Dictionary<ConfigurationSettings.Interface.ConfigurationSettingId, object>
                {
                    [ConfigurationSettings.Interface.ConfigurationSettingId.AnnualCalibrationSettings] = persistedCalSettings
                };
                Messenger.Send(new ConfigurationSettings.Interface.SetConfigurationSettingsCommand(new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(), settingsDict));

                // Unlike import, the UI is refreshed directly from this new default object instead
                // of from the read model.
                var newCalibrationSettings = new CalibrationSettings(InitialCalibrationSettingsUtil.CreateDefault());
                Messenger.Send(new CalibrationDataCmd<CalibrationSettings>(newCalibrationSettings));
                // update UI
                CertificateFieldsVM.UpdateCalibrationSettings(newCalibrationSettings);
            }
        }

        /// <summary>
        /// Called by both constructors. The contra statuses start with CalStatusVM's defaults,
        /// while the three legend entries get fixed statuses that nothing in this class changes.
        /// </summary>
        private void InitializeCalStatusVMs()
        {
            ContraReflexInsert = new CalStatusVM();
            ContraReflexSupra = new CalStatusVM();
            LegendDone = new CalStatusVM() { Status = CalStatusEnum.Done };
            LegendNotMeasured = new CalStatusVM() { Status = CalStatusEnum.NotMeasured };
            LegendNotToMeasure = new CalStatusVM() { Status = CalStatusEnum.NotToMeasure };
        }

        #endregion Command executes

    }

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MainWindow : NorsaVel.MeasureControls.MeasureWindow
    {

        /// <summary>
        /// Loads the window's XAML-defined content.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts DataContext to MainViewVM. Any other type throws InvalidCastException, and a null
        /// DataContext throws NullReferenceException on the call. Passing e lets the view model
        /// cancel closing.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ((MainViewVM)DataContext).WindowClosing(e);
        }
    }
}
