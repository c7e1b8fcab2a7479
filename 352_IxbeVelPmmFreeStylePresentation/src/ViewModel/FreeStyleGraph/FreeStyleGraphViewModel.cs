/*
 * Builds the layers of a frequency graph for one ear's free-style measurements and keeps them
 * current. Report settings arrive through Initialize or SettingsUpdated. ParseSettings turns them
 * into fields such as scale, ranges, curve colours, curve visibility and selected overlays, and
 * takes live free-style configuration values instead whenever UseWyswygSettings allows it. Every
 * messenger handler registered in the constructor updates one of those fields and then calls
 * UpdateData, which clears Series and refills it. The refill runs in a fixed order: baseline,
 * caption, y axis, graph size, overlays, measurement curves, error text, and finally element
 * visibility. Overlay and conversion failures do not stop the rebuild; their message is kept in
 * _errorMessage and drawn as red text at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.GraphLibrary.WpfHelpers;
using IxbeVel.Audiometry.PictureSymbols.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Overlays;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleGraph
{
    /// <summary>
    /// Graph viewmodel responsible for showing the curve and overlays.
    /// </summary>
    [RegisterResource("ViewModel\\FreeStyleGraph\\Resource.xaml")]
    [RegisterType(typeof(IFreeStyleGraphViewModel))]
    [GenerateLangText("Name","Free Style Graph")]
    [GenerateLangText("Left","Left")]
    [GenerateLangText("Right","Right")]
    [GenerateLangText("HL_Caption", "HL")]
    [GenerateLangText("SPL_Caption", "SPL")]
    [GenerateLangText("Response_Caption", "Response")]
    [GenerateLangText("Gain_Caption", "Gain")]
    [GenerateLangText("Coupler_Caption", "(2cc)")]
    [GenerateLangText("FrequencyWeight_Caption", "(A)")]
    [GenerateLangText("HlSplConversionErrorMessage", "Note: Information that is originally in dB {0} is not shown")]
    public class FreeStyleGraphViewModel : FreeStyleElementViewModelBase, IFreeStyleGraphViewModel
    {
        /// <summary>
        /// Keys of the stored per-scale y-range settings. ParseGraphRange falls back to these when
        /// the live range configuration does not take precedence.
        /// </summary>
        public const string FreeStyle_GRAPH_HL_RANGE_SETTING_KEY = "RearGraphHLRange";
        public const string FreeStyle_GRAPH_SPL_RANGE_SETTING_KEY = "RearGraphSPLRange";
        public const string FreeStyle_GRAPH_GAIN_RANGE_SETTING_KEY = "RearGraphGainRange";
        /// <summary>
        /// Keys of the translatable axis caption settings that ParseSettings copies into
        /// XAxisCaption and YAxisCaption.
        /// </summary>
        public const string GRAPH_XAXIS_CAPTION_SETTING_KEY = "GraphXAxisCaption";
        public const string GRAPH_YAXIS_CAPTION_SETTING_KEY = "GraphYAxisCaption";
        /// <summary>
        /// Boolean setting keys that ParseStaticOverlaySettings reads, one for each overlay type it
        /// can add to the static overlay list.
        /// </summary>
        public const string FreeStyle_SHOW_PERCENTILE_KEY = "ShowPercentileSettingKey";
        public const string FreeStyle_SHOW_PEAK_CURVE_SETTING_KEY = "ShowPeakCurveSettingKey";
        public const string FreeStyle_SHOW_REFERENCE_CURVE_SETTING_KEY = "ShowReferenceCurveSettingKey";
        public const string FreeStyle_SHOW_COMPRESSION_RATIO_OVERLAY_SETTING_KEY = "ShowCompressionRatioSettingKey";
        public const string FreeStyle_SHOW_REFERENCED_AUDIOGRAM_SETTING_KEY = "ShowReferencedAudiogramSettingKey";
        public const string FreeStyle_SHOW_UNUSABLE_AREA_SETTING_KEY = "ShowUnusableAreaSettingKey";
        public const string FreeStyle_SHOW_Tinnitus_SETTING_KEY = "ShowTinnitusSettingKey";
        public const string FreeStyle_SHOW_SPEECH_BANNANA_SETTING_KEY = "ShowSpeechBananaSettingKey";
        public const string FreeStyle_SHOW_CUSTOMIZED_SETTING_KEY = "ShowCustomizedSettingKey";
        public const string FreeStyle_SHOW_PICTURE_SETTING_KEY = "ShowPictureSettingKey";
        public const string FreeStyle_SHOW_SPEECH_LETTERS_SETTING_KEY = "ShowSpeechLettersSettingKey";
        public const string FreeStyle_SHOW_SEVERITY_SETTING_KEY = "ShowSeveritySettingKey";
        /// <summary>
        /// Key of the XML array of severity boundaries. ParseSettings reads it only when the
        /// Severity overlay is selected.
        /// </summary>
        public const string FreeStyle_SEVERITY_SETTING_KEY = "SeveritySettingKey";
        /// <summary>
        /// Keys of numeric settings that give the size of the picture overlay and the speech-letter
        /// overlay.
        /// </summary>
        public const string FreeStyle_GRAPH_PICTURE_SIZE_SETTING_KEY = "PictureSizeSettingKey";
        public const string FreeStyle_GRAPH_LETTER_SIZE_SETTING_KEY = "SpeechLettersSize";

        /// <summary>
        /// Lowest frequency in Hz that is plotted. CreateGraphLayerAddToSeries drops curve points
        /// below it, it is the first minor tick, and AddErrorMessage uses it as the x position of
        /// the error text.
        /// </summary>
        private const double X_MIN = 125.0;
        private const double X_MAX = 10000.0;
        /// <summary>
        /// Fallback size used when the observed height or width is NaN or zero. MinWidth and
        /// MinHeight also report it.
        /// </summary>
        private const double MIN_HEIGHT = 220.0;
        private const double MIN_WIDTH = 220.0;
        /// <summary>
        /// Padding in axis units added below the lower bound and above the upper bound of the y
        /// range. For example, a range of 0..120 becomes a y axis of -3..123.
        /// </summary>
        private const int AXIS_MARGIN = 3;
        private const int Graph_BottomMargin = 20;

        /// <summary>
        /// Stored report settings. Every Parse method reads from it, so it must be assigned before
        /// ParseSettings runs, which SettingsUpdated does.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private readonly IHlSplConversionProvider _splConversionProvider;
        private readonly ILazyResolve _lazyResolver;
        private readonly ICurrentFreeStyleController<FreeStyleLId> _currentFreeStyleLeftController;
        private readonly ICurrentFreeStyleController<FreeStyleRId> _currentFreeStyleRightController;
        private readonly IPmmSymbolProvider _pmmSymbolProvider;
        private readonly IReferencedAudiogramSupplier _referencedAudiogramSupplier;
        private readonly ITinnitusSupplier _tinnitusSupplier;
        /// <summary>
        /// Severity boundaries from the stored settings. They are filled only when ParseSettings
        /// finds the Severity overlay selected, and AddSeverityOverlay weighs them against the
        /// global severity data.
        /// </summary>
        private ISeverityPoints _severityOverlayBoundaries;
        private IUclPredictionProvider _uclPredictionProvider;
        private readonly IGraphRangeGenerator _graphRangeGenerator;
        private readonly IRangeProvider _rangeProvider;
        private ICurveColors _curveColors;
        private ICurveVisibility _curveVisibility;
        /// <summary>
        /// The parsed display options below are shared by the Add* methods. They are written only
        /// by the Parse methods and by the WYSIWYG event handlers.
        /// </summary>
        private FrequencyWeighting _frequencyWeighting;
        private CurveStyle _graphCurveStyle;
        private Scale _graphScale;
        /// <summary>
        /// One range per y-axis kind. UpdateGraphAxes picks one according to the range type the
        /// generator returns, and a null range leaves the current axis unchanged.
        /// </summary>
        private RangeData _hlRange;
        private RangeData _splRange;
        private RangeData _gainRange;
        private double _pictureSize;
        private double _speechLetterSize;
        private CompressionRatioResolution _compressionRatio;
        /// <summary>
        /// Overlays to draw. Every Add*Overlay and Add*Series method returns early unless its
        /// overlay type is in this collection.
        /// </summary>
        private IEnumerable<OverlayType> _visibleOverlays;
        /// <summary>
        /// Space kept around the plot area (left 20, top 20, right 5, bottom 5).
        /// GetSizeForFixedAspectRatio subtracts it from the available size, so each dimension loses
        /// 25.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);
        /// <summary>
        /// Message from the last failed HL/SPL conversion during a rebuild. If several steps fail,
        /// the last one overwrites the earlier ones, and only this text is shown.
        /// </summary>
        private string _errorMessage = string.Empty;

        /// <summary>
        /// Stores the providers and controllers, subscribes to model and configuration events, and
        /// prepares the empty graph. InitializeGraph creates Series, which UpdateData later clears
        /// and refills.
        /// </summary>
        public FreeStyleGraphViewModel(IGUIMessenger messenger, ICurrentFreeStyleController<FreeStyleLId> currentFreeStyleLeftController, ICurrentFreeStyleController<FreeStyleRId> currentFreeStyleRightController, IConfigurationRepository<ValdaVan.Modules.Common.ConfigurationRepository.Interface.ViewSettingsCategory> configurationRepository, IRangeProvider rangeProvider, IHlSplConversionProvider splConversionProvider, IUclPredictionProvider uclPredictionProvider, IPmmSymbolProvider pmmSymbolProvider, IReferencedAudiogramSupplier referencedAudiogramSupplier, ITinnitusSupplier tinnitusSupplier, ILogger logger, ILazyResolve lazyResolver, IGraphRangeGenerator graphRangeGenerator)
            : base(configurationRepository, logger)
        {
            // Each instance gets its own identifier, separate from any settings.
            InstanceId = Guid.NewGuid();

            _currentFreeStyleLeftController = currentFreeStyleLeftController;
            _currentFreeStyleRightController = currentFreeStyleRightController;
            _splConversionProvider = splConversionProvider;
            _rangeProvider = rangeProvider;
            _pmmSymbolProvider = pmmSymbolProvider;
            _referencedAudiogramSupplier = referencedAudiogramSupplier;
            _tinnitusSupplier = tinnitusSupplier;
            _lazyResolver = lazyResolver;
            _graphRangeGenerator = graphRangeGenerator;
            _uclPredictionProvider = uclPredictionProvider;
            // Data-change events for each ear. Both handlers react only to the controller this
            // view model was given.
            messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleLId>>(this, FreeStyleLeftEarDataChanged);
            messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleRId>>(this, FreeStyleRightEarDataChanged);

            // Global overlay data (speech banana, letters, pictures, severity) is reloaded through
            // the base class in GlobalConfigurationUpdated.
            messenger.Register<IxbeVel.Common.GlobalConfigurationModel.Interface.Event.OverlayDataConfigurationChangedEvent>(this, GlobalConfigurationUpdated);
            // Free-style configuration events. Every one of these handlers does nothing unless
            // UseWyswygSettings is set.
            messenger.Register<CompressionRatioEvent<FreeStyleConfigurationId>>(this, CompressionRatioUpdated);
            messenger.Register<ScaleConfigurationUpdatedEvent<FreeStyleConfigurationId>>(this, GraphScaleUpdated);
            messenger.Register<RangeConfigurationUpdatedEvent<FreeStyleConfigurationId>>(this, GraphRangeUpdated);
            messenger.Register<CurveStyleChangedEvent<FreeStyleConfigurationId>>(this, CurveStyleUpdated);
            messenger.Register<FittingModeUpdatedEvent<FreeStyleConfigurationId>>(this, FittingModeChanged);
            messenger.Register<OverlayConfigurationUpdatedEvent<FreeStyleConfigurationId>>(this, OverlayConfigurationUpdated);
            messenger.Register<CurveVisibilityChangedEvent<FreeStyleConfigurationId>>(this, CurveVisibilityChanged);
            messenger.Register<CurveColorChangedEvent<FreeStyleConfigurationId>>(this, CurveColorsUpdated);

            // Conversion and UCL prediction events are filtered by affected ear. The referenced
            // audiogram event triggers a rebuild for either ear.
            messenger.Register<IxbeVel.Pmm.CommonPresentation.Interface.Events.HlSplConversionChangedEvent>(this, HlSplConversionChanged);
            messenger.Register<IxbeVel.Pmm.CommonPresentation.Interface.Events.UclPredictionChangedEvent>(this, UclPredictionChanged);
            messenger.Register<IxbeVel.Pmm.CommonPresentation.Interface.Events.ReferencedAudiogramChangedEvent>(this, ReferencedAudiogramChanged);
            messenger.Register<FrequencyWeightingUpdatedEvent>(this, FrequencyWeightingUpdated);
            // Sets default axes, ticks and caption before any settings have been parsed.
            InitializeGraph();
        }

        /// <summary>
        /// Exposed as nullable, but it always returns the parsed scale field.
        /// </summary>
        public Scale? GraphScale
        {
            get { return _graphScale; }
        }

        public string YAxisCaption
        {
            get { return GetValue<string>("YAxisCaption"); }
            set { SetValue("YAxisCaption", value); }
        }

        public string XAxisCaption
        {
            get { return GetValue<string>("XAxisCaption"); }
            set { SetValue("XAxisCaption", value); }
        }

        /// <summary>
        /// Graph layers shown by the view. UpdateData clears and refills it completely on every
        /// rebuild.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>("Series"); }
            private set { SetValue("Series", value); }
        }

        /// <summary>
        /// Y bounds start at the defaults set in InitializeGraphAxis. UpdateGraphAxes then replaces
        /// them with the chosen range plus AXIS_MARGIN on each side.
        /// </summary>
        public double YAxisMin
        {
            get { return GetValue<double>("YAxisMin"); }
            private set { SetValue("YAxisMin", value); }
        }

        public double YAxisMax
        {
            get { return GetValue<double>("YAxisMax"); }
            private set { SetValue("YAxisMax", value); }
        }

        public double XAxisMin
        {
            get { return GetValue<double>("XAxisMin"); }
            private set { SetValue("XAxisMin", value); }
        }

        public double XAxisMax
        {
            get { return GetValue<double>("XAxisMax"); }
            private set { SetValue("XAxisMax", value); }
        }

        /// <summary>
        /// True only when the HL range is in use. It also decides which y edge the text labels near
        /// the top are measured from.
        /// </summary>
        public bool IsYAxisInversed
        {
            get { return GetValue<bool>("IsYAxisInversed"); }
            private set { SetValue("IsYAxisInversed", value); }
        }

        /// <summary>
        /// Fixed major ticks from -40 to 170 in steps of 10. GetAspectRatio counts only those that
        /// lie strictly inside the current y range.
        /// </summary>
        public DoubleCollection YAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>("YAxisMajorTicks"); }
            private set { SetValue("YAxisMajorTicks", value); }
        }

        /// <summary>
        /// Caption text assembled by SetGraphCaption from the weighting, scale, response type and
        /// fitting mode.
        /// </summary>
        public string ViewFittingModeCaption
        {
            get { return GetValue<string>("ViewFittingModeCaption"); }
            private set { SetValue("ViewFittingModeCaption", value); }
        }

        /// <summary>
        /// Seven frequency ticks, giving six intervals. GetAspectRatio uses that interval count as
        /// the horizontal extent.
        /// </summary>
        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMinorTicks"); }
            private set { SetValue("XAxisMinorTicks", value); }
        }

        public Guid InstanceId { get; private set; }

        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        /// <summary>
        /// Nominal element size of 250 by 250, separate from the computed GraphWidth and
        /// GraphHeight.
        /// </summary>
        public double OriginalWidth
        {
            get { return 250; }
        }

        public double OriginalHeight
        {
            get { return 250; }
        }

        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        /// <summary>
        /// Set by the view, but OverrideGraphSize overwrites it with the aspect-ratio fitted width.
        /// </summary>
        public double GraphWidth
        {
            get { return GetValue<double>("GraphWidth"); }
            set { SetValue("GraphWidth", value); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>("GraphHeight"); }
            private set { SetValue("GraphHeight", value); }
        }

        /// <summary>
        /// The view reports its actual size here. Each change recomputes GraphHeight and GraphWidth
        /// at once, without rebuilding Series.
        /// </summary>
        public double ObservedHeight
        {
            get { return GetValue<double>("ObservedHeight"); }
            set
            {
                SetValue("ObservedHeight", value);
                OverrideGraphSize();
            }
        }

        public double ObservedWidth
        {
            get { return GetValue<double>("ObservedWidth"); }
            set
            {
                SetValue("ObservedWidth", value);
                OverrideGraphSize();
            }
        }

        /// <summary>
        /// Unlike the other WYSIWYG handlers, this one rebuilds only when the weighting really
        /// changes. Captions and A-weighting corrections depend on it.
        /// </summary>
        private void FrequencyWeightingUpdated(FrequencyWeightingUpdatedEvent obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            if (_frequencyWeighting != obj.FrequencyWeighting)
            {
                ParseFrequencyWeighting(obj.FrequencyWeighting);
                UpdateData();
            }
        }

        /// <summary>
        /// Any referenced audiogram change rebuilds the graph, whatever the ear or WYSIWYG state,
        /// because the audiogram overlays are fetched again during UpdateData.
        /// </summary>
        private void ReferencedAudiogramChanged(IxbeVel.Pmm.CommonPresentation.Interface.Events.ReferencedAudiogramChangedEvent obj)
        {
            UpdateData();
        }

        /// <summary>
        /// Rebuilds only for events that affect the ear this graph shows.
        /// </summary>
        private void UclPredictionChanged(IxbeVel.Pmm.CommonPresentation.Interface.Events.UclPredictionChangedEvent ev)
        {
            if (ev.AffectedEar == EarState)
            {
                UpdateData();
            }
        }

        private void HlSplConversionChanged(IxbeVel.Pmm.CommonPresentation.Interface.Events.HlSplConversionChangedEvent ev)
        {
            if (ev.AffectedEar == EarState)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// First-time setup takes the same path as a later settings change.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Response Graph specific settings.
        /// </summary>
        /// <param name="settings"></param>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // The settings must be stored before parsing, and parsing must finish before the
            // rebuild, because UpdateData reads only the parsed fields.
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        private void InitializeGraph()
        {
            // An empty collection is needed because UpdateData calls Series.Clear without a null
            // check.
            Series = new ObservableCollection<IGraphLayer>();
            InitializeGraphAxis();
            SetGraphCaption();
        }

        /// <summary>
        /// Takes the live scale only when UseWyswygSettings is set and a value is present.
        /// Otherwise it takes the stored "Scale" setting, so a null live value also falls back to
        /// the settings. The next four Parse methods follow the same rule.
        /// </summary>
        private void ParseScale(Scale? scale)
        {
            _graphScale = UseWyswygSettings && scale.HasValue
                ? scale.Value
                : PmmExtensions.ParseEnumSetting<Scale>("Scale", _settings);
        }

        private void ParseFrequencyWeighting(FrequencyWeighting? frequencyWeighting)
        {
            _frequencyWeighting = UseWyswygSettings && frequencyWeighting.HasValue
                ? frequencyWeighting.Value
                : PmmExtensions.ParseEnumSetting<FrequencyWeighting>("FrequencyWeighting", _settings);
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            CurrentFittingMode = UseWyswygSettings && fittingMode.HasValue
                ? fittingMode.Value
                : PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", _settings);
        }

        private void ParseCompressionRatio(CompressionRatioResolution? compressionRatio)
        {
            // The stored compression ratio and curve style use setting keys with different names
            // from the enum types.
            _compressionRatio = UseWyswygSettings && compressionRatio.HasValue
                ? compressionRatio.Value
                : PmmExtensions.ParseEnumSetting<CompressionRatioResolution>("FreeCompressionRatioSetting", _settings);
        }

        private void ParseCurveStyle(CurveStyle? curveStyle)
        {
            _graphCurveStyle = UseWyswygSettings && curveStyle.HasValue
                ? curveStyle.Value
                : PmmExtensions.ParseEnumSetting<CurveStyle>("FreeStyleCurveSetting", _settings);
        }

        /// <summary>
        /// Turns each non-null live Range into RangeData and leaves missing ones null. Each result
        /// is then passed with its stored XML range and UseWyswygSettings to GetPreferredValue,
        /// which picks the value to keep.
        /// </summary>
        private void ParseGraphRange(Range gainRangeData, Range splRangeData, Range hlRangeData)
        {
            RangeData gainRange = null;
            RangeData splRange = null;
            RangeData hlRange = null;

            if (gainRangeData != null)
            {
                gainRange = GetRange(gainRangeData);
            }

            if (splRangeData != null)
            {
                splRange = GetRange(splRangeData);
            }

            if (hlRangeData != null)
            {
                hlRange = GetRange(hlRangeData);
            }

            _gainRange = gainRange.GetPreferredValue(_settings.GetComplexXmlSetting<RangeData>(FreeStyle_GRAPH_GAIN_RANGE_SETTING_KEY),UseWyswygSettings);
            _splRange = splRange.GetPreferredValue(_settings.GetComplexXmlSetting<RangeData>(FreeStyle_GRAPH_SPL_RANGE_SETTING_KEY),UseWyswygSettings);
            _hlRange = hlRange.GetPreferredValue(_settings.GetComplexXmlSetting<RangeData>(FreeStyle_GRAPH_HL_RANGE_SETTING_KEY),UseWyswygSettings);
        }

        /// <summary>
        /// Several left-ear controllers may publish events, so only events whose ControllerId
        /// matches the injected controller trigger a rebuild.
        /// </summary>
        private void FreeStyleLeftEarDataChanged(CurrentFreeStyleChangedEvent<FreeStyleLId> obj)
        {
            if (_currentFreeStyleLeftController.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        private void FreeStyleRightEarDataChanged(CurrentFreeStyleChangedEvent<FreeStyleRId> obj)
        {
            if (_currentFreeStyleRightController.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Refreshes the base class's global overlay data before rebuilding, because the speech
        /// banana, letters, pictures and severity overlays read it during UpdateData.
        /// </summary>
        private void GlobalConfigurationUpdated(IxbeVel.Common.GlobalConfigurationModel.Interface.Event.OverlayDataConfigurationChangedEvent obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            base.InitializeGlobalConfiguration();
            UpdateData();
        }

        private void CompressionRatioUpdated(CompressionRatioEvent<FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // The event value goes through the same parse rule, so a null ratio in the event falls
            // back to the stored setting.
            ParseCompressionRatio(obj.CompressionRatio);
            UpdateData();
        }

        private void GraphScaleUpdated(ScaleConfigurationUpdatedEvent<FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseScale(obj.Scale);
            UpdateData();
        }

        /// <summary>
        /// The event carries all three ranges at once, so all three range fields are parsed again
        /// together.
        /// </summary>
        private void GraphRangeUpdated(RangeConfigurationUpdatedEvent<FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseGraphRange(obj.RangeConfiguration.Gain,obj.RangeConfiguration.SPL,obj.RangeConfiguration.HL);
            UpdateData();
        }

        private void CurveStyleUpdated(CurveStyleChangedEvent<FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseCurveStyle(obj.CurveStyle);
            UpdateData();
        }

        private void FittingModeChanged(FittingModeUpdatedEvent<FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseFittingMode(obj.FittingMode);
            UpdateData();
        }

        private void OverlayConfigurationUpdated(OverlayConfigurationUpdatedEvent<FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // The event's selection replaces the overlay list directly, without going through the
            // stored-settings fallback.
            _visibleOverlays = obj.OverlayConfiguration.OverlaysSelected;
            UpdateData();
        }

        private void CurveVisibilityChanged(CurveVisibilityChangedEvent<FreeStyleConfigurationId> ev)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // Visibility is read again from FreeStyleConfiguration and the stored settings for the
            // current ear, and then the graph is rebuilt.
            ParseCurveVisibilitySettings();
            UpdateData();
        }

        private void CurveColorsUpdated(CurveColorChangedEvent<FreeStyleConfigurationId> ev)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseCurveColorSettings();
            UpdateData();
        }

        /// <summary>
        /// Rebuilds the whole graph from the parsed fields. The order matters: the axes must be set
        /// before the size and the y-dependent overlays, and the visibility check must run last
        /// because it counts the finished Series.
        /// </summary>
        protected override void UpdateData()
        {
            // Clearing the message first stops an earlier failure from being shown again after a
            // successful rebuild.
            _errorMessage = string.Empty;
            Series.Clear();
            // Added before anything else, so in non-Response modes the baseline always sits at
            // index 0 of Series.
            AddCartesionLine();
            SetGraphCaption();

            FreeStyleTest currentTest = GetCurrentFreeStyleTest();

            // AddReferenceAudiogram, AddUnusableAreaOverlay, AddSeverityOverlay and
            // AddErrorMessage read YAxisMin, YAxisMax or IsYAxisInversed, so the axes must be
            // final before they run.
            UpdateGraphAxes(currentTest);

            // The aspect ratio depends on how many y ticks fall inside the new range, so the size
            // is recomputed after the axes change.
            OverrideGraphSize();

            AddOverlays(currentTest);

            AddMeasurement(currentTest);

            // Shown only if some overlay or curve conversion failed during this rebuild.
            if (!string.IsNullOrEmpty(_errorMessage))
            {
                AddErrorMessage(_errorMessage);
            }
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// In every mode other than Response, draws a black horizontal line at level 0 from 100 to
        /// 11500 Hz across the x axis. EnsureElementConditionalVisibility counts on this extra
        /// layer.
        /// </summary>
        private void AddCartesionLine()
        {
            if (ResponseType == ViewModes.Response) return;

            var cartesionPoints = new List<PmmSymbol>();
            cartesionPoints.Add(new PmmSymbol(100, 0));
            cartesionPoints.Add(new PmmSymbol(11500, 0));
            var curveLine = new NorsaVel.GraphLibrary.Shape.LineShape();
            curveLine.SetFormatting(Brushes.Black, 1, 1);
            curveLine.SetLine(cartesionPoints);
            this.Series.Add(curveLine);
        }

        /// <summary>
        /// With no current test, the audiogram overlays get a null id. The fixed overlays such as
        /// the speech banana are still considered.
        /// </summary>
        private void AddOverlays(FreeStyleTest freeStyleTest)
        {
            AddPmmOverlays(freeStyleTest);
            AddAudiogramOverlays(freeStyleTest?.ReferencedAudiogramDataId);
        }

        /// <summary>
        /// Measurement-based overlays exist only in Response mode and need a current test. They are
        /// added for each measurement in the current fitting mode whose curve is visible.
        /// </summary>
        private void AddPmmOverlays(FreeStyleTest freeStyleTest)
        {
            if (ResponseType != ViewModes.Response)
            {
                return;
            }

            if (freeStyleTest == null)
            {
                return;
            }

            foreach (var measurement in freeStyleTest.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode))
            {
                // Curve ids are cast to Curves to look up visibility and colour, so both maps must
                // hold an entry for every id that occurs.
                bool visibile = _curveVisibility[(Curves)measurement.CurveId];
                if (visibile)
                {
                    FreeStyleMeasurement convertedMeasurement = measurement;
                    // With Enhanced weighting, a copy is built whose probe and reference dynamic
                    // curves get the A-weighting correction. All other fields are kept. The
                    // uncorrected measurement is still passed on for the compression-ratio
                    // overlay.
                    if (_frequencyWeighting == FrequencyWeighting.Enhanced)
                    {
                        convertedMeasurement = new FreeStyleMeasurement(measurement.CurveId,
                            measurement.TimeOfMeasurement,
                            measurement.Conditions,
                            measurement.Comment,
                            measurement.Curve,
                            measurement.MeasuredSignalLevel,
                            ApplyAWeightingCorrection(measurement.ProbeMicDynamicCurve),
                            ApplyAWeightingCorrection(measurement.RefMicDynamicCurve),
                            measurement.StimulusFile,
                            measurement.SiiValue);
                    }

                    AddOverlayCurve(convertedMeasurement, measurement, _curveColors[(Curves)measurement.CurveId]);
                }
            }
        }

        /// <summary>
        /// Each overlay checks its own selection and handles its own conversion failure, so one
        /// failure does not stop the others.
        /// </summary>
        private void AddOverlayCurve(FreeStyleMeasurement convertedMeasurement, FreeStyleMeasurement measurement, System.Windows.Media.Color color)
        {
            AddPercentileSeries(convertedMeasurement, color);
            AddPeakCurveSeries(convertedMeasurement, color);
            AddReferenceCurveSeries(convertedMeasurement, color);
            AddCompressionRatioSeries(convertedMeasurement, measurement, color);
        }

        /// <summary>
        /// A conversion failure is stored as the error text, not rethrown. The graph then shows the
        /// note and keeps every layer that succeeded.
        /// </summary>
        private void AddPercentileSeries(FreeStyleMeasurement freeStyleMeasurement, System.Windows.Media.Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.Percentile))
            {
                return;
            }

            try
            {
                var overlay = new PercentileOverlay();
                IGraphLayer graphLayer = overlay.GetOverlay(_splConversionProvider, freeStyleMeasurement, _graphCurveStyle, _graphScale, EarState, CurrentFittingMode, colorForCurve);
                if (graphLayer != null)
                {
                    Series.Add(graphLayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// Same pattern as the percentile overlay, for the peak curve of each measurement.
        /// </summary>
        private void AddPeakCurveSeries(FreeStyleMeasurement freeStyleMeasurement, System.Windows.Media.Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.PeakCurve))
            {
                return;
            }

            try
            {
                var overlay = new PeakCurveOverlay();
                IGraphLayer graphLayer = overlay.GetOverlay(_splConversionProvider, freeStyleMeasurement, _graphCurveStyle, _graphScale, EarState, CurrentFittingMode, colorForCurve);
                if (graphLayer != null)
                {
                    Series.Add(graphLayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// Same pattern as the percentile overlay, for the reference curve of each measurement.
        /// </summary>
        private void AddReferenceCurveSeries(FreeStyleMeasurement freeStyleMeasurement, System.Windows.Media.Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.ReferenceCurve))
            {
                return;
            }

            try
            {
                var overlay = new ReferenceCurveOverlay();
                IGraphLayer graphLayer = overlay.GetOverlay(_splConversionProvider, freeStyleMeasurement, _graphCurveStyle, _graphScale, EarState, CurrentFittingMode, colorForCurve);
                if (graphLayer != null)
                {
                    Series.Add(graphLayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// Receives both the original and the A-weighted measurement, and each is passed into the
        /// overlay in its own argument position.
        /// </summary>
        private void AddCompressionRatioSeries(FreeStyleMeasurement convertedMeasurement, FreeStyleMeasurement measurement, System.Windows.Media.Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.CompressionRatio))
            {
                return;
            }

            try
            {
                var overlay = new CompressionRatioOverlay();
                IGraphLayer graphLayer = overlay.GetOverlay(_splConversionProvider, measurement, _compressionRatio, _graphScale, colorForCurve, EarState, CurrentFittingMode, convertedMeasurement);
                if (graphLayer != null)
                {
                    Series.Add(graphLayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// Works only in Response mode. The referenced audiogram is fetched only when one of the
        /// four overlays that use it is selected and an id is present. Speech banana, pictures,
        /// letters and severity are added even when the audiogram is null.
        /// </summary>
        private void AddAudiogramOverlays(DateTime? referenceAudiogramDataId)
        {
            if (ResponseType == ViewModes.Response)
            {
                Tone toneAudiogram = null;
                if (_visibleOverlays.Contains(OverlayType.ReferencedAudiogram) ||
                    _visibleOverlays.Contains(OverlayType.UnusableArea) ||
                    _visibleOverlays.Contains(OverlayType.Tinnitus) ||
                    _visibleOverlays.Contains(OverlayType.CustomisedOverlay))
                {
                    if (referenceAudiogramDataId.HasValue)
                    {
                        toneAudiogram = _referencedAudiogramSupplier.GetReferencedAudiogram(referenceAudiogramDataId.Value);
                    }
                }

                // The referenced-audiogram, unusable-area and tinnitus overlays are skipped when
                // no audiogram was loaded, even if they are selected.
                if (toneAudiogram != null)
                {
                    AddReferenceAudiogram(toneAudiogram);
                    AddUnusableAreaOverlay(toneAudiogram);
                    // The tinnitus overlay looks up its own test by the audiogram id rather than
                    // using the loaded tone.
                    AddTinnitusOverlay(referenceAudiogramDataId);
                }

                AddSpeechBananaOverlay(toneAudiogram);
                AddAxisPictureOverlay();
                AddSpeechLettersOverlay(toneAudiogram);
                AddSeverityOverlay();
            }
        }

        /// <summary>
        /// Nothing is drawn when the overlay is not selected or when no tinnitus test exists for
        /// the id.
        /// </summary>
        private void AddTinnitusOverlay(DateTime? currentRearReferenceId)
        {
            if (!_visibleOverlays.Contains(OverlayType.Tinnitus))
            {
                return;
            }

            TinnitusTest tinnitusTest = _tinnitusSupplier.GetTinnitus(currentRearReferenceId);
            if (tinnitusTest == null)
            {
                return;
            }

            try
            {
                var percentileOverlay = new TinnitusOverlay();
                IGraphLayer graphLayer = percentileOverlay.GetOverlay(_splConversionProvider, EarState, CurrentFittingMode, tinnitusTest, _graphScale,_frequencyWeighting);
                Series.Add(graphLayer);
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// The label y value sits 10 units inside the top edge of the plot. On an inverted HL axis
        /// of -3..123 that is 113; on a normal axis it is YAxisMin + 10.
        /// </summary>
        private void AddReferenceAudiogram(Tone toneAudiogram)
        {
            if (!_visibleOverlays.Contains(OverlayType.ReferencedAudiogram))
            {
                return;
            }

            try
            {
                double yAxisLabelValue = IsYAxisInversed ? YAxisMax - 10 : YAxisMin + 10;
                IEnumerable<IGraphLayer> graphlayers = new ReferenceAudiogramOverlay().GetOverlay(_splConversionProvider, _uclPredictionProvider,_pmmSymbolProvider ,toneAudiogram, EarState, CurrentFittingMode, Colors.Gray, _graphScale, yAxisLabelValue,_frequencyWeighting);
                if (graphlayers != null)
                {
                    AddGraphLayersIntoSeries(graphlayers);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// The unusable area receives the current y bounds, so it depends on UpdateGraphAxes having
        /// run first.
        /// </summary>
        private void AddUnusableAreaOverlay(Tone toneAudiogram)
        {
            if (!_visibleOverlays.Contains(OverlayType.UnusableArea))
            {
                return;
            }

            try
            {
                IEnumerable<IGraphLayer> graphlayer = new UnusableAreaOverlay().GetOverlay(_splConversionProvider, _uclPredictionProvider, toneAudiogram, YAxisMin, YAxisMax, _graphScale, EarState, CurrentFittingMode, Colors.Gray,_frequencyWeighting);
                if (graphlayer != null)
                {
                    AddGraphLayersIntoSeries(graphlayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// Takes its points from the global overlay data and draws nothing if none are configured.
        /// Selecting CustomisedOverlay turns on the UCL/HL20 adjustment flag for this overlay.
        /// </summary>
        private void AddSpeechBananaOverlay(Tone tone)
        {
            if (!_visibleOverlays.Contains(OverlayType.SpeechBanana))
            {
                return;
            }

            IHlPoints points = GlobalConfiguration.OverlayDataConfiguration.SpeechBanana;
            if (points == null)
            {
                return;
            }

            try
            {
                var showUclHl20Adj =_visibleOverlays.Contains(OverlayType.CustomisedOverlay);
                var speechBananaOverlay = new SpeechBananaOverlay();
                IGraphLayer graphLayer = speechBananaOverlay.GetOverlay(_splConversionProvider, EarState, CurrentFittingMode, points, showUclHl20Adj, tone, Colors.Gray, _graphScale,_uclPredictionProvider ,_frequencyWeighting);
                if (graphLayer != null)
                {
                    Series.Add(graphLayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// Same rules as the speech banana, and it also uses the letter size parsed from the
        /// settings.
        /// </summary>
        private void AddSpeechLettersOverlay(Tone tone)
        {
            if (!_visibleOverlays.Contains(OverlayType.SpeechLetters))
            {
                return;
            }

            ISymbolPoints points = GlobalConfiguration.OverlayDataConfiguration.SpeechLetters;
            if (points == null)
            {
                return;
            }

            try
            {
                var showUclHl20Adj = _visibleOverlays.Contains(OverlayType.CustomisedOverlay);
                var letterOverlay = new SpeechLettersOverlay();
                IGraphLayer graphLayer = letterOverlay.GetOverlay(_splConversionProvider, EarState, CurrentFittingMode, points, _graphScale, _speechLetterSize,showUclHl20Adj, tone,_uclPredictionProvider ,_frequencyWeighting);
                if (graphLayer != null)
                {
                    Series.Add(graphLayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// The picture provider is resolved through the lazy resolver on every rebuild, and only
        /// when pictures are selected and configured.
        /// </summary>
        private void AddAxisPictureOverlay()
        {
            if (!_visibleOverlays.Contains(OverlayType.Picture))
            {
                return;
            }

            ISymbolPoints picturePoints = GlobalConfiguration.OverlayDataConfiguration.Pictures;
            if (picturePoints == null)
            {
                return;
            }

            try
            {
                IGifPictureProvider gifPictureProvider = _lazyResolver.Resolve<IGifPictureProvider>();
                var picturesOverlay = new PicturesOverlay();
                IGraphLayer graphLayer = picturesOverlay.GetOverlay(gifPictureProvider, _splConversionProvider, EarState, CurrentFittingMode, picturePoints, _graphScale, _pictureSize,_frequencyWeighting);
                if (graphLayer != null)
                {
                    Series.Add(graphLayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        private void AddSeverityOverlay()
        {
            if (!_visibleOverlays.Contains(OverlayType.Severity))
            {
                return;
            }

            // GetPreferredValue chooses between the global severity data and the boundaries from
            // the stored settings, based on UseWyswygSettings.
            ISeverityPoints points = (GlobalConfiguration?.OverlayDataConfiguration?.Severity).GetPreferredValue(_severityOverlayBoundaries,UseWyswygSettings);
            try
            {
                var severityOverlay = new SeverityOverlay();
                List<IGraphLayer> graphlayer = severityOverlay.GetOverlay(_splConversionProvider, EarState, CurrentFittingMode, points, _graphScale, YAxisMin,_frequencyWeighting);
                if (graphlayer != null)
                {
                    AddGraphLayersIntoSeries(graphlayer);
                }
            }
            catch (HlSplConversionException exception)
            {
                _errorMessage = exception.Message;
            }
        }

        /// <summary>
        /// Adds layers in the order given and ignores a null sequence, for overlays that return
        /// several layers.
        /// </summary>
        private void AddGraphLayersIntoSeries(IEnumerable<IGraphLayer> graphLayers)
        {
            if (graphLayers == null)
            {
                return;
            }

            foreach (var layer in graphLayers)
            {
                Series.Add(layer);
            }
        }

        /// <summary>
        /// Draws the message as red text at the lowest plotted frequency, 20 units inside the top
        /// edge of the plot, measured from YAxisMax when the axis is inverted.
        /// </summary>
        private void AddErrorMessage(string message)
        {
            object xamlString = new XamlSymbolViewModel(message, new SolidColorBrush(Colors.Red), 285);
            double yPos = IsYAxisInversed ? YAxisMax - 20 : YAxisMin + 20;
            ISymbol symbol = new PmmSymbol(X_MIN, yPos, xamlString);
            var textShape = new TextShape();
            textShape.SetFormatting(Brushes.Black, 10, TextDirections.HorizontalL2R, true);
            textShape.SetSymbols(new List<ISymbol> { symbol });
            this.Series.Add(textShape);
        }

        /// <summary>
        /// Defaults in force until the first UpdateGraphAxes. The x range 110..11500 leaves room
        /// around the ticks from 125 to 8000 Hz.
        /// </summary>
        private void InitializeGraphAxis()
        {
            XAxisMin = 110;
            XAxisMax = 11500;
            YAxisMin = -3;
            YAxisMax = 143;

            YAxisMajorTicks = new System.Windows.Media.DoubleCollection()
            {
                -40,-30,-20,-10,0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100,110,120,130,140,150,160,170
            };

            XAxisMinorTicks = new System.Windows.Media.DoubleCollection()
            {
                X_MIN, 250, 500, 1000, 2000, 4000, 8000
            };
        }

        private void UpdateGraphAxes(FreeStyleTest currentTest)
        {
            // The inversion is reset on each call, so only an HL range leaves it set.
            IsYAxisInversed = false;

            RangeData currentRangeData;
            // The generator maps the scale and response type to the kind of y range to use. Any
            // kind other than Hl, Spl or Gain throws.
            RangeType rangeType = _graphRangeGenerator.GetRangeType(_graphScale, ResponseType);

            switch (rangeType)
            {
                case RangeType.Hl:
                    currentRangeData = _hlRange;
                    IsYAxisInversed = true;
                    break;
                case RangeType.Spl:
                    currentRangeData = _splRange;
                    break;
                case RangeType.Gain:
                    currentRangeData = _gainRange;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // A null range returns early and keeps the previous y bounds, but IsYAxisInversed has
            // already been updated above.
            if (currentRangeData == null)
            {
                return;
            }

            // An automatic range is computed from the current test, visible overlays and visible
            // curves. For example, bounds of 0..100 become a y axis of -3..103.
            if (currentRangeData.IsAutomatic)
            {
                Range autoRange = _graphRangeGenerator.GetAutomaticRange(_splConversionProvider, _rangeProvider, currentTest, _visibleOverlays, _curveVisibility, EarState, CurrentFittingMode,
                    _graphScale, ResponseType, rangeType, false);
                YAxisMin = autoRange.LowerBound - AXIS_MARGIN;
                YAxisMax = autoRange.UpperBound + AXIS_MARGIN;
            }
            else
            {
                YAxisMin = currentRangeData.LowerValue - AXIS_MARGIN;
                YAxisMax = currentRangeData.HigherValue + AXIS_MARGIN;
            }
        }

        /// <summary>
        /// Draws one curve for each measurement in the current fitting mode whose curve is marked
        /// visible. Nothing is drawn when there is no test.
        /// </summary>
        private void AddMeasurement(FreeStyleTest currentFreeStyleTest)
        {
            if (currentFreeStyleTest == null)
            {
                return;
            }

            foreach (var measurement in currentFreeStyleTest.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode))
            {
                bool visible = _curveVisibility[(Curves)measurement.CurveId];
                if (visible)
                {
                    AddMeasurementCurve(measurement);
                }
            }
        }

        /// <summary>
        /// In Response mode, points are converted from SPL to HL when the scale is HL, and
        /// A-weighting is then applied if Enhanced is set. Gain mode replaces them with gain
        /// points. Any other mode keeps the response points unchanged.
        /// </summary>
        private void AddMeasurementCurve(FreeStyleMeasurement freeStyleMeasurement)
        {
            IEnumerable<CurvePoint> curvePoints = ToResponseCurvePoints(freeStyleMeasurement.Curve);
            if (ResponseType == ViewModes.Response)
            {
                if (_graphScale == Scale.Hl)
                {
                    curvePoints = _splConversionProvider.Spl2Hl(curvePoints,EarState,CurrentFittingMode);
                    // A failed conversion drops this curve only and records the note that SPL data
                    // is not shown. Other curves still go through.
                    if (curvePoints == null)
                    {
                        _errorMessage = Lang.HlSplConversionErrorMessage(Scale.Spl);
                        return;
                    }
                }

                if (_frequencyWeighting == FrequencyWeighting.Enhanced)
                {
                    curvePoints = PmmUtility.ConvertToFrequencyWeightingScale(curvePoints);
                }
            }
            else if (ResponseType == ViewModes.Gain)
            {
                curvePoints = ToGainCurvePoints(freeStyleMeasurement.Curve);
            }

            CreateGraphLayerAddToSeries(curvePoints, _curveColors[(Curves)freeStyleMeasurement.CurveId]);
        }

        /// <summary>
        /// Keeps only points at or above 125 Hz. The line is drawn as a continuous line for
        /// CurveStyle.Line and as connected points for any other style.
        /// </summary>
        private void CreateGraphLayerAddToSeries(IEnumerable<CurvePoint> curvePoints, Color color)
        {
            var curveLayers = new List<ISymbol>();
            foreach (var curvePoint in curvePoints)
            {
                if (curvePoint.Frequency >= X_MIN)
                {
                    ISymbol symbol = new PmmSymbol(curvePoint.Frequency, curvePoint.Level);
                    curveLayers.Add(symbol);
                }
            }

            CurveTypes curveType = _graphCurveStyle == CurveStyle.Line ? CurveTypes.Line : CurveTypes.PointConnector;
            var curveLine = new LineShape(curveType);
            curveLine.SetFormatting(new SolidColorBrush(color), 1.0, 10.0);
            curveLine.SetLine(curveLayers);
            this.Series.Add(curveLine);
        }

        /// <summary>
        /// Adds the same frequency-dependent correction to the Low, High and Peak values of each
        /// point and returns a new list. A null curve gives null.
        /// </summary>
        private IEnumerable<DynamicCurvePoint> ApplyAWeightingCorrection(IEnumerable<DynamicCurvePoint> dynamicCurve)
        {
            if (dynamicCurve == null)
            {
                return null;
            }

            List<DynamicCurvePoint> convertedCurve = new List<DynamicCurvePoint>();
            foreach (var curvePoint in dynamicCurve)
            {
                double correction = PmmUtility.AWeightingCorrection(curvePoint.Frequency);
                convertedCurve.Add(new DynamicCurvePoint(curvePoint.Frequency, curvePoint.Low + correction, curvePoint.High + correction, curvePoint.Peak + correction));
            }

            return convertedCurve;
        }

        /// <summary>
        /// Selects the controller by EarState. Any other ear value, or a missing controller, gives
        /// null, and the overlays and curves then skip their test-based parts.
        /// </summary>
        private FreeStyleTest GetCurrentFreeStyleTest()
        {
            FreeStyleTest currentFreeStyleTest = null;
            if (EarState == Ear.Left && _currentFreeStyleLeftController != null)
            {
                currentFreeStyleTest = _currentFreeStyleLeftController.CurrentFreeStyleData;
            }
            else if (EarState == Ear.Right && _currentFreeStyleRightController != null)
            {
                currentFreeStyleTest = _currentFreeStyleRightController.CurrentFreeStyleData;
            }

            return currentFreeStyleTest;
        }

        protected override void ParseSettings()
        {
            // EarState is parsed first because ParseCurveVisibilitySettings chooses the per-ear
            // visibility from it.
            EarState = PmmExtensions.ParseEnumSetting<Ear>("EarState", _settings);

            ParseCurveStyle(FreeStyleConfiguration?.CurveStyle);
            ParseScale(FreeStyleConfiguration?.Scale);
            // Each live value is read with null propagation, so a missing FreeStyleConfiguration
            // makes every Parse method fall back to the stored settings.
            ParseGraphRange(FreeStyleConfiguration?.RangeConfiguration?.Gain,FreeStyleConfiguration?.RangeConfiguration?.SPL,FreeStyleConfiguration?.RangeConfiguration?.HL);
            ParseCompressionRatio(FreeStyleConfiguration?.CompressionRatio);
            ParseFittingMode(FreeStyleConfiguration?.FittingMode);
            ParseFrequencyWeighting(FreeStyleConfiguration?.FrequencyWeighting);

            ShowIfContent = PmmExtensions.GetBoolSettingValue("ShowIfContentKey", _settings);
            // ResponseType is assigned here, after the scale and range parsing, and is read later
            // by UpdateData, the caption helpers and the graph range generator.
            ResponseType = PmmExtensions.ParseEnumSetting<ViewModes>("ViewMode", _settings);

            XAxisCaption = _settings.GetTranslatableSetting(GRAPH_XAXIS_CAPTION_SETTING_KEY);
            YAxisCaption = _settings.GetTranslatableSetting(GRAPH_YAXIS_CAPTION_SETTING_KEY);

            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
            ParseOverlaySettings();
            // The overlays must be parsed before this check. The severity boundaries are loaded
            // only when the Severity overlay is in the selection.
            if (_visibleOverlays.Contains(OverlayType.Severity))
            {
                _severityOverlayBoundaries = new SeverityOverlayPoints(_settings.GetComplexXmlSetting<IxbeVel.Common.SeveritySettingsEditor.Interface.SeverityOverlayBoundary[]>(FreeStyle_SEVERITY_SETTING_KEY));
            }
        }

        /// <summary>
        /// Builds the fallback colours for six curves from hex colour settings. Live configuration
        /// colours are used instead when GetPreferredValue selects them.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            CurveColors alternateCurveColor = new CurveColors()
            {
                {Curves.Curve1,_settings.GetColorSetting("FreeStyleCurve1Color").GetColorFromHexValue(false)},
                {Curves.Curve2,_settings.GetColorSetting("FreeStyleCurve2Color").GetColorFromHexValue(false)},
                {Curves.Curve3,_settings.GetColorSetting("FreeStyleCurve3Color").GetColorFromHexValue(false)},
                {Curves.Curve4,_settings.GetColorSetting("FreeStyleCurve4Color").GetColorFromHexValue(false)},
                {Curves.Curve5,_settings.GetColorSetting("FreeStyleCurve5Color").GetColorFromHexValue(false)},
                {Curves.Curve6,_settings.GetColorSetting("FreeStyleCurve6Color").GetColorFromHexValue(false)}
            };
            _curveColors = (FreeStyleConfiguration?.CurveColors).GetPreferredValue<ICurveColors>(alternateCurveColor, UseWyswygSettings);
        }

        private void ParseCurveVisibilitySettings()
        {
            // Builds the fallback visibility for six curves from the stored boolean settings, with
            // each key mapped to its curve by SettingKeyToCurve.
            CurveVisibility alternateCurveVisibility = new CurveVisibility()
            {
                {SettingKeyToCurve("FreeStyleCurve1Visibility"), PmmExtensions.GetBoolSettingValue("FreeStyleCurve1Visibility", _settings)},
                {SettingKeyToCurve("FreeStyleCurve2Visibility"), PmmExtensions.GetBoolSettingValue("FreeStyleCurve2Visibility", _settings)},
                {SettingKeyToCurve("FreeStyleCurve3Visibility"), PmmExtensions.GetBoolSettingValue("FreeStyleCurve3Visibility", _settings)},
                {SettingKeyToCurve("FreeStyleCurve4Visibility"), PmmExtensions.GetBoolSettingValue("FreeStyleCurve4Visibility", _settings)},
                {SettingKeyToCurve("FreeStyleCurve5Visibility"), PmmExtensions.GetBoolSettingValue("FreeStyleCurve5Visibility", _settings)},
                {SettingKeyToCurve("FreeStyleCurve6Visibility"), PmmExtensions.GetBoolSettingValue("FreeStyleCurve6Visibility", _settings)}
            };

            // The live visibility is taken from the configuration for the ear this graph shows.
            _curveVisibility = (EarState == Ear.Left ? FreeStyleConfiguration?.CurveVisibilityLeft : FreeStyleConfiguration?.CurveVisibilityRight).GetPreferredValue<ICurveVisibility>(alternateCurveVisibility,UseWyswygSettings);
        }

        private RangeData GetRange(Range range)
        {
            // Copies the automatic flag and both bounds into RangeData. The caller checks for null
            // first.
            return new RangeData() { IsAutomatic = range.IsAutomatic, LowerValue = range.LowerBound, HigherValue = range.UpperBound };
        }

        private void ParseOverlaySettings()
        {
            // Live overlay selection and the list built from the stored booleans are both given to
            // GetPreferredValue. The picture and letter sizes always come from the stored
            // settings.
            _visibleOverlays = (FreeStyleConfiguration?.OverlayConfiguration?.OverlaysSelected).GetPreferredValue(ParseStaticOverlaySettings(), UseWyswygSettings);

            _pictureSize = PmmExtensions.GetDoubleSettingValue(FreeStyle_GRAPH_PICTURE_SIZE_SETTING_KEY, _settings);

            _speechLetterSize = PmmExtensions.GetDoubleSettingValue(FreeStyle_GRAPH_LETTER_SIZE_SETTING_KEY, _settings);
        }

        /// <summary>
        /// Builds the stored overlay selection by adding one overlay type for each of the twelve
        /// boolean settings that is true.
        /// </summary>
        private IEnumerable<OverlayType> ParseStaticOverlaySettings()
        {
            List<OverlayType> staticOverlays = new List<OverlayType>();
            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_PEAK_CURVE_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.PeakCurve);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_REFERENCE_CURVE_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.ReferenceCurve);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_PERCENTILE_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.Percentile);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_COMPRESSION_RATIO_OVERLAY_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.CompressionRatio);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_REFERENCED_AUDIOGRAM_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.ReferencedAudiogram);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_Tinnitus_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.Tinnitus);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_UNUSABLE_AREA_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.UnusableArea);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_SPEECH_BANNANA_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.SpeechBanana);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_SPEECH_LETTERS_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.SpeechLetters);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_CUSTOMIZED_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.CustomisedOverlay);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_PICTURE_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.Picture);
            }

            if (PmmExtensions.GetBoolSettingValue(FreeStyle_SHOW_SEVERITY_SETTING_KEY, _settings))
            {
                staticOverlays.Add(OverlayType.Severity);
            }

            return staticOverlays;
        }

        /// <summary>
        /// Sets the right graph caption.
        /// </summary>
        private void SetGraphCaption()
        {
            // Joins the weighting, scale and response parts. With the default texts, Enhanced
            // weighting on an SPL Response graph in Ear mode gives "(A) SPL Response", and a Gain
            // graph in Ear mode gives " Gain (2cc)".
            var builder = new StringBuilder();
            builder.Append(GetAWeightingScaleCaption());
            builder.Append(GetScaleCaption());
            builder.Append(GetResponseTypeCaption());
            ViewFittingModeCaption = builder.ToString();
        }

        /// <summary>
        /// Returns the weighting caption only for Response graphs on a non-HL scale with Enhanced
        /// weighting. Otherwise it returns a single space.
        /// </summary>
        private string GetAWeightingScaleCaption()
        {
            if (_frequencyWeighting == FrequencyWeighting.Enhanced && this.ResponseType == ViewModes.Response &&
                _graphScale != Scale.Hl)
            {
                return Lang.FrequencyWeight_Caption() + " ";
            }

            return " ";
        }

        /// <summary>
        /// Response has a scaling for Hl and Spl
        /// </summary>
        /// <returns>Graph caption</returns>
        private string GetScaleCaption()
        {
            // Only Response graphs name their scale. For any scale other than HL or SPL, the
            // method falls through to an empty string.
            if (ResponseType == ViewModes.Response)
            {
                switch (_graphScale)
                {
                    case Scale.Hl:
                        return Lang.HL_Caption() + " ";
                    case Scale.Spl:
                        return Lang.SPL_Caption() + " ";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Other items with the caption.
        /// </summary>
        /// <returns></returns>
        private string GetResponseTypeCaption()
        {
            // Response and Gain get their own label with the fitting-mode suffix. Any other view
            // mode gives no label.
            switch (ResponseType)
            {
                case ViewModes.Response:
                    return GetFittingModeCaption(Lang.Response_Caption());
                case ViewModes.Gain:
                    return GetFittingModeCaption(Lang.Gain_Caption());
            }

            return string.Empty;
        }

        /// <summary>
        /// Show captions for Gain and Response
        /// </summary>
        /// <param name="rs"></param>
        /// <returns></returns>
        private string GetFittingModeCaption(string rs)
        {
            // Aided mode shows the label alone. Ear mode adds the coupler caption, except for
            // A-weighted Response graphs. Any other mode gives an empty string.
            switch (CurrentFittingMode)
            {
                case FittingMode.Aided:
                    {
                        return string.Format("{0}", rs);
                    }

                case FittingMode.Ear:
                    {
                        if (ResponseType == ViewModes.Response && _frequencyWeighting == FrequencyWeighting.Enhanced)
                        {
                            return string.Format("{0}", rs);
                        }
                        else
                        {
                            return string.Format("{0} {1}", rs, Lang.Coupler_Caption());
                        }
                    }
            }

            return string.Empty;
        }

        protected override void EnsureElementConditionalVisibility()
        {
            // Check element visibility if this is printed for an external device
            // and "Show if content" is checked
            if (ShowIfContent && IsPrintMode)
            {
                // Non-Response graphs always hold the baseline layer, so a count of one or fewer
                // means nothing else was drawn.
                if (ResponseType != ViewModes.Response && Series.Count <= 1)
                {
                    this.HideElement = true;
                }
                //hide element when there is no reference and overlay and response curve to show
                else if (Series.Count == 0)
                {
                    this.HideElement = true;
                }
                else
                {
                    this.HideElement = false;
                }
            }
            else
            {
                this.HideElement = false;
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            double aspectRatio = GetAspectRatio();
            // A NaN or zero observed size falls back to the minimum size of 220, so the graph gets
            // a usable size before the view reports one.
            double height = !double.IsNaN(ObservedHeight) && !ObservedHeight.Equals(default(double)) ? ObservedHeight : MIN_HEIGHT;
            double width = !double.IsNaN(ObservedWidth) && !ObservedWidth.Equals(default(double)) ? ObservedWidth : MIN_WIDTH;

            var availableSize = new Size(width, height);

            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                var graphSize = GetSizeForFixedAspectRatio(aspectRatio, availableSize);
                // A zero size comes back when the margins do not fit, and the current graph size
                // is then left unchanged.
                if (graphSize.Width == 0 || graphSize.Height == 0)
                {
                    return;
                }

                GraphHeight = graphSize.Height;
                GraphWidth = graphSize.Width;
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private double GetAspectRatio()
        {
            // Horizontal extent is the number of x tick intervals (6). Vertical extent is the
            // number of major ticks strictly inside the y range, minus one. For -3..143 that is 15
            // ticks, giving 14. The ratio is 2.1055 × 6 / 14 ≈ 0.902.
            var xAxisTicksCount = this.XAxisMinorTicks.Count - 1;
            var yAxisTicksCount = 0d;
            var blackLineOffset = 1;

            foreach (var tick in this.YAxisMajorTicks)
            {
                if (YAxisMin < tick && YAxisMax > tick)
                {
                    yAxisTicksCount++;
                }
            }

            yAxisTicksCount = yAxisTicksCount - blackLineOffset;

            const double axisRelativeSize = 2.1055;
            return axisRelativeSize * (xAxisTicksCount / yAxisTicksCount);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            const double AXIS_MARGIN_SIZE = 50.0;
            const double AXIS_BOTTOM_MARGIN_SIZE = 40.0;
            Size result = new Size();
            // The fixed margins and axis space are removed first. For an available size of 400×300
            // this leaves 325 wide and 235 high.
            double width = availableSize.Width - _axisThickness.Left - _axisThickness.Right - AXIS_MARGIN_SIZE;
            double height = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom - AXIS_BOTTOM_MARGIN_SIZE;

            if (width < 0 || height < 0)
            {
                return result;
            }

            // Fits the largest rectangle with the given ratio into the remaining space. At 325/235
            // ≈ 1.38 ≥ 0.902, the height stays 235 and the width becomes about 212.
            if (width / height >= aspectRatio)
            {
                result.Width = height * aspectRatio;
                result.Height = height;
            }
            else
            {
                result.Height = width / aspectRatio;
                result.Width = width;
            }

            // The axis margins are added back, so the example above gives a graph of about 262 by
            // 275.
            result.Height = result.Height + AXIS_BOTTOM_MARGIN_SIZE;
            result.Width = result.Width + AXIS_MARGIN_SIZE;

            return result;
        }

        /// <summary>
        /// Looks up localized texts in this view model's resource set. A missing key throws instead
        /// of returning null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _resourceManager = new ResourceManager("IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleGraph.FreeStyleGraphViewModel", typeof(FreeStyleGraphViewModel).Assembly);

            public static string Name()
            {
                return GetText("Name");
            }

            public static string Left()
            {
                return GetText("Left");
            }

            public static string Right()
            {
                return GetText("Right");
            }

            public static string HL_Caption()
            {
                return GetText("HL_Caption");
            }

            public static string SPL_Caption()
            {
                return GetText("SPL_Caption");
            }

            public static string Response_Caption()
            {
                return GetText("Response_Caption");
            }

            public static string Gain_Caption()
            {
                return GetText("Gain_Caption");
            }

            public static string Coupler_Caption()
            {
                return GetText("Coupler_Caption");
            }

            public static string FrequencyWeight_Caption()
            {
                return GetText("FrequencyWeight_Caption");
            }

            /// <summary>
            /// Fills the placeholder of the conversion error text. AddMeasurementCurve passes
            /// Scale.Spl, so the note names SPL as the data that is hidden.
            /// </summary>
            public static string HlSplConversionErrorMessage(object p0)
            {
                return string.Format(GetText("HlSplConversionErrorMessage"), p0);
            }

            private static string GetText(string key)
            {
                string text = _resourceManager.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }

                return text;
            }
        }
    }
}
