/*
 * Drives a report element that lists the free-style measurements of one ear as table rows. The
 * constructor loads the global configuration, which supplies the header colour. Initialize or
 * SettingsUpdated then stores the report settings, and ParseSettings picks the ear, builds the
 * header texts and subscribes to data-model updates for that ear's controller through
 * ViewModelUpdater. Each data-change callback runs UpdateData, which rebuilds the rows from the
 * current test set. UpdateData then works out visibility, announces the size change and resets
 * Height. Switching between print and design mode re-evaluates whether the element is hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Hit.HitPresentation.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleResultTable
{
    /// <summary>
    /// Each GenerateLangText key here has a matching getter in the nested Lang class, which reads
    /// that key from the class's resource manager.
    /// </summary>
    [GenerateLangText("DisplayName", "HIT FreeStyle Measurements")]
    [RegisterResource("ViewModel\\FreeStyleResultTable\\Resource.xaml")]
    [GenerateLangText("StdSweepTestType", "Std Sweep")]
    [GenerateLangText("TelecoilSweepTestType", "Telecoil Sweep")]
    [GenerateLangText("ToneTestType", "Tone")]
    [GenerateLangText("InputOutputTestType", "I/O")]
    [GenerateLangText("LiveTestType", "Live")]
    [GenerateLangText("At", "at")]
    [GenerateLangText("To", "to")]
    [GenerateLangText("EarSimulator", "Ear Simulator")]
    [GenerateLangText("CouplerText", "2cc")]
    [RegisterType(typeof(IFreeStyleResultTableViewModel))]
    public class FreeStyleResultTableViewModel : ViewModelBase, IFreeStyleResultTableViewModel
    {
        /// <summary>
        /// Created once in the constructor and never changed, so it identifies this element for as
        /// long as the instance lives.
        /// </summary>
        private readonly Guid _instanceId;
        /// <summary>
        /// GetCurrentTestSet reads CurrentFreeStyleTestData.DataSet from whichever of these two
        /// controllers matches EarState, so the controller it picks must be non-null.
        /// </summary>
        private ICurrentFreeStyleTestController<FreeStyleLId> _leftController;
        private ICurrentFreeStyleTestController<FreeStyleRId> _rightController;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// Stays null until Initialize or SettingsUpdated runs. ParseSettings reads it directly, so
        /// PrintConditionChanged also needs one of those calls to have happened first.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// InitializeGlobalConfiguration loads this only while it is still null.
        /// </summary>
        protected IGlobalConfiguration GlobalConfiguration;
        private readonly IGUIMessenger _messenger;
        private readonly ILogger _logger;
        /// <summary>
        /// Adds and removes the data-change callbacks for each ear id type. It also triggers
        /// updates for those types.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;
        /// <summary>
        /// Turns EarState into the localized ear name that is appended to HeaderText.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));

        public Guid InstanceId
        {
            get { return _instanceId; }
        }

        /// <summary>
        /// Fixed layout sizes. They do not depend on the settings or on the number of rows.
        /// </summary>
        public double MinWidth
        {
            get { return 570; }
        }

        public double MinHeight
        {
            get { return 200; }
        }

        public double OriginalWidth
        {
            get { return 600; }
        }

        public double OriginalHeight
        {
            get { return 220; }
        }

        public string DisplayName
        {
            get { return Lang.DisplayName(); }
        }

        /// <summary>
        /// Set only through SelectEar, which also switches the data subscriptions, so the ear and
        /// the subscription always change together.
        /// </summary>
        public Ear EarState
        {
            get{ return GetValue<Ear>();}
            private set { SetValue(value); }
        }

        public string HeaderText
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public string EarSimulator
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public string CouplerText
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Copied from the "ShowOnlyIfContent" setting. It takes effect only together with
        /// IsPrintMode, in EnsureElementConditionalVisibility.
        /// </summary>
        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }
        
        public bool IsPrintMode
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
                // Comes after SetValue because EnsureElementConditionalVisibility reads the new
                // IsPrintMode value.
                EnsureElementConditionalVisibility();
            }
        }

        /// <summary>
        /// Reset to double.NaN, WPF's automatic size, in Initialize and after every data update, so
        /// the element can grow or shrink to fit its rows.
        /// </summary>
        public double Height
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// AddFreeStyleResultData replaces this with a new collection on every update rather than
        /// clearing it. Code that keeps the old instance therefore keeps the old rows.
        /// </summary>
        public ObservableCollection<FreeStyleResultTableRowItem> FreeStyleResultTableRowItems
        {
            get { return GetValue<ObservableCollection<FreeStyleResultTableRowItem>>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// InitializeGlobalConfiguration has to run before ReadGlobalConfiguration, which reads the
        /// field it fills. The row collection is created empty so that
        /// EnsureElementConditionalVisibility can count rows before the first update arrives.
        /// </summary>
        public FreeStyleResultTableViewModel(IGUIMessenger messenger, ICurrentFreeStyleTestController<FreeStyleLId> lefController, ICurrentFreeStyleTestController<FreeStyleRId> rightController,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            _instanceId = Guid.NewGuid();
            _leftController = lefController;
            _rightController = rightController;
            _configurationRepository = configurationRepository;
            _messenger = messenger;
            _logger = logger;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            InitializeGlobalConfiguration();
            ReadGlobalConfiguration();
            FreeStyleResultTableRowItems = new ObservableCollection<FreeStyleResultTableRowItem>();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // Sets Height to NaN before the settings are parsed, so that the first data update
            // starts from automatic sizing.
            InitializeConfiguration();
            Height = double.NaN;
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Stores the new settings and re-parses them right away. This re-subscribes to the
            // chosen ear and triggers a data refresh.
            _settings = settings;
            ParseSettings();
        }

        private void ParseSettings()
        {
            // SelectEar runs first because the header below formats the ear it has just stored.
            // For example, a header setting of "Results" with Left selected gives "Results, Left".
            SelectEar(IxbeVel.Hit.Interface.Extensions.ParseEnumSetting<Ear>("Ear", _settings));
            var headerTextSetting = _settings.GetTranslatableSetting("HeaderText");
            HeaderText = string.Format("{0}, {1}", headerTextSetting, _earEnumResourceProvider.GetString(EarState));

            // With the default resource strings these become "= Ear Simulator, " and "= 2cc".
            EarSimulator = string.Format("= {0}, ", Lang.EarSimulator());
            CouplerText = string.Format("= {0}", Lang.CouplerText());
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting("ShowOnlyIfContent"));

            // Both ear types are triggered whatever EarState is. SelectEar has already subscribed
            // only the selected ear's callback.
            _viewModelUpdater.TriggerUpdate<FreeStyleLId>();
            _viewModelUpdater.TriggerUpdate<FreeStyleRId>();
        }

        /// <summary>
        /// Subscribes to the controller matching the ear and unsubscribes from the other one. Any
        /// Ear value other than Left or Right removes both subscriptions.
        /// </summary>
        private void SelectEar(Ear ear)
        {
            EarState = ear;
            if (EarState == Ear.Left)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel(FreeStyleTestLeftDataChanged, _leftController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<FreeStyleLId>();
            }

            if (EarState == Ear.Right)
            {
                _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel(FreeStyleTestRightDataChanged, _rightController);
            }
            else
            {
                _viewModelUpdater?.UnregisterForDataModelUpdates<FreeStyleRId>();
            }
        }

        /// <summary>
        /// The repository result is cast with as, so a configuration of another type leaves the
        /// field null. ReadGlobalConfiguration then sets no header background.
        /// </summary>
        private void InitializeGlobalConfiguration()
        {
            if (GlobalConfiguration == null)
            {
                GlobalConfiguration = _configurationRepository.GetConfiguration(GlobalConfigurationId.UniqueId) as IGlobalConfiguration;
            }
            else
            {
                _logger.WriteError("Global configuration model is null.");
            }
        }

        private void ReadGlobalConfiguration()
        {
            if (GlobalConfiguration != null)
            {
                HeaderBackground = new SolidColorBrush(GlobalConfiguration.ReportElement.HeaderBackground);
            }
        }

        private void InitializeConfiguration()
        {
        }

        /// <summary>
        /// If there is no current test set, the method returns early and the previous rows stay.
        /// Otherwise the rows are rebuilt before the visibility check, because HideElement depends
        /// on the row count. The size event is sent only after both steps are done.
        /// </summary>
        private void UpdateData()
        {
            var freeStyleTestSet = GetCurrentTestSet();
            if (freeStyleTestSet == null)
            {
                return;
            }
                AddFreeStyleResultData(freeStyleTestSet);
            EnsureElementConditionalVisibility();

            _messenger.Send(new DynamicSizeElementDataUpdatedEvent(this));
            Height = double.NaN;
        }

        /// <summary>
        /// The collection is replaced before the null checks, so a missing test set or a null
        /// Measurements list gives an empty table. Each measurement becomes one row, in the same
        /// order.
        /// </summary>
        private void AddFreeStyleResultData(FreeStyleTestSet currentFreeStyleTestSet)
        {
            FreeStyleResultTableRowItems = new ObservableCollection<FreeStyleResultTableRowItem>();
            if (currentFreeStyleTestSet == null || currentFreeStyleTestSet.Measurements == null)
            {
                return;
            }

            foreach (var measurement in currentFreeStyleTestSet.Measurements)
            {
                var item = new FreeStyleResultTableRowItem();
                item.Description = SetDescriptionText(measurement);
                Color color = measurement.MeasurementSetup.PreferredCurveColor;
                item.CurveColor = new SolidColorBrush(color);
                item.IsGainMeasurement = measurement.IsGainMeasurement;
                item.Coupler = measurement.MeasurementSetup.CouplerType;
                item.Comment = measurement.Comment;

                // THD is worked out only for Tone tests, from the full curve and the signal
                // frequency. Rows of other types keep a null THD.
                if (measurement.MeasurementSetup.TestType == FreeStyleTestType.Tone)
                {
                    item.THD = CalculateTHD(measurement.Curve.ToList(), measurement.SignalFrequency);
                }

                FreeStyleResultTableRowItems.Add(item);
            }
        }

        /// <summary>
        /// Rounds the percentage from THDCalculator.FindThdPct to one decimal with Math.Round's
        /// default to-even rule. For example, 2.347 becomes 2.3, and 2.25 becomes 2.2 rather than
        /// 2.3.
        /// </summary>
        private double CalculateTHD(List<MeasurementPoint> measurementPoints, double frequency)
        {
            return Math.Round(THDCalculator.FindThdPct(measurementPoints, frequency), 1);
        }

        /// <summary>
        /// Sends each test type to its own text builder. A test type without a case returns an
        /// empty description.
        /// </summary>
        private string SetDescriptionText(FreeStyleTest measurement)
        {
            string desctionText = string.Empty;
            
            switch (measurement.MeasurementSetup.TestType)
            {
                case FreeStyleTestType.Sweep:
                    
                    return SetDescriptionForSweepType(measurement);

                case FreeStyleTestType.Broadband:

                    return SetDescriptionForBroadbandType(measurement);

                case FreeStyleTestType.InputOutput:

                    return SetDescriptionForInputOutputType(measurement);
                    
                case FreeStyleTestType.Live:
                    
                    return SetDescriptionForLiveTestType(measurement);
                case FreeStyleTestType.Tone:

                    return SetDescriptionForToneTestType(measurement);
                default:
                    break;
            }

            return desctionText;
        }

        /// <summary>
        /// For example, a tone at 70 dB and 1000 Hz reads "Tone: 70 dB at 1000 Hz".
        /// </summary>
        private string SetDescriptionForToneTestType(FreeStyleTest measurement)
        {
            var testType = Lang.ToneTestType();
            var atText = Lang.At();
            return $"{testType}: {measurement.SignalLevel} dB {atText} {measurement.SignalFrequency} Hz";
        }

        /// <summary>
        /// For example, a duration of 10 reads "Live: 10 s".
        /// </summary>
        private string SetDescriptionForLiveTestType(FreeStyleTest measurement)
        {
            var testType = Lang.LiveTestType();
            return $"{testType}: {measurement.MeasurementSetup.Duration} s";
        }

        /// <summary>
        /// Uses the Input of the first and last curve points, for example "I/O: 50 to 90 dB" for a
        /// curve from 50 to 90. A null or empty curve gives an empty description.
        /// </summary>
        private string SetDescriptionForInputOutputType(FreeStyleTest measurement)
        {
            //Input/Output
            var descriptionText = string.Empty;
            if (measurement.Curve != null && measurement.Curve.Any())
            {
                var testType = Lang.InputOutputTestType();
                var toText = Lang.To();
                descriptionText = $"{testType}: {measurement.Curve.First().Input} {toText} {measurement.Curve.Last().Input} dB";
            }

            return descriptionText;
        }

        /// <summary>
        /// The label comes from, in order, a non-empty StimulusTitle, then the localized title
        /// found through BroadbandTestTypeTitleLocator, then the raw file name. For example, "Pink
        /// Noise.wav" with no title shows the "Broadband_Noise_Pink" resource text followed by ":
        /// 65 dB".
        /// </summary>
        private string SetDescriptionForBroadbandType(FreeStyleTest measurement)
        {
            string stimulus;
            if (!string.IsNullOrEmpty(measurement.MeasurementSetup.StimulusTitle))
            {
                stimulus = measurement.MeasurementSetup.StimulusTitle;
            }
            else
            {
                var key = BroadbandTestTypeTitleLocator.BroadbandTestTypeTitleLookup.ContainsKey(measurement.MeasurementSetup.StimulusFileName)
                              ? BroadbandTestTypeTitleLocator.BroadbandTestTypeTitleLookup[measurement.MeasurementSetup.StimulusFileName]
                                      : null;

                if (!string.IsNullOrEmpty(key))
                {
                    var stringResourceProvider = new StringResourceProvider(typeof(StringResources));
                    stimulus = stringResourceProvider.GetString(key);
                }
                else
                {
                    stimulus = measurement.MeasurementSetup.StimulusFileName;
                }
            }

            return $"{stimulus}: {measurement.SignalLevel} dB";
        }

        /// <summary>
        /// A telecoil sweep reports field strength, so its unit is mA/m, as in "Telecoil Sweep:
        /// 31.6 mA/m". Every other sweep uses dB, as in "Std Sweep: 70 dB".
        /// </summary>
        private string SetDescriptionForSweepType(FreeStyleTest measurement)
        {
            var descriptionText = string.Empty;
            var unit = string.Empty;
            if (measurement.MeasurementSetup.HitBoxTransducer == HitBoxTransducer.TelecoilSweep)
            {
                descriptionText = Lang.TelecoilSweepTestType();
                unit = "mA/m";
            }
            else
            {
                descriptionText = Lang.StdSweepTestType();
                unit = "dB";
            }

            return $"{descriptionText}: {measurement.SignalLevel} {unit}";
        }

        /// <summary>
        /// Any EarState other than Left reads the right controller.
        /// </summary>
        private FreeStyleTestSet GetCurrentTestSet()
        {
            return (Ear.Left != EarState) ? _rightController.CurrentFreeStyleTestData.DataSet : _leftController.CurrentFreeStyleTestData.DataSet;
        }

        /// <summary>
        /// The event payload is not used. Any right-ear change reloads the whole table.
        /// </summary>
        private void FreeStyleTestRightDataChanged(EventBase<FreeStyleRId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// The event payload is not used. Any left-ear change reloads the whole table.
        /// </summary>
        private void FreeStyleTestLeftDataChanged(EventBase<FreeStyleLId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// A null condition is ignored. For any other condition its content is not read, and the
        /// stored settings are simply parsed again, which re-subscribes and refreshes the data.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
                return;

            ParseSettings();
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// The element is hidden only in print mode, with ShowIfContent set and no rows. In design
        /// mode it is always shown.
        /// </summary>
        private void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
                HideElement = FreeStyleResultTableRowItems.Count <= 0;
            else
                HideElement = false;
        }

        /// <summary>
        /// Each getter reads its key from the resource manager and throws InvalidOperationException
        /// when the key returns null, so a missing resource fails when the text is requested.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Finds resources under the view model's full type name in the view model's own
            /// assembly.
            /// </summary>
            private static readonly System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(FreeStyleResultTableViewModel).FullName, typeof(FreeStyleResultTableViewModel).Assembly);
            public static string DisplayName()
            {
                var s = _rm.GetString("DisplayName");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
                }
                return s;
            }
            public static string StdSweepTestType()
            {
                var s = _rm.GetString("StdSweepTestType");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: StdSweepTestType");
                }
                return s;
            }
            public static string TelecoilSweepTestType()
            {
                var s = _rm.GetString("TelecoilSweepTestType");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: TelecoilSweepTestType");
                }
                return s;
            }
            public static string ToneTestType()
            {
                var s = _rm.GetString("ToneTestType");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: ToneTestType");
                }
                return s;
            }
            public static string InputOutputTestType()
            {
                var s = _rm.GetString("InputOutputTestType");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: InputOutputTestType");
                }
                return s;
            }
            public static string LiveTestType()
            {
                var s = _rm.GetString("LiveTestType");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: LiveTestType");
                }
                return s;
            }
            public static string At()
            {
                var s = _rm.GetString("At");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: At");
                }
                return s;
            }
            public static string To()
            {
                var s = _rm.GetString("To");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: To");
                }
                return s;
            }
            public static string EarSimulator()
            {
                var s = _rm.GetString("EarSimulator");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: EarSimulator");
                }
                return s;
            }
            public static string CouplerText()
            {
                var s = _rm.GetString("CouplerText");
                if (s == null) {
                   throw new System.InvalidOperationException("Could not find string resource with key: CouplerText");
                }
                return s;
            }
        }
    }
}
