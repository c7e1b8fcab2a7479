/*
 * View model for the calibration certificate. It edits the certificate settings (equipment,
 * technician, comments, environment, logo and which parts to print) and produces the certificate
 * as a print preview or a PDF. Settings are loaded from the read model of the first repository
 * descriptor. Edits are pushed back through the messenger as a CalibrationDataCmd of
 * CalibrationSettings before printing and on Dispose. Printing picks one embedded report
 * description from the Print flags, writes it to a temporary file and hands that path to the
 * reporting service.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Presentation;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    public class CertificateFieldsVM : CalibrationVMBase
    {
        private readonly IReporting _reporting;
        private readonly IDialogService _dialogService;
        private readonly ICalibrationModelRepository _repository;
        private readonly ICalibrationReadModel _readModel;

        public CertificateFieldsVM()
        {
            // Fill in default values when running in the designer
            UpdateCalibrationSettings(InitialCalibrationSettingsUtil.CreateDefault());
        }

        public CertificateFieldsVM(IGUIMessenger messenger, IDeviceDetailsProvider deviceDetailsProvider, IZodiacDevice device,
            IDialogService dialogService, IReporting reporting, ICalibrationModelRepository repository)
            : base(messenger, deviceDetailsProvider, device)
        {
            _reporting = reporting;
            _dialogService = dialogService;
            _repository = repository;
            // Takes the read model of the first descriptor; First throws if the repository returns
            // no descriptors. The read model is kept for CreateSettings and for the contra
            // availability checks.
            _readModel = repository.GetReadModel(repository.GetDescriptors().First().Value);
            UpdateCalibrationSettings(_readModel.Settings);

            ReportViewCommand = new DelegateCommand(ReportViewExecute);
            ReportSaveCommand = new DelegateCommand(ReportSaveExecute);
            LogoFileCommand = new DelegateCommand(LogoFileCommandExecute);

            // Print selection is not taken from the stored settings: each instance starts with
            // PrintAll on and the individual parts off.
            PrintDevice = PrintQuickCheck = PrintDiagProbe = PrintInsertContra = PrintSupraContra = false;
            PrintAll = true;
        }

        public override void Dispose()
        {
            // The current settings are sent before base.Dispose unregisters the messenger, so
            // edits made in this view still go out when it closes.
            UpdateReadModel();
            base.Dispose();
        }

        protected override void HandleEvent(CalibrationDataUpdatedEvent<HardwareInfo> ev)
        {
            // The base first recomputes availability from hardware info. The insert and supra
            // flags are then overwritten by whether the read model holds data for each contra
            // phone.
            base.HandleEvent(ev);
            if (_readModel != null)
            {
                ContraInsertAvailable = _readModel.InsertContraPhone != null;
                ContraSupraAvailable = _readModel.SupraContraPhone != null;
            }
        }

        /// <summary>
        /// Copies stored settings into the bound properties. Setting LogoFilePath also loads the
        /// bitmap, and setting LogoHeight also derives LogoHeight_cm. The Print flags in settings
        /// are not applied here.
        /// </summary>
        public void UpdateCalibrationSettings(CalibrationSettings settings)
        {
            Equipment = settings.Equipment;
            Technician = settings.Technician;
            Comments = settings.Comments;
            Environment = settings.Environment;
            IncludeComments = settings.IncludeComments;
            IncludeEnvironment = settings.IncludeEnvironment;
            LogoFilePath = settings.LogoFilePath; // Initializes LogoBitmap also
            LogoHeight = settings.LogoHeight;
            if (_readModel != null)
            {
                ContraInsertAvailable = _readModel.InsertContraPhone != null;
                ContraSupraAvailable = _readModel.SupraContraPhone != null;
            }
        }
        
        /// <summary>
        /// Sends the current field values as a CalibrationDataCmd of CalibrationSettings; this is
        /// how edits leave this view model.
        /// </summary>
        private void UpdateReadModel()
        {
            var cmd = new CalibrationDataCmd<CalibrationSettings>(CreateSettings());
            Messenger.Send(cmd);
        }

        public string Equipment
        {
            get { return GetValue<string>("Equipment"); }
            set { SetValue("Equipment", value); }
        }

        public string Technician
        {
            get { return GetValue<string>("Technician"); }
            set { SetValue("Technician", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        public string Environment
        {
            get { return GetValue<string>("Environment"); }
            set { SetValue("Environment", value); }
        }

        public bool IncludeEnvironment
        {
            get { return GetValue<bool>("IncludeEnvironment"); }
            set { SetValue("IncludeEnvironment", value); }
        }

        public bool IncludeComments
        {
            get { return GetValue<bool>("IncludeComments"); }
            set { SetValue("IncludeComments", value); }
        }

        public int LogoHeight
        {
            get { return GetValue<int>("LogoHeight"); }
            set
            {
                SetValue("LogoHeight", value);
                // The factor reduces to 0.027 cm per pixel; for example, the default 50 pixels
                // gives 1.35 cm.
                LogoHeight_cm = (double) value * (1.0/(1.0/0.027)); // (Logo height in pixel) * 0.027 = Logo height in cm
            }
        }

        /// <summary>
        /// Writes the pixel value without going through the LogoHeight setter, so setting
        /// LogoHeight_cm doesn't recompute and overwrite the centimetre value it came from.
        /// </summary>
        private void SetLogoHeight(int h)
        {
            SetValue("LogoHeight", h);
        }

        public double LogoHeight_cm
        {
            get { return GetValue<double>("LogoHeight_cm"); }
            set
            {
                SetValue("LogoHeight_cm", value);
                const double pixelCm = 0.027;
                // Converts back by dividing by 0.027 and truncating toward zero: 1 cm gives about
                // 37.04, stored as 37 pixels. A round trip can therefore lose a fraction of a
                // pixel.
                SetLogoHeight((int)((1.0/pixelCm) * value));
            }
        }

        public string LogoFilePath
        {
            get { return GetValue<string>("LogoFilePath"); }
            set
            {
                SetValue("LogoFilePath", value);
                // Each path change reloads LogoBitmap through Utils.GetLogoBitmap, including the
                // null path from the default settings.
                LogoBitmap = Utils.GetLogoBitmap(value);
            }
        }

        public bool PrintAll
        {
            get { return GetValue<bool>("PrintAll"); }
            set { SetValue("PrintAll", value); }
        }

        public bool PrintDevice
        {
            get { return GetValue<bool>("PrintDevice"); }
            set { SetValue("PrintDevice", value); }
        }

        public bool PrintQuickCheck
        {
            get { return GetValue<bool>("PrintQuickCheck"); }
            set { SetValue("PrintQuickCheck", value); }
        }

        public bool PrintDiagProbe
        {
            get { return GetValue<bool>("PrintDiagProbe"); }
            set { SetValue("PrintDiagProbe", value); }
        }

        public bool PrintInsertContra
        {
            get { return GetValue<bool>("PrintInsertContra"); }
            set { SetValue("PrintInsertContra", value); }
        }

        public bool PrintSupraContra
        {
            get { return GetValue<bool>("PrintSupraContra"); }
            set { SetValue("PrintSupraContra", value); }
        }

        public BitmapSource LogoBitmap
        {
            get { return GetValue<BitmapSource>("LogoBitmap"); }
            protected set { SetValue("LogoBitmap", value); }
        }

        public ICommand LogoFileCommand
        {
            get { return GetValue<ICommand>("LogoFileCommand"); }
            private set { SetValue("LogoFileCommand", value); }
        }

        public ICommand ReportViewCommand
        {
            get { return GetValue<ICommand>("ReportViewCommand"); }
            private set { SetValue("ReportViewCommand", value); }
        }
        public ICommand ReportSaveCommand
        {
            get { return GetValue<ICommand>("ReportSaveCommand"); }
            private set { SetValue("ReportSaveCommand", value); }
        }

        private void ReportSaveExecute()
        {
            // The file is written only when the dialog returns true. Cancel or close (false or
            // null) does nothing.
            ISaveFileDialog savefiledialog = _dialogService.GetSaveFileDialog();
            savefiledialog.DefaultExt = ".pdf";
            savefiledialog.Filter = StringResource.CertificateSavePdfFileFilter;
            savefiledialog.Title = StringResource.CertificateSavePdfFileDialog;

            bool? result = savefiledialog.ShowDialog();

            if (result == true)
            {
                try
                {
                    // The wait cursor is reset in finally, so it comes back even if writing the
                    // report throws.
                    Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                    UpdateReadModel();
                    PrintReport(PrintMode.Pdf, savefiledialog.FileName);
                }
                finally
                {
                    Application.Current.MainWindow.Cursor = null;
                }
            }
        }

        private void ReportViewExecute()
        {
            try
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                UpdateReadModel();
                PrintReport(PrintMode.PrintPreviewDialog);
            }
            finally
            {
                Application.Current.MainWindow.Cursor = null;
            }
        }

        public CalibrationSettings CreateSettings()
        {
            // Starts from the stored settings passed to the CalibrationSettings constructor, then
            // overlays every field this view edits. Entries not listed here, such as the reflex
            // and microphone-correction settings, come from that constructor.
            return new CalibrationSettings(_readModel.Settings)
            {
                IncludeComments = IncludeComments,
                IncludeEnvironment = IncludeEnvironment,
                Comments = Comments,
                Environment = Environment,
                Equipment = Equipment,
                Technician = Technician,
                LogoFilePath = LogoFilePath,
                LogoHeight = LogoHeight,
                PrintAll = PrintAll,
                PrintDevice = PrintDevice,
                PrintQuickCheck = PrintQuickCheck,
                PrintDiagProbe = PrintDiagProbe,
                PrintInsertContra = PrintInsertContra,
                PrintSupraContra = PrintSupraContra,
            };
        }

        private void LogoFileCommandExecute()
        {
            IOpenFileDialog openfiledialog = _dialogService.GetOpenFileDialog();
            openfiledialog.DefaultExt = ".*";
            openfiledialog.Filter = StringResource.LogoFileFilter;
            openfiledialog.Title = StringResource.LogoFileOpen;

            // LogoFilePath changes only on a true result, and its setter then loads the new
            // bitmap.
            bool? result = openfiledialog.ShowDialog();

            if (result == true)
            {
                LogoFilePath = openfiledialog.FileName;
            }
        }

        private void PrintReport(PrintMode printmode, string filePath = null)
        {
            // The flags are checked in order, and a later true flag replaces the earlier choice.
            // With several set, the winner is supra contra, then insert contra, then quick check,
            // then diagnostic. With none set, and regardless of PrintAll, the main-device
            // certificate is used.
            byte[] reportDescrFile = FileResource.CertificateMainDevice;
            if (PrintDiagProbe)
                reportDescrFile = FileResource.CertificateDiagnosticProbe;
            if (PrintQuickCheck)
                reportDescrFile = FileResource.CertificateQuickCheckProbe;
            if (PrintInsertContra)
                reportDescrFile = FileResource.CertificateInsertContra;
            if (PrintSupraContra)
                reportDescrFile = FileResource.CertificateSupraContra;
            PrintReport(reportDescrFile, printmode, filePath);
        }

        private void PrintReport(byte[] fileBytes, PrintMode printmode, string filePath = null)
        {
            UpdateReadModel(); // Write settings to persistence just before printing.

            // The reporting service takes a file path, so the embedded report bytes are written to
            // a new temporary file, which is deleted after Print returns.
            string tempFileName = Path.GetTempFileName();
            File.WriteAllBytes(tempFileName, fileBytes);
            _reporting.Print(tempFileName,
                new PrintConditions(printmode, false, false, false, false, filePath));
            File.Delete(tempFileName);
        }
    }

    internal static class InitialCalibrationSettingsUtil
    {
        /// <summary>
        /// Designer defaults: print everything, include the environment, a logo height of 50
        /// pixels, and texts taken from the string resources.
        /// </summary>
        public static CalibrationSettings CreateDefault()
        {
            return new CalibrationSettings()
            {
                Equipment = StringResource.CalibCertificateEqiupment,
                Technician = StringResource.CalibCertificateTechnician,
                Environment = StringResource.CalibCertificateEnvironment,
                PrintAll = true,
                PrintDevice = false,
                PrintDiagProbe = false,
                PrintInsertContra = false,
                PrintQuickCheck = false,
                PrintSupraContra = false,
                ReflexHL_ContraInsert = false,
                ReflexHL_ContraSupra = false,
                ReflexHL_Ipsi = false,
                ShowFinalReading = true,
                ShowFrequencyReading = false,
                Comments = null,
                IncludeComments = false,
                IncludeEnvironment = true,
                MicrophoneCorrectionInsert = null,
                MicrophoneCorrectionSupra = null,
                LogoFilePath = null,
                LogoHeight = 50
            };
        }
    }
}
