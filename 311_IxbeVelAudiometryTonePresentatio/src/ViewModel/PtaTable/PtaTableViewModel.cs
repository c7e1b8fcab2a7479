/*
 * Shows a report table with pure-tone averages for air and bone conduction and an AI value per
 * ear, plus an optional CPT column, for the audiogram held by the current tone controller.
 * Initialize reads the header colour and the PTA configuration from the configuration repository,
 * then SettingsUpdated stores the element settings and turns them into per-frequency multipliers.
 * The same parse runs again on a print-condition change or a PTA configuration event. Each of
 * these paths then requests a ToneId update through the ViewModelUpdater, which also delivers tone
 * changes to UpdateData. UpdateData clears every cell, recomputes the cells from
 * clinical-threshold tests and decides whether the element is hidden in print mode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.PtaTable
{
    /// <summary>
    /// Each GenerateLangText key must match a lookup in the nested Lang class, which throws when a
    /// key is missing from the resources.
    /// </summary>
    [GenerateLangText("Name", "PTA Table")]
    [GenerateLangText("Table_Header", "PTA (dB HL) / AI (%)")]
    [GenerateLangText("Table_Item_AC", "AC")]
    [GenerateLangText("Table_Item_BC", "BC")]
    [GenerateLangText("Table_Item_AI", "AI")]
    [GenerateLangText("Table_Item_Right", "Right")]
    [GenerateLangText("Table_Item_Left", "Left")]
    [GenerateLangText("Freq_Unit", "Hz")]
    [RegisterType(typeof(IPtaTableViewModel))]
    [RegisterResource("ViewModel\\PtaTable\\Resources.xaml")]
    public class PtaTableViewModel : ViewModelBase, IPtaTableViewModel, IReportElement, IHandlePrintConditionReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent
    {
        #region Member Variables

        // Setting Parsing Variables:
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// A new GUID is made for each instance and set only in the constructor.
        /// </summary>
        public Guid InstanceId { get; private set; }

        // Reporting
        public string DisplayName { get { return Lang.Name(); } }
        private const double MIN_WIDTH = 95d;
        private const double MIN_HEIGHT = 65d;
        private const double ORIGINAL_SIZE_WIDTH = 150d;
        private const double ORIGINAL_SIZE_HEIGHT = 70d;

        /// <summary>
        /// These are the frequencies, in Hz, for which a multiplier setting is read. Each one
        /// becomes a settings key through GetSettingKey, so editing a list changes which keys
        /// ParseSettingsOrConfiguration looks up.
        /// </summary>
        public static readonly int[] AC_FREQUENCIES = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 12500, 16000 };
        public static readonly int[] BC_FREQUENCIES = new int[] { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        public static readonly int[] DEFAULT_AC_FREQ = new int[] { 500, 1000, 2000 };
        public static readonly int[] DEFAULT_BC_FREQ = new int[] { 500, 1000, 2000 };

        /// <summary>
        /// These are key prefixes. GetSettingKey appends the frequency, so the AC key for 1000 Hz
        /// is PtaTableAc1000.
        /// </summary>
        public const string PTATABLE_KEY_AC_KEY = "PtaTableAc";
        public const string PTATABLE_KEY_BC_KEY = "PtaTableBc";
        public double MinHeight { get { return MIN_HEIGHT; } }
        public double MinWidth { get { return MIN_WIDTH; } }
        public double OriginalHeight { get { return ORIGINAL_SIZE_HEIGHT; } }
        public double OriginalWidth { get { return ORIGINAL_SIZE_WIDTH; } }
        /// <summary>
        /// Initialize sets Width and Height to NaN, which WPF layout treats as automatic sizing.
        /// </summary>
        public double Width
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public double Height
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            // The setter re-runs VerifyConditionalDisplay so HideElement follows each switch
            // between design and print mode. ShowIfContent has no such hook, so a new value of it
            // takes effect only at the next mode switch or data update.
            private set
            {
                SetValue(value);
                VerifyConditionalDisplay();
            }
        }

        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// VerifyConditionalDisplay sets this. It is true only in print mode with ShowIfContent set
        /// and either no audiogram or an audiogram with zero tests.
        /// </summary>
        public bool HideElement
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }


        // Reporting View Model Properties
        public SolidColorBrush HeaderBackground { get; private set; }

        public const string SHOW_CPT_KEY = "ShowCPTKey";

        /// <summary>
        /// This is assigned only when the SHOW_CPT_KEY setting comes back non-null. Otherwise it
        /// keeps whatever value it had before.
        /// </summary>
        public bool ShowCPTColumn
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }
        public string HeaderText { get { return Lang.Table_Header(); } }
        public string AcText { get { return Lang.Table_Item_AC(); } }
        public string BcText { get { return Lang.Table_Item_BC(); } }
        public string AiText { get { return Lang.Table_Item_AI(); } }

        public string RightText { get { return Lang.Table_Item_Right(); } }
        public string LeftText { get { return Lang.Table_Item_Left(); } }

        /// <summary>
        /// A null cell means there is nothing to show: no audiogram, no matching test, or a null
        /// result from a calculator. ClearValue nulls all eight cells before every recompute.
        /// </summary>
        public double? RightAc
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }
        public double? RightBc
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }
        public double? RightAi
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }
        public double? LeftAc
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }
        public double? LeftBc
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }
        public double? LeftAi
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// The CPT values stay null unless ShowCPTColumn is true when UpdatePtaData runs.
        /// </summary>
        public double? LeftCPTValue
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }

        public double? RightCPTValue
        {
            get { return GetValue<double?>(); }
            private set { SetValue(value); }
        }

        // Internal Calculations
        private readonly ICurrentToneController _currentAudiogramController;
        private readonly ViewModelUpdater _viewModelUpdater;
        private IGUIMessenger _messenger;

        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private ILogger _logger;
        private readonly PtaCalculator _ptaCalculator;
        private readonly SiiCalculator _siiCalculator;
        private IPtaConfiguration _ptaConfiguration;
        private Tone _tone;
        /// <summary>
        /// These per-frequency multipliers go to PtaCalculator unchanged. They are null until
        /// ParseSettingsOrConfiguration first runs.
        /// </summary>
        private IEnumerable<FrequencyMultiplier> _acMultiplier;
        private IEnumerable<FrequencyMultiplier> _bcMultiplier;
        /// <summary>
        /// This comes from the print condition: it is true when the condition does not ask for
        /// template-defined settings. It is handed to AudConfiguration.GetPreferredValue together
        /// with both candidate multiplier lists.
        /// </summary>
        private bool _useWyswygSetting;

        #endregion Member Variables

        /// <summary>
        /// Tone-change and PTA-configuration handlers are registered at once. The calculation
        /// inputs are parsed only later, in Initialize or on a configuration event.
        /// </summary>
        public PtaTableViewModel(ICurrentToneController audiogramController, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            // Reporting:
            InstanceId = Guid.NewGuid();

            _currentAudiogramController = audiogramController;
            _messenger = messenger;
            _viewModelUpdater = new ViewModelUpdater(messenger);

            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>(CurrentToneDataChanged, audiogramController);

            _messenger.Register<PtaConfigurationDataUpdatedEvent>(this, PtaConfigurationUpdated);

            _configurationRepository = configurationRepository;
            _logger = logger;
            _ptaCalculator = new PtaCalculator();
            _siiCalculator = new SiiCalculator();
        }

        /// <summary>
        /// The event payload is ignored, and every tone change recomputes the whole table from the
        /// controller's current audiogram.
        /// </summary>
        private void CurrentToneDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<ToneId> obj)
        {
            UpdateData();
        }

        #region IReportElement Members

        public void Initialize(ReportElementSettingsVO settings)
        {
            #region Initialize Member Variables

            // NaN width and height let the element size itself until a layout gives it a size.
            Width = double.NaN;
            Height = double.NaN;

            var globalConfigurationModel = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;

            // A missing global configuration only leaves HeaderBackground unset, and setup
            // continues.
            if (globalConfigurationModel != null)
            {
                HeaderBackground = new SolidColorBrush(globalConfigurationModel.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global configuration model is null.");
            }

            var toneConfigurationModel = _configurationRepository.GetConfigurationModel(ToneConfigurationId.UniqueId) as IToneConfigurationModels;

            // Without a tone configuration or a PTA configuration, Initialize returns before
            // SettingsUpdated. The settings are then neither stored nor parsed, and no update is
            // requested here.
            if (toneConfigurationModel == null)
            {
                _logger.WriteError("Tone configuration model is null. Unable to load PTA configuration.");
                return;
            }

            _ptaConfiguration = toneConfigurationModel.PtaConfiguration;

            if (_ptaConfiguration == null)
            {
                _logger.WriteError("PTA configuration is null.");
                return;
            }

            #endregion

            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Settings must be stored first because ParseSettingsOrConfiguration reads _settings.
            // The update is requested last so the recompute uses the new multipliers.
            _settings = settings;

            ParseShowIFContentSettings(_settings);
            ParseSettingsOrConfiguration();
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            // A null condition changes nothing. Otherwise the flag is the inverse of
            // UseTemplateDefinedSettings, so a request for template settings gives false.
            if (condition == null)
            {
                return;
            }

            _useWyswygSetting = !condition.UseTemplateDefinedSettings;

            ParseSettingsOrConfiguration();
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        #endregion

        #region Parsing & Calculation

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            // If the setting comes back null, Convert.ToBoolean yields false, and the element is
            // then shown regardless of content.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void ParseSettingsOrConfiguration()
        {
            // The null-conditional call makes showCPT null when no settings are stored, which
            // leaves ShowCPTColumn unchanged.
            bool? showCPT = (bool?)_settings?.GetBooleanSetting(SHOW_CPT_KEY);
            
            if (showCPT != null)
            {
                ShowCPTColumn = showCPT.Value;
            }

            var acConfiguration = _ptaConfiguration?.AC;
            var bcConfiguration = _ptaConfiguration?.BC;
            var acts = new FrequencyMultipliers();
            // One multiplier is built for each AC frequency, read from keys such as PtaTableAc500.
            // When _settings is null the lookup is null, and Convert.ToInt32 turns it into 0.
            acts.AddRange(AC_FREQUENCIES.Select(freq => new FrequencyMultiplier(freq, Convert.ToInt32((int?)_settings?.GetIntSetting(GetSettingKey(freq, PTATABLE_KEY_AC_KEY))))));

            var bcts = new FrequencyMultipliers();
            bcts.AddRange(BC_FREQUENCIES.Select(freq => new FrequencyMultiplier(freq, Convert.ToInt32((int?)_settings?.GetIntSetting(GetSettingKey(freq, PTATABLE_KEY_BC_KEY))))));

            // When Initialize stopped early, _ptaConfiguration is null, so null configurations are
            // passed alongside the settings-based lists.
            _acMultiplier = AudConfiguration.GetPreferredValue(acConfiguration, acts, _useWyswygSetting);
            _bcMultiplier = AudConfiguration.GetPreferredValue(bcConfiguration, bcts, _useWyswygSetting);
        }

        /// <summary>
        /// This is registered with the messenger in the constructor. The event itself is not read;
        /// the multipliers are rebuilt from the _ptaConfiguration reference held since Initialize.
        /// </summary>
        public void PtaConfigurationUpdated(PtaConfigurationDataUpdatedEvent ptaConfigurationEvent)
        {
            ParseSettingsOrConfiguration();
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        private void VerifyConditionalDisplay()
        {
            // The element is hidden only when ShowIfContent and IsPrintMode are both true and the
            // audiogram is missing or has zero tests. Tests.Count counts every test, not only the
            // clinical-threshold tests used for the cells, so an audiogram with only other tests
            // stays visible with empty cells.
            if (ShowIfContent && IsPrintMode)
            {
                if (_currentAudiogramController.CurrentAudiogram != null && _currentAudiogramController.CurrentAudiogram.Audiogram != null)
                {
                    if (_currentAudiogramController.CurrentAudiogram.Audiogram.Tests.Count > 0)
                    {
                        HideElement = false;
                        return;
                    }
                    HideElement = true;
                    return;
                }

                HideElement = true;
                return;
            }
            // Force display if set to always display or when not in print mode.
            HideElement = false;
        }

        private void UpdateData()
        {
            // Clearing first means values from a previous audiogram don't linger when the new
            // selection has none.
            ClearValue();

            if (_currentAudiogramController.CurrentAudiogram != null && _currentAudiogramController.CurrentAudiogram.Audiogram != null)
            {
                // _tone must be set before UpdatePtaData because every Calculate method reads it.
                // It is not reset when the current audiogram becomes null.
                _tone = _currentAudiogramController.CurrentAudiogram.Audiogram;
                UpdatePtaData();
            }

            // This runs after every recompute so HideElement tracks the test count of the newly
            // selected audiogram.
            VerifyConditionalDisplay();
        }

        private void ClearValue()
        {
            RightAc = null;
            RightBc = null;
            RightAi = null;
            LeftAc = null;
            LeftBc = null;
            LeftAi = null;
            LeftCPTValue = null;
            RightCPTValue = null;
        }

        private void UpdatePtaData()
        {
            RightAc = CalculatePta(Ears.Right, TransducerType.AC, _acMultiplier);
            RightBc = CalculatePta(Ears.Right, TransducerType.BC, _bcMultiplier);
            RightAi = CalculateAi(Ears.Right);
            LeftAc = CalculatePta(Ears.Left, TransducerType.AC, _acMultiplier);
            LeftBc = CalculatePta(Ears.Left, TransducerType.BC, _bcMultiplier);
            LeftAi = CalculateAi(Ears.Left);

            // CPT is computed only while the column is shown. Otherwise both values stay null from
            // ClearValue.
            if (ShowCPTColumn)
            {
                LeftCPTValue = CalculateCPT(Ears.Left);
                RightCPTValue = CalculateCPT(Ears.Right);
            }
        }

        private double? CalculateCPT(Ears ear)
        {
            double? returnValue = null;

            // Only AC clinical-threshold tests for the ear are used. When several match, each is
            // calculated in turn and the result of the last one in Tests order is kept.
            foreach (var test in _tone.Tests.Where(x => x.Conditions.TargetEar == ear && x.Conditions.TransducerType == TransducerType.AC && x.Conditions.LevelType == LevelType.ClinicalThreshold))
            {
                returnValue = CptAmaCalculator.Calculate(test);
            }

            // A NaN result is reported as null, the same as when no test matches.
            if (returnValue.HasValue)
            {
                if (!double.IsNaN(returnValue.Value))
                {
                    return returnValue;
                }

                return null;
            }

            return null;
        }

        private double? CalculatePta(Ears ear, TransducerType transducer, IEnumerable<FrequencyMultiplier> frequencyMultipliers)
        {
            double? returnValue = null;

            // The result is null when no test matches the ear, transducer and clinical-threshold
            // level. With several matches, the last one in Tests order wins.
            foreach (var test in _tone.Tests.Where(x => x.Conditions.TargetEar == ear && x.Conditions.TransducerType == transducer && x.Conditions.LevelType == LevelType.ClinicalThreshold))
            {
                returnValue = _ptaCalculator.Calculate(test, frequencyMultipliers);
            }
            return returnValue;
        }

        #endregion Parsing & Calculations

        #region Design View Events
        public void SwitchToDesignMode()
        {
            // Leaving print mode always clears HideElement through the IsPrintMode setter.
            IsPrintMode = false;
        }
        #endregion

        #region Print View Events
        public void SwitchToPrintMode()
        {
            // Entering print mode re-evaluates hiding against the current audiogram.
            IsPrintMode = true;
        }
        #endregion

        #region SiiCalculator

        private double? CalculateAi(Ears ear)
        {
            double? returnValue = null;
            // AI uses only AC clinical-threshold tests, and the last match wins. An exception
            // thrown by SiiCalculator.Calculate is not caught here.
            foreach (var test in _tone.Tests.Where(x => x.Conditions.TargetEar == ear && x.Conditions.TransducerType == TransducerType.AC && x.Conditions.LevelType == LevelType.ClinicalThreshold))
            {
                int? ai = _siiCalculator.Calculate(test);
                // The integer result is widened to double?, and a null result stays null.
                returnValue = ai == null ? (double?)null : ai.Value;
            }
            return returnValue;
        }

        #endregion

        #region Helpers For Settings UI

        public static string GetSettingKey(int freq, string acbcKey)
        {
            // Prefix and frequency are joined with no separator, so (1000, PTATABLE_KEY_BC_KEY)
            // gives PtaTableBc1000. The settings UI and ParseSettingsOrConfiguration both rely on
            // this exact format.
            return string.Format("{0}{1}", acbcKey, freq);
        }

        public static string GetDisplayText(int freq)
        {
            // A space separates the frequency from the localized unit, for example "250 Hz" with
            // the default text.
            return string.Format("{0} {1}", freq, Lang.Freq_Unit());
        }

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Resources are looked up by this view model's full type name in its own assembly. A
            /// missing key therefore surfaces as an InvalidOperationException from the bound
            /// property getter.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(typeof(PtaTableViewModel).FullName, Assembly.GetAssembly(typeof(PtaTableViewModel)));

            public static string Name() { var str = _rm.GetString("Name"); if (str == null) { throw new System.InvalidOperationException("Could not find string resource with key: Name"); } return str; }
            public static string Table_Header() { var str = _rm.GetString("Table_Header"); if (str == null) { throw new System.InvalidOperationException("Could not find string resource with key: Table_Header"); } return str; }
            public static string Table_Item_AC() { var str = _rm.GetString("Table_Item_AC"); if (str == null) { throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_AC"); } return str; }
            public static string Table_Item_BC() { var str = _rm.GetString("Table_Item_BC"); if (str == null) { throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_BC"); } return str; }
            public static string Table_Item_AI() { var str = _rm.GetString("Table_Item_AI"); if (str == null) { throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_AI"); } return str; }
            public static string Table_Item_Right() { var str = _rm.GetString("Table_Item_Right"); if (str == null) { throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Right"); } return str; }
            public static string Table_Item_Left() { var str = _rm.GetString("Table_Item_Left"); if (str == null) { throw new System.InvalidOperationException("Could not find string resource with key: Table_Item_Left"); } return str; }
            public static string Freq_Unit() { var str = _rm.GetString("Freq_Unit"); if (str == null) { throw new System.InvalidOperationException("Could not find string resource with key: Freq_Unit"); } return str; }
        }
    }
}
