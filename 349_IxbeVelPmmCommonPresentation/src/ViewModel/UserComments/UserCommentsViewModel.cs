/*
 * Builds the list of user comments that a report shows for one ear and one test type (Rear,
 * Freestyle or NoiseReduction). Each entry carries a curve number, the curve's colour and the
 * measurement's comment text. Initialize reads the test type, loads that test's configuration from
 * the repository and then calls SettingsUpdated. SettingsUpdated stores the settings, parses ear,
 * header, fitting mode, curve colours and visibility, resolves the current-data controller for
 * that ear, and rebuilds the list. Controller change events and the fitting-mode, colour and
 * visibility events all lead back to the same rebuild in UpdateData. Each rebuild is announced on
 * the messenger and rechecks whether the element is hidden in print mode.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.SymbolProvider;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RearConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.CommonPresentation.ViewModel.UserComments
{
    /// <summary>
    /// The class is resolved through IUserCommentsViewModel. The nested Lang class reads the same
    /// "DisplayName" resource key that GenerateLangText names here.
    /// </summary>
    [RegisterResource("ViewModel\\UserComments\\UserCommentsResources.xaml")]
    [GenerateLangText("DisplayName", "User Comments")]
    [RegisterType(typeof(IUserCommentsViewModel))]
    public class UserCommentsViewModel : ViewModelBase, IUserCommentsViewModel
    {
        /// <summary>
        /// Used for the subscriptions made in the constructor and in the Resolve*Controller
        /// methods, and to send DynamicSizeElementDataUpdatedEvent after each rebuild.
        /// </summary>
        private readonly IMessenger _messenger;
        /// <summary>
        /// Read only in Initialize, and only for the test type parsed at that moment. A
        /// configuration for any other test type stays null, and ParseSettings then reads it
        /// through the null-conditional operator.
        /// </summary>
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// Resolves the current-data controllers on demand in the Resolve*Controller methods, once
        /// ear and test type are known, instead of in the constructor.
        /// </summary>
        private readonly ILazyResolve _lazyResolver;
        private readonly ILogger _logger;

        /// <summary>
        /// These stay null until UpdateCurrentControllers resolves the one for the current test
        /// type and ear. The Update*Comments methods dereference them without a null check, so a
        /// rebuild relies on ParseSettings having run for the same test type and ear.
        /// </summary>
        private ICurrentRearController<RearLId> _currentRearControllerLeft;
        private ICurrentRearController<RearRId> _currentRearControllerRight;
        private ICurrentFreeStyleController<FreeStyleLId> _currentFreeStyleControllerLeft;
        private ICurrentFreeStyleController<FreeStyleRId> _currentFreeStyleControllerRight;
        private ICurrentNoiseReductionController<NoiseReductionLId> _currentNoiseReductionControllerLeft;
        private ICurrentNoiseReductionController<NoiseReductionRId> _currentNoiseReductionControllerRight;
        /// <summary>
        /// Assigned only in PrintConditionChanged, as the inverse of UseTemplateDefinedSettings,
        /// and false until then. While false, the fitting-mode, colour and visibility events return
        /// early, and ParseFittingMode falls back to the template setting.
        /// </summary>
        private bool _useWyswygSetting;
        /// <summary>
        /// The last settings passed to SettingsUpdated. ParseCurveColorSettings and
        /// ParseCurveVisibilitySettings read this field rather than an argument, so it must be
        /// assigned before ParseSettings runs.
        /// </summary>
        private ReportElementSettingsVO _settings;

        public const string USERCOMMENTS_EAR_STATE_SETTING_KEY = "EarState";
        public const string USERCOMMENTS_FITTING_MODE_SETTING_KEY = "FittingMode";
        public const string USERCOMMENTS_TEST_TYPE_SETTING_KEY = "TestType";
        public const string USERCOMMENTS_REPORT_TYPE_SETTING_KEY = "ReportType";
        /// <summary>
        /// Key of the translatable header text. ParseSettings appends ", " and the localized ear
        /// name to the stored text.
        /// </summary>
        public const string USERCOMMENTS_TABLE_HEADER_SETTING_KEY = "UserComments, Left";

        /// <summary>
        /// Boolean setting that, together with print mode, lets VerifyConditionalDisplay hide the
        /// element when no comment has data.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// Selects which controller and which visibility set are used, and which ear name goes into
        /// the header. Left gets a blue ear colour; any other value gets red.
        /// </summary>
        private Ear _earState;
        /// <summary>
        /// Parsed from settings in both Initialize and ParseSettings. Every handler, rebuild and
        /// controller lookup switches on it, and a value outside the three known test types
        /// produces an empty list.
        /// </summary>
        private TestType _testType;        
        /// <summary>
        /// The colours and visibility currently in effect. ParseSettings fills them, and the colour
        /// and visibility events replace them while the WYSIWYG flag is set.
        /// </summary>
        private ICurveColors _curveColors;
        private ICurveVisibility _curveVisibility;
        /// <summary>
        /// Only measurements whose Conditions.FittingMode equals this value are turned into
        /// comments.
        /// </summary>
        private FittingMode _currentFittingMode;
        /// <summary>
        /// Maps the generic argument of a configuration event to a test type, so one generic
        /// handler can drop events that belong to another test.
        /// </summary>
        private readonly Dictionary<Type, TestType> _testTypesLookup;
        private IRearConfiguration _rearConfiguration;
        private IFreeStyleConfiguration _freeStyleConfiguration;
        private INoiseReductionConfiguration _noiseReductionConfig;

        /// <summary>
        /// Template colour keys for curves A1 to A6, read in ParseCurveColorSettings as colour
        /// strings.
        /// </summary>
        public const string CURVE1_COLOR_SETTING_KEY = "Curve1Color";
        public const string CURVE2_COLOR_SETTING_KEY = "Curve2Color";
        public const string CURVE3_COLOR_SETTING_KEY = "Curve3Color";
        public const string CURVE4_COLOR_SETTING_KEY = "Curve4Color";
        public const string CURVE5_COLOR_SETTING_KEY = "Curve5Color";
        public const string CURVE6_COLOR_SETTING_KEY = "Curve6Color";

        /// <summary>
        /// Template visibility keys, mapped to Curves A1 to A6 through SettingKeyToCurve.
        /// </summary>
        public const string CURVE1_VISIBILITY_SETTING_KEY = "Curve1Visibility";
        public const string CURVE2_VISIBILITY_SETTING_KEY = "Curve2Visibility";
        public const string CURVE3_VISIBILITY_SETTING_KEY = "Curve3Visibility";
        public const string CURVE4_VISIBILITY_SETTING_KEY = "Curve4Visibility";
        public const string CURVE5_VISIBILITY_SETTING_KEY = "Curve5Visibility";
        public const string CURVE6_VISIBILITY_SETTING_KEY = "Curve6Visibility";

        /// <summary>
        /// Set only when the translatable header setting is non-empty; otherwise it keeps its
        /// earlier value.
        /// </summary>
        public String Header
        {
            get { return GetValue<String>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Brushes.Blue for the left ear, Brushes.Red otherwise, set on every ParseSettings call.
        /// </summary>
        public Brush EarColor
        {
            get { return GetValue<Brush>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Null until Initialize creates it. UpdateData clears and refills this same instance
        /// instead of replacing it.
        /// </summary>
        public ObservableCollection<UserComment> UserCommentCollection
        {
            get { return GetValue<ObservableCollection<UserComment>>(); }
            set { SetValue(value); }
        }
      
        /// <summary>
        /// Only stores dependencies and subscribes to events. No settings are known yet, so nothing
        /// is built until Initialize is called.
        /// </summary>
        public UserCommentsViewModel(IMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILazyResolve lazyResolver, ILogger logger)
        {
            _messenger = messenger;
            _configurationRepository = configurationRepository;
            _lazyResolver = lazyResolver;
            _logger = logger;
            // A fresh Guid per instance, fixed for the instance's lifetime because the setter is
            // private.
            InstanceId = Guid.NewGuid();
      
            // Keys are the configuration id types used as generic arguments in the nine
            // registrations below. Because all of them appear here, each generic handler can
            // always look up its test type.
            _testTypesLookup = new Dictionary<Type, TestType>
            {
                { typeof (RearConfigurationId), TestType.Rear },
                { typeof (FreeStyleConfigurationId), TestType.Freestyle },
                { typeof(NoiseReductionConfigurationId), TestType.NoiseReduction}
            };

            // Three registrations per test type, all sharing the same three generic handlers. Each
            // handler filters by test type itself, so one instance receives events for all three
            // tests.
            messenger.Register<FittingModeUpdatedEvent<RearConfigurationId>>(this, FittingModeChanged);
            messenger.Register<CurveVisibilityChangedEvent<RearConfigurationId>>(this, CurveVisibilityChanged);
            messenger.Register<CurveColorChangedEvent<RearConfigurationId>>(this, CurveColorsUpdated);
      
            messenger.Register<FittingModeUpdatedEvent<FreeStyleConfigurationId>>(this, FittingModeChanged);
            messenger.Register<CurveColorChangedEvent<FreeStyleConfigurationId>>(this, CurveColorsUpdated);
            messenger.Register<CurveVisibilityChangedEvent<FreeStyleConfigurationId>>(this, CurveVisibilityChanged);

            messenger.Register<FittingModeUpdatedEvent<NoiseReductionConfigurationId>>(this, FittingModeChanged);
            messenger.Register<CurveVisibilityChangedEvent<NoiseReductionConfigurationId>>(this, CurveVisibilityChanged);
            messenger.Register<CurveColorChangedEvent<NoiseReductionConfigurationId>>(this, CurveColorsUpdated);
        }

        /// <summary>
        /// Loads only the configuration of the current test type; any other test type leaves all
        /// three configuration fields untouched.
        /// </summary>
        private void InitializeConfiguration()
        {
            switch (_testType)
            {
                case TestType.Rear:
                    InitalizeRearConfiguration();
                    break;
                case TestType.Freestyle:
                    InitializeFreestyleConfiguration();
                    break;
                case TestType.NoiseReduction:
                    InitializeNoiseReductionConfiguration();
                    break;
            }
        }

        private void InitalizeRearConfiguration()
        {
            // The `as` cast yields null both when the repository has no entry and when the entry
            // has another type. Either case is logged and leaves the field null, which
            // ParseSettings tolerates.
            _rearConfiguration = _configurationRepository.GetConfiguration(RearConfigurationId.UniqueId) as IRearConfiguration;
            if (_rearConfiguration == null)
            {
                _logger.WriteError("REAR configuration model is null.");
            }
        }

        private void InitializeFreestyleConfiguration()
        {
            _freeStyleConfiguration = _configurationRepository.GetConfiguration(FreeStyleConfigurationId.UniqueId) as IFreeStyleConfiguration;
            if (_freeStyleConfiguration == null)
            {
                _logger.WriteError("FreeStyle configuration model is null.");
            }
        }

        private void InitializeNoiseReductionConfiguration()
        {
            _noiseReductionConfig = _configurationRepository.GetConfiguration(NoiseReductionConfigurationId.UniqueId) as INoiseReductionConfiguration;
            if (_noiseReductionConfig == null)
            {
                _logger.WriteError("Noise Reduction configuration model is null.");
            }
        }

        /// <summary>
        /// Rebuilds only when the test is Rear, the element shows the left ear, and the event comes
        /// from the resolved left controller. All six controller handlers follow this same pattern.
        /// </summary>
        private void CurrentLeftRearChanged(CurrentRearChangedEvent<RearLId> ev)
        {
            if (_testType != TestType.Rear)
            {
                return;
            }
            // A controller resolved for an earlier ear stays subscribed after the ear setting
            // changes. This ear check keeps its events from rebuilding the list for the wrong
            // side.
            if (_earState == Ear.Left && _currentRearControllerLeft != null)
            {
                if (ev.ControllerId == _currentRearControllerLeft.ControllerId)
                {
                    UpdateData();
                }
            }
        }

        private void CurrentRightRearChanged(CurrentRearChangedEvent<RearRId> ev)
        {
            if (_testType != TestType.Rear)
            {
                return;
            }
            if (_earState == Ear.Right && _currentRearControllerRight != null)
            {
                if (ev.ControllerId == _currentRearControllerRight.ControllerId)
                {
                    UpdateData();
                }
            }
        }

        private void CurrentRightFreeStyleChangedEvent(CurrentFreeStyleChangedEvent<FreeStyleRId> ev)
        {
            if (_testType != TestType.Freestyle)
            {
                return;
            }
            if (_earState == Ear.Right && _currentFreeStyleControllerRight != null)
            {
                if (_currentFreeStyleControllerRight.ControllerId == ev.ControllerId)
                {
                    UpdateData();
                }
            }
        }

        private void CurrentLeftFreeStyleChangedEvent(CurrentFreeStyleChangedEvent<FreeStyleLId> ev)
        {
            if (_testType != TestType.Freestyle)
            {
                return;
            }
            if (_earState == Ear.Left && _currentFreeStyleControllerLeft != null)
            {
                if (_currentFreeStyleControllerLeft.ControllerId == ev.ControllerId)
                {
                    UpdateData();
                }
            }
        }

        private void CurrentNoiseReductionRightChanged(CurrentNoiseReductionChangedEvent<NoiseReductionRId> ev)
        {
            if (_testType != TestType.NoiseReduction)
            {
                return;
            }
            if (_earState == Ear.Right && _currentNoiseReductionControllerRight != null)
            {
                if (_currentNoiseReductionControllerRight.ControllerId == ev.ControllerId)
                {
                    UpdateData();
                }
            }
        }

        private void CurrentNoiseReductionLeftChanged(CurrentNoiseReductionChangedEvent<NoiseReductionLId> ev)
        {
            if (_testType != TestType.NoiseReduction)
            {
                return;
            }
            if (_earState == Ear.Left && _currentNoiseReductionControllerLeft != null)
            {
                if (_currentNoiseReductionControllerLeft.ControllerId == ev.ControllerId)
                {
                    UpdateData();
                }
            }
        }

        /// <summary>
        /// Replaces the colour map with the one carried by the event and rebuilds. Events from
        /// another test type, or events arriving while the WYSIWYG flag is off, are ignored.
        /// </summary>
        private void CurveColorsUpdated<T>(CurveColorChangedEvent<T> obj) where T : AggregateId
        {
            TestType testType;
            // If the generic argument were missing from the lookup, the test-type filter would be
            // skipped and the event processed anyway.
            if (_testTypesLookup.TryGetValue(typeof(T), out testType))
            {
                if (_testType != testType)
                {
                    return;
                }
            }
            // With template settings in force, the colours parsed from settings stay as they are.
            if (_useWyswygSetting == false)
            {
                return;
            }
            _curveColors = obj.CurveColors;
            UpdateData();
        }

        private void CurveVisibilityChanged<T>(CurveVisibilityChangedEvent<T> obj) where T : AggregateId
        {
            TestType testType;
            if (_testTypesLookup.TryGetValue(typeof(T), out testType))
            {
                if (_testType != testType)
                {
                    return;
                }
            }
            if (_useWyswygSetting == false)
            {
                return;
            }
            // Picks the left or right visibility set from the event according to the ear.
            HandleCurveVisibilityChanged(obj);
        }

        /// <summary>
        /// Ignores events from another test type or while the WYSIWYG flag is off. Otherwise it
        /// takes the new fitting mode and rebuilds, so a different set of measurements passes the
        /// filter.
        /// </summary>
        private void FittingModeChanged<T>(FittingModeUpdatedEvent<T> obj) where T : AggregateId
        {
            TestType testType;
            if (_testTypesLookup.TryGetValue(typeof(T), out testType))
            {
                if (_testType != testType)
                {
                    return;
                }
            }
            if (_useWyswygSetting == false)
            {
                return;
            }
            ParseFittingMode(obj.FittingMode);
            UpdateData();
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            // The live value wins only when the WYSIWYG flag is set and a value exists; otherwise
            // the template's "FittingMode" setting is parsed. For example, with the flag set and a
            // null configuration, the template value is used.
            _currentFittingMode = _useWyswygSetting && fittingMode != null ? fittingMode.Value : PmmExtensions.ParseEnumSetting<FittingMode>(USERCOMMENTS_FITTING_MODE_SETTING_KEY, _settings);
        }

        private void HandleCurveVisibilityChanged<T>(CurveVisibilityChangedEvent<T> obj) where T : AggregateId
        {
            // An ear value other than Left or Right leaves the current visibility unchanged, but
            // the list is still rebuilt.
            switch (_earState)
            {
                case Ear.Left:
                    _curveVisibility = obj.CurveVisibilityLeft;
                    break;
                case Ear.Right:
                    _curveVisibility = obj.CurveVisibilityRight;
                    break;
            }
            UpdateData();
        }

        /// <summary>
        /// curveNo is the 1-based number shown to the user, as computed by UpdateCoreComments.
        /// </summary>
        private static UserComment CreateObject(double curveNo, string comment, Color color)
        {
            return new UserComment(curveNo, new SolidColorBrush(color), comment);
        }

        /// <summary>
        /// Null or empty text gives a transparent colour. Otherwise WPF's ColorConverter parses the
        /// string, for example "#FF0000" or a named colour, and a null result also falls back to
        /// transparent.
        /// </summary>
        private static Color GetBrushFromHexValue(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                return Colors.Transparent;
            }
            var color = ColorConverter.ConvertFromString(hexString);
            return color != null ? (Color)color : Colors.Transparent;
        }

        private Color GetColorForCurve(int curveId)
        {
            Color color;
            // The measurement's CurveId is cast directly to Curves, so CurveId 0 reads the colour
            // stored for the enum member with value 0.
            Curves curve = (Curves) curveId;
            if (!_curveColors.TryGetValue(curve, out color))
            {
                // A curve without an entry in the colour map is drawn black instead of failing.
                color = Colors.Black;
            }
            return color;
        }

        /// <summary>
        /// Must run before any other entry point, because it creates the collection that UpdateData
        /// clears.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {         
            UserCommentCollection = new ObservableCollection<UserComment>();
            ParseTestTypeSettings(settings);
            // Loads the configuration before SettingsUpdated runs, so that ParseSettings can read
            // live fitting mode, colours and visibility from it.
            InitializeConfiguration();
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Also called on its own when the template changes. It re-parses everything and rebuilds
        /// the list against the existing collection.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Stored first, because the curve-setting parsers in ParseSettings read _settings
            // instead of taking the argument.
            _settings = settings;
            ParseSettings(settings);
            UpdateData();
        }

        public Guid InstanceId { get; private set; }

        public double MinWidth
        {
            get { return 200; }
        }

        public double MinHeight
        {
            get { return 28; }
        }

        public double OriginalWidth
        {
            get { return 318; }
        }

        /// <summary>
        /// The only size value that is not a fixed number; the other three are constants.
        /// </summary>
        public double OriginalHeight
        {
            get { return Double.NaN; }
        }

        public string DisplayName
        {
            get
            {
                // Throws InvalidOperationException when the resource string is missing, rather
                // than returning an empty name.
                return Lang.DisplayName();
            }
        }

        /// <summary>
        /// Sets ear, colour, header, visibility flag, fitting mode, curve colours and curve
        /// visibility, then resolves the controller. It does not rebuild the list; SettingsUpdated
        /// and PrintConditionChanged call UpdateData afterwards.
        /// </summary>
        private void ParseSettings(ReportElementSettingsVO settings)
        {
            // Re-read on every call, so the test type can change after Initialize, while the
            // configurations loaded there do not change.
            ParseTestTypeSettings(settings);
            _earState = PmmExtensions.ParseEnumSetting<Ear>(USERCOMMENTS_EAR_STATE_SETTING_KEY, settings);
            EarColor = _earState == Ear.Left ? Brushes.Blue : Brushes.Red;

            string translatableSetting = settings.GetTranslatableSetting(USERCOMMENTS_TABLE_HEADER_SETTING_KEY);
            if (!String.IsNullOrEmpty(translatableSetting))
            {
                string ear = _earState == Ear.Left ? EnumResources.Left : EnumResources.Right;
                // With a stored header of "Comments" and the left ear, this gives "Comments, "
                // followed by the localized word for Left.
                Header = String.Format(translatableSetting + ", " + ear);
            }
            ShowIfContent = PmmExtensions.GetBoolSettingValue(SHOWIFCONTENT_KEY, settings);

            // Template value first. Each case below calls ParseFittingMode, which replaces it with
            // the live configuration value only under the WYSIWYG flag and when that value is
            // non-null.
            _currentFittingMode = PmmExtensions.ParseEnumSetting<FittingMode>(USERCOMMENTS_FITTING_MODE_SETTING_KEY, settings);
            switch (_testType)
            {
                case TestType.Rear:
                    ParseFittingMode(_rearConfiguration?.FittingMode);                    
                    // Both candidates, the configuration value (possibly null) and the freshly
                    // parsed template value, are passed together with the WYSIWYG flag to
                    // GetPreferredValue. The template value is always parsed, even when it goes
                    // unused.
                    _curveColors = PmmConfiguration.GetPreferredValue(_rearConfiguration?.CurveColors,ParseCurveColorSettings(), _useWyswygSetting);
                    // Only the visibility set for the current ear is taken from the configuration.
                    _curveVisibility = PmmConfiguration.GetPreferredValue(_earState == Ear.Left ? 
                        _rearConfiguration?.CurveVisibilityLeft : _rearConfiguration?.CurveVisibilityRight, ParseCurveVisibilitySettings(), _useWyswygSetting); 
                    break;
                case TestType.Freestyle:
                    ParseFittingMode(_freeStyleConfiguration?.FittingMode);                    
                    _curveColors = PmmConfiguration.GetPreferredValue(_freeStyleConfiguration?.CurveColors, ParseCurveColorSettings(), _useWyswygSetting);
                    _curveVisibility = PmmConfiguration.GetPreferredValue(_earState == Ear.Left ?
                        _freeStyleConfiguration?.CurveVisibilityLeft : _freeStyleConfiguration?.CurveVisibilityRight, ParseCurveVisibilitySettings(), _useWyswygSetting); 
                    break;
                case TestType.NoiseReduction:
                    ParseFittingMode(_noiseReductionConfig?.FittingMode);                    
                    _curveColors =  PmmConfiguration.GetPreferredValue(_noiseReductionConfig?.CurveColors, ParseCurveColorSettings(), _useWyswygSetting);
                    _curveVisibility =  PmmConfiguration.GetPreferredValue(_earState == Ear.Left ?
                        _noiseReductionConfig?.CurveVisibilityLeft : _noiseReductionConfig?.CurveVisibilityRight, ParseCurveVisibilitySettings(), _useWyswygSetting); 
                    break;
            }
            // Resolves the controller only after _testType and _earState are final for this call,
            // because the lookup depends on both.
            UpdateCurrentControllers(_testType);
        }

        private void ParseTestTypeSettings(ReportElementSettingsVO settings)
        {
            _testType = PmmExtensions.ParseEnumSetting<TestType>(USERCOMMENTS_TEST_TYPE_SETTING_KEY, settings);
        }

        private ICurveColors ParseCurveColorSettings()
        {
            var curve1 = _settings.GetColorSetting(CURVE1_COLOR_SETTING_KEY);
            var curve2 = _settings.GetColorSetting(CURVE2_COLOR_SETTING_KEY);
            var curve3 = _settings.GetColorSetting(CURVE3_COLOR_SETTING_KEY);
            var curve4 = _settings.GetColorSetting(CURVE4_COLOR_SETTING_KEY);
            var curve5 = _settings.GetColorSetting(CURVE5_COLOR_SETTING_KEY);
            var curve6 = _settings.GetColorSetting(CURVE6_COLOR_SETTING_KEY);

            // Each of the six template colour strings maps to curves A1 to A6 in order. An empty
            // string becomes transparent here, not black, because the key is still present in the
            // map.
            var colors = new CurveColors
            {
                { Curves.A1, GetBrushFromHexValue(curve1) },
                { Curves.A2, GetBrushFromHexValue(curve2) },
                { Curves.A3, GetBrushFromHexValue(curve3) },
                { Curves.A4, GetBrushFromHexValue(curve4) },
                { Curves.A5, GetBrushFromHexValue(curve5) },
                { Curves.A6, GetBrushFromHexValue(curve6) }
            };

            return colors;
        }

        private CurveVisibility ParseCurveVisibilitySettings()
        {
            // Entries are added from A6 down to A1. The order does not matter, since each key is
            // derived from its own setting name.
            var curveVisibility = new CurveVisibility
                                      {
                                          { SettingKeyToCurve(CURVE6_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(CURVE6_VISIBILITY_SETTING_KEY)) },
                                          { SettingKeyToCurve(CURVE5_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(CURVE5_VISIBILITY_SETTING_KEY)) },
                                          { SettingKeyToCurve(CURVE4_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(CURVE4_VISIBILITY_SETTING_KEY)) },
                                          { SettingKeyToCurve(CURVE3_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(CURVE3_VISIBILITY_SETTING_KEY)) },
                                          { SettingKeyToCurve(CURVE2_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(CURVE2_VISIBILITY_SETTING_KEY)) },
                                          { SettingKeyToCurve(CURVE1_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(CURVE1_VISIBILITY_SETTING_KEY)) }
                                      };
            return curveVisibility;
        }

        private static Curves SettingKeyToCurve(string curveString)
        {
            // Any key that matches no case falls back to Curves.A1.
            Curves curve = Curves.A1;
            switch (curveString)
            {
                case CURVE1_VISIBILITY_SETTING_KEY:
                    curve = Curves.A1;
                    break;
                case CURVE2_VISIBILITY_SETTING_KEY:
                    curve = Curves.A2;
                    break;
                case CURVE3_VISIBILITY_SETTING_KEY:
                    curve = Curves.A3;
                    break;
                case CURVE4_VISIBILITY_SETTING_KEY:
                    curve = Curves.A4;
                    break;
                case CURVE5_VISIBILITY_SETTING_KEY:
                    curve = Curves.A5;
                    break;
                case CURVE6_VISIBILITY_SETTING_KEY:
                    curve = Curves.A6;
                    break;
            }

            return curve;
        }

        /// <summary>
        /// A test type outside the three cases resolves nothing and leaves all controller fields as
        /// they are.
        /// </summary>
        private void UpdateCurrentControllers(TestType testType)
        {
            switch (testType)
            {
                case TestType.Rear:
                    ResolveAidedResponseController();
                    break;
                case TestType.Freestyle:
                    ResolveFreeStyleController();
                    break;
                case TestType.NoiseReduction:
                    ResolveNoiseReductionController();
                    break;
            }
        }

        private void ResolveAidedResponseController()
        {
           switch (_earState)
            {
                case Ear.Left:
                    // The null check makes resolving and subscribing happen once per ear. Repeated
                    // ParseSettings calls therefore do not add further Rear or Freestyle
                    // subscriptions.
                    if (_currentRearControllerLeft == null)
                    {
                        _currentRearControllerLeft = _lazyResolver.Resolve<ICurrentRearController<RearLId>>();
                        _messenger.Register<CurrentRearChangedEvent<RearLId>>(this, CurrentLeftRearChanged);
                    }
                    break;
                case Ear.Right:
                    if (_currentRearControllerRight == null)
                    {
                        _currentRearControllerRight = _lazyResolver.Resolve<ICurrentRearController<RearRId>>();
                        _messenger.Register<CurrentRearChangedEvent<RearRId>>(this, CurrentRightRearChanged);
                    }
                    break;
            }
        }

        private void ResolveFreeStyleController()
        {
            switch (_earState)
            {
                case Ear.Left:
                    if (_currentFreeStyleControllerLeft == null)
                    {
                        _currentFreeStyleControllerLeft = _lazyResolver.Resolve<ICurrentFreeStyleController<FreeStyleLId>>();
                        _messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleLId>>(this, CurrentLeftFreeStyleChangedEvent);
                    }
                    break;
                case Ear.Right:
                    if (_currentFreeStyleControllerRight == null)
                    {
                        _currentFreeStyleControllerRight = _lazyResolver.Resolve<ICurrentFreeStyleController<FreeStyleRId>>();
                        _messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleRId>>(this, CurrentRightFreeStyleChangedEvent);
                    }
                    break;
            }
        }

        /// <summary>
        /// This method has no null check, so every ParseSettings call for Noise Reduction resolves
        /// the controller again and registers the handler again.
        /// </summary>
        private void ResolveNoiseReductionController()
        {
            switch (_earState)
            {
                case Ear.Left:
                    _currentNoiseReductionControllerLeft = _lazyResolver.Resolve<ICurrentNoiseReductionController<NoiseReductionLId>>();
                    _messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionLId>>(this, CurrentNoiseReductionLeftChanged);
                    break;
                case Ear.Right:
                    _currentNoiseReductionControllerRight = _lazyResolver.Resolve<ICurrentNoiseReductionController<NoiseReductionRId>>();
                    _messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionRId>>(this, CurrentNoiseReductionRightChanged);
                    break;
                default:
                    // Unlike the Rear and Freestyle resolvers, an ear value other than Left or
                    // Right throws here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Central rebuild used by Initialize, SettingsUpdated, PrintConditionChanged and every
        /// event handler. It clears the list, refills it for the current test type and ear,
        /// notifies listeners, and re-evaluates hiding.
        /// </summary>
        private void UpdateData()
        {
            // Cleared before the switch, so an unknown test type or missing data leaves an empty
            // list, not stale entries.
            UserCommentCollection.Clear();
            switch (_testType)
            {
                case TestType.Rear:
                    UpdateAidedComments();
                    break;
                case TestType.Freestyle:
                    UpdateFreestyleComments();
                    break;
                case TestType.NoiseReduction:
                    UpdateNoiseReductionComments();
                    break;
            }
            // Sent after every rebuild, including one that produced no entries, with this view
            // model as the event's payload.
            _messenger.Send(new DynamicSizeElementDataUpdatedEvent(this));
            // Runs after the list is filled, so the print-mode hide check sees the new data.
            VerifyConditionalDisplay();
        }

        private void UpdateFreestyleComments()
        {
            switch (_earState)
            {
                case Ear.Left:
                    // Both the current data and its Measurements must be non-null; otherwise the
                    // ear contributes no comments.
                    if (_currentFreeStyleControllerLeft.CurrentFreeStyleData != null && _currentFreeStyleControllerLeft.CurrentFreeStyleData.Measurements != null)
                    {
                        UpdateCoreComments(_currentFreeStyleControllerLeft.CurrentFreeStyleData.Measurements);
                    }
                    break;
                case Ear.Right:
                    if (_currentFreeStyleControllerRight.CurrentFreeStyleData != null && _currentFreeStyleControllerRight.CurrentFreeStyleData.Measurements != null)
                    {
                        UpdateCoreComments(_currentFreeStyleControllerRight.CurrentFreeStyleData.Measurements);
                    }
                    break;
            }
        }

        private void UpdateAidedComments()
        {
            switch (_earState)
            {
                case Ear.Left:
                    // Same nesting as the Freestyle case: missing current data or a null
                    // Measurements collection results in an empty list.
                    if (_currentRearControllerLeft.CurrentRearData != null)
                    {
                        var aidedMeasurements = _currentRearControllerLeft.CurrentRearData.Measurements;
                        if (aidedMeasurements != null)
                        {
                            UpdateCoreComments(aidedMeasurements);
                        }
                    }
                    break;
                case Ear.Right:
                    if (_currentRearControllerRight.CurrentRearData != null)
                    {
                        var aidedMeasurements = _currentRearControllerRight.CurrentRearData.Measurements;
                        if (aidedMeasurements != null)
                        {
                            UpdateCoreComments(aidedMeasurements);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Turns pairs of measurements into one comment each. An even CurveId n is paired with the
        /// entry whose CurveId is n+1, and a comment appears only when the base exists and both
        /// curves are visible.
        /// </summary>
        private void UpdateNoiseReductionComments()
        {
            // Already limited to the current fitting mode, so pairs are formed only within that
            // mode.
            var data = GetCurrentNoiseReductionData();
            if (data == null)
            {
                return;
            }
            for (int i = 0; i < data.Count; i++)
            {
                var currentData = data[i];
                // Only an even CurveId starts a pair; an odd one is only ever the base curve.
                if (currentData.CurveId % 2 != 0)
                {
                    continue;
                }
                // Searches the whole filtered list, so the base does not need to sit right after
                // its partner.
                var curveBase = data.FirstOrDefault(x => x.CurveId == currentData.CurveId + 1);

                // If the base is missing, or either curve is hidden, the pair produces no comment
                // at all.
                if (curveBase != null && _curveVisibility[(Curves)currentData.CurveId] &&
                    _curveVisibility[(Curves)curveBase.CurveId])
                {
                    var currentCurveColor = new SolidColorBrush(_curveColors[(Curves)currentData.CurveId]);
                    var curveBaseColor = new SolidColorBrush(_curveColors[(Curves)curveBase.CurveId]);

                    // Labels are 1-based. For example, CurveIds 2 and 3 become "3-4", shown with
                    // one symbol in each curve's colour. The text is taken from the even
                    // measurement only.
                    var comment = new UserComment($"{currentData.CurveId + 1}-{curveBase.CurveId + 1}", new CameraSymbolViewModel(currentCurveColor),
                        new CameraSymbolViewModel(curveBaseColor), currentData.Comment);

                    UserCommentCollection.Add(comment);
                    // Together with the loop's own increment, this skips the entry right after an
                    // added pair.
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns null when the current ear has no data, which UpdateNoiseReductionComments treats
        /// as nothing to show. Otherwise it returns a new list holding only measurements of the
        /// current fitting mode.
        /// </summary>
        private List<NoiseReductionMeasurement> GetCurrentNoiseReductionData()
        {
            List<NoiseReductionMeasurement> evenData = null;
            switch (_earState)
            {
                case Ear.Left:
                    if (_currentNoiseReductionControllerLeft.CurrentNoiseReductionData != null)
                    {
                        // The List constructor copies the element references, so later filtering
                        // and iteration work on this snapshot rather than on the controller's
                        // collection.
                        evenData = new List<NoiseReductionMeasurement>(_currentNoiseReductionControllerLeft.CurrentNoiseReductionData.Measurements);
                    }
                    break;
                case Ear.Right:
                    if (_currentNoiseReductionControllerRight.CurrentNoiseReductionData != null)
                    {
                        evenData = new List<NoiseReductionMeasurement>(_currentNoiseReductionControllerRight.CurrentNoiseReductionData.Measurements);
                    }
                    break;
            }
            return evenData?.Where(x => x.Conditions.FittingMode == _currentFittingMode).ToList();
        }

        /// <summary>
        /// One comment per measurement that matches the fitting mode and whose curve is visible.
        /// The entries keep the order of the source collection.
        /// </summary>
        private void UpdateCoreComments(IEnumerable<Measurement> measurements)
        {
            foreach (var measurement in measurements)
            {
                if (measurement.Conditions.FittingMode == _currentFittingMode 
                    && _curveVisibility[(Curves)measurement.CurveId])
                {
                    // The number shown is CurveId + 1, so CurveId 0 appears as curve 1. The colour
                    // comes from GetColorForCurve, which falls back to black.
                    UserCommentCollection.Add(CreateObject(measurement.CurveId + 1,
                        measurement.Comment, GetColorForCurve(measurement.CurveId)));                    
                }
            }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Only SwitchToDesignMode and SwitchToPrintMode change this value.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            private set
            {
                SetValue(value);
                // Re-evaluated right away, so entering print mode can hide an empty element and
                // leaving print mode shows it again.
                VerifyConditionalDisplay();
            }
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
        /// A null condition changes nothing. Otherwise it sets the WYSIWYG flag, re-parses the
        /// stored settings and rebuilds, so it needs an earlier SettingsUpdated call to have
        /// supplied _settings.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }
            // This is the only place the flag is set: true when the condition does not ask for
            // template-defined settings.
            _useWyswygSetting = !condition.UseTemplateDefinedSettings;
            // Runs again so that fitting mode, colours and visibility switch between live
            // configuration and template values under the new flag.
            ParseSettings(_settings);
            UpdateData();
        }

        /// <summary>
        /// False for a missing or empty list. Otherwise true as soon as at least one comment
        /// reports that its data is not empty, because the results are ORed together.
        /// </summary>
        private bool IsDataAvailable()
        {
            var bytes = false;
            if (UserCommentCollection == null || UserCommentCollection.Count == 0)
            {
                return false;
            }
            foreach (var comment in UserCommentCollection)
            {
                // Every comment is checked; the loop does not stop at the first one that has data.
                bytes |= !comment.IsDataEmpty();
            }
            return bytes;
        }

        /// <summary>
        /// The element is hidden only in print mode, only with ShowIfContent set, and only when
        /// there is no data. This runs when the print mode is set and after each UpdateData, so a
        /// data change during print mode re-evaluates it too.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (!IsDataAvailable())
                {
                    HideElement = true;
                    return;
                }
            }

            HideElement = false;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is the class's full name, looked up in this class's own
            /// assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.CommonPresentation.ViewModel.UserComments.UserCommentsViewModel", typeof(UserCommentsViewModel).Assembly);

            public static string DisplayName()
            {
                var text = _rm.GetString("DisplayName");
                // GetString returns null for a missing key, and that case is turned into an
                // InvalidOperationException.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayName");
                }
                return text;
            }
        }
    }
}
