/*
 * Builds the bindable content of a report element that plots one ear's real-ear test curves as
 * aided response, aided gain or insertion gain, with optional overlays such as target curves,
 * speech banana, referenced audiogram and severity bands. Initialize or SettingsUpdated parses the
 * element settings, taking live configuration values instead when UseWyswygSettings is set, and
 * UpdateData then rebuilds the Series collection from scratch. Messenger events from the test
 * controllers and the configuration update the shared fields and trigger the same rebuild.
 * UpdateData sets the axes before adding overlays, because several overlays and the error text are
 * positioned from the axis bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.WpfHelpers;
using IxbeVel.Audiometry.PictureSymbols.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface.Event;
using IxbeVel.Common.SeveritySettingsEditor.Interface;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;
using IxbeVel.Pmm.CommonPresentation.Overlays;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.ReorConfigurationModel.Interface;
using IxbeVel.Pmm.ReorModel.Interface;
using IxbeVel.Pmm.ReorPresentation.Interface;
using IxbeVel.Pmm.ReurConfigurationModel.Interface;
using IxbeVel.Pmm.ReurModel.Interface;
using IxbeVel.Pmm.ReurPresentation.Interface;
using IxbeVel.Pmm.RearConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

using MeasurementPoint = IxbeVel.Pmm.Interface.MeasurementPoint;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearGraph
{
    /// <summary>
    /// Registered as IRearGraphViewModel. The constructor subscribes to the messenger, but no data
    /// is drawn until Initialize supplies report settings. Event handlers that test
    /// _visibleOverlays expect that call to have happened, because the list is first assigned
    /// inside ParseSettings.
    /// </summary>
    [RegisterResource("ViewModel\\RearGraph\\Resources.xaml")]
    [RegisterType(typeof(IRearGraphViewModel))]
    [GenerateLangText("Name", "REAR Graph")]
    [GenerateLangText("RealEarCaption", "REAR")]
    [GenerateLangText("CouplerCaption", "AR")]
    public class RearGraphViewModel : RemElementViewModelBase, IHandleDesignModeReportElement, IRearGraphViewModel
    {
        /// <summary>
        /// Set once to a new Guid in the constructor and never changed afterwards.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public string DisplayName
        {
            // Goes through Lang, which throws InvalidOperationException when the Name resource is
            // missing instead of returning null.
            get { return Lang.Name(); }
        }

        /// <summary>
        /// Keys under which the report element settings store ranges, scale, view mode, curve
        /// style, captions, colors and overlay switches. Every Parse method looks values up by
        /// these literal strings, so changing a string means existing stored settings are no longer
        /// found under it.
        /// </summary>
        public const string REAR_GRAPH_GAIN_RANGE_SETTING_KEY = "RearGraphGainRange";
        /// <summary>
        /// Frequency axis ends in Hz. InitializeGraphAxes pads them to 110 and 11500 for the
        /// visible range, and also uses both values as tick positions.
        /// </summary>
        private const double X_MIN = 125;
        private const double X_MAX = 10000;
        /// <summary>
        /// Fallback size used by OverrideGraphSize when the observed size is NaN or 0. The same
        /// values are exposed through MinHeight and MinWidth.
        /// </summary>
        private const double MIN_HEIGHT = 220;
        private const double MIN_WIDTH = 220;
        public const string REAR_GRAPH_HL_RANGE_SETTING_KEY = "RearGraphHlRange";
        public const string REAR_GRAPH_SPL_RANGE_SETTING_KEY = "RearGraphSplRange";
        public const string REAR_GRAPH_SCALE_SETTING_KEY = "RearGraphScale";
        public const string REAR_GRAPH_VIEWMODE_SETTING_KEY = "RearGraphViewMode";
        public const string REAR_GRAPH_CURVE_STYLE_SETTING_KEY = "RearGraphCurveStyle";
        public const string GRAPH_XAXIS_CAPTION_SETTING_KEY = "GraphXAxisCaption";
        public const string GRAPH_YAXIS_CAPTION_SETTING_KEY = "GraphYAxisCaption";
        public const string REAR_GRAPH_COMPRESSION_RATIO_SETTING_KEY = "RearGraphCompressionRatio";
        public const string REAR_GRAPH_SHOW_SYMBOL_ON_TARGET_CURVES_SETTING_KEY = "RearGraphShowSymbolOnTargetCurves";
        public const string REAR_GRAPH_VIEW_MODE_AIDED_RESPONSE_SETTING_KEY = "RearGraphViewModeAidedResponse";
        public const string REAR_GRAPH_VIEW_MODE_AIDED_GAIN_SETTING_KEY = "RearGraphViewModeAidedGain";
        public const string REAR_GRAPH_VIEW_MODE_INSERTION_GAIN_SETTING_KEY = "RearGraphViewModeInsertionGain";
        public const string REOR_COLOR_SETTING_KEY = "ReorColor";
        public const string REUR_COLOR_SETTING_KEY = "ReurColor";
        public const string REAR_SHOW_PICTURES_SETTING_KEY = "ShowPicturesSettingKey";
        public const string REAR_GRAPH_SEVERITY_SETTING_KEY = "SeveritySettingKey";
        public const string REAR_SHOW_SEVERITY_SETTING_KEY = "ShowSeveritySettingKey";
        public const string REAR_SHOW_UNUSABLE_AREA_OVERLAY_KEY = "ShowUnusableAreaOverlayKey";
        public const string REAR_SHOW_SPEECH_BANANA_OVERLAY_KEY = "ShowSpeechBananaOverlayKey";
        public const string REAR_SHOW_SPEECH_LETTERS_OVERLAY_KEY = "ShowSpeechLettersSettingKey";
        public const string REAR_SHOW_CUSTOMIZED_OVERLAY_KEY = "ShowCustomizedOverlayKey";
        public const string REAR_SHOW_TINNITUS_OVERLAY_KEY = "ShowTinnitusOverlayKey";
        public const string REAR_SHOW_TARGET_CURVE_OVERLAY_KEY = "ShowTargetCurvesOverlayKey";
        public const string REAR_SHOW_REFERENCED_AUDIOGRAM_OVERLAY_KEY = "ShowReferencedAudiogramOverlayKey";
        public const string REAR_SHOW_PERCENTILE_KEY = "ShowPercentileSettingKey";
        public const string REAR_SHOW_PEAK_CURVE_SETTING_KEY = "ShowPeakCurveSettingKey";
        public const string REAR_SHOW_REFERENCE_CURVE_SETTING_KEY = "ShowReferenceCurveSettingKey";
        public const string REAR_SHOW_MEASURED_UR_UG_OVERLAY_KEY = "ShowMeasuredURUGOverlayKey";
        public const string REAR_SHOW_USED_UG_OVERLAY_KEY = "ShowUsedUGOverlayKey";
        public const string REAR_SHOW_MEASURED_OR_OG_OVERLAY_KEY = "ShowMeasuredOROGOverlayKey";
        public const string REAR_SHOW_COMPRESSION_RATIO_OVERLAY_KEY = "ShowCompressionRatioOverlaySettingKey";
        public const string REAR_GRAPH_PICTURE_SIZE_SETTING_KEY = "AxisPicturesSize";
        public const string REAR_GRAPH_LETTER_SIZE_SETTING_KEY = "SpeechLettersSize";
        /// <summary>
        /// Subtracted from the lower bound and added to the upper bound in UpdateGraphAxes, so a
        /// 0..90 range is shown as −3..93.
        /// </summary>
        private const int AXIS_MARGIN = 3;
        /// <summary>
        /// Used for the left and top parts of _axisThickness, which GetSizeForFixedAspectRatio
        /// removes from the available size.
        /// </summary>
        private const int Graph_BottomMargin = 20;

        /// <summary>
        /// The two rear controllers come from the constructor. The REOR and REUR controllers below
        /// start null and are resolved lazily through _lazyResolver. Only the controller for the
        /// displayed ear is resolved, and only when its overlay is drawn or, for REUR, when its
        /// change event arrives.
        /// </summary>
        private readonly ICurrentRearController<RearLId> _currentRearControllerLeft;
        private readonly ICurrentRearController<RearRId> _currentRearControllerRight;
        private ICurrentReorController<ReorLId> _currentReorControllerLeft;
        private ICurrentReorController<ReorRId> _currentReorControllerRight;
        private ICurrentReurController<ReurLId> _currentReurControllerLeft;
        private ICurrentReurController<ReurRId> _currentReurControllerRight;

        private readonly IPmmSymbolProvider _pmmSymbolProvider;
        private readonly ILazyResolve _lazyResolver;
        private readonly IGraphRangeGenerator _graphRangeGenerator;
        private readonly IHlSplConversionProvider _splConversionProvider;
        private readonly IReferencedAudiogramSupplier _referencedAudiogramSupplier;
        private readonly ITinnitusSupplier _tinnitusSupplier;
        private readonly IRangeProvider _rangeProvider;
        private readonly IUclPredictionProvider _uclPredictionProvider;
        /// <summary>
        /// Holds the last report settings passed to SettingsUpdated. Every Parse helper reads from
        /// it, so it must be assigned before ParseSettings runs.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private ICurveColors _curveColors;
        private ICurveVisibility _curveVisibility;
        /// <summary>
        /// Single colors for the measured REOR and REUR overlays. The REUR color is also used for
        /// the used UG overlay.
        /// </summary>
        private Color _reorCurveColor;
        private Color _reurCurveColor;
        private Scale _graphScale;
        /// <summary>
        /// One range per kind of axis. UpdateGraphAxes picks one of them by the range type derived
        /// from scale and view mode. A null range leaves the current axis bounds untouched.
        /// </summary>
        private RangeData _gainRange;
        private RangeData _hlRange;
        private RangeData _splRange;
        private CurveStyle _graphCurveStyle;
        private CompressionRatioResolution _compressionRatio;
        private IRearConfiguration _rearConfiguration;
        private IReorConfiguration _reorConfiguration;
        private IReurConfiguration _reurConfiguration;
        /// <summary>
        /// Set of overlay types switched on, chosen in ParseOverlaySettings. It stays null until
        /// the first ParseSettings call. Most Add methods and several event handlers test
        /// membership in it before doing any work.
        /// </summary>
        private IEnumerable<OverlayType> _visibleOverlays;
        private double _pictureSize;
        private double _speechLetterSize;
        /// <summary>
        /// Filled only when the Severity overlay is on at parse time, and used only when
        /// UseWyswygSettings is false.
        /// </summary>
        private ISeverityPoints _severityOverlayBoundaries;

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        /// <summary>
        /// Fixed default size of 250 by 250 for the element, independent of the observed size.
        /// </summary>
        public double OriginalHeight
        {
            get { return 250; }
        }

        public double OriginalWidth
        {
            get { return 250; }
        }

        public string YAxisCaption
        {
            // Filled from translatable settings in ParseSettings.
            get { return GetValue<string>("YAxisCaption"); }
            set { SetValue("YAxisCaption", value); }
        }

        public string XAxisCaption
        {
            get { return GetValue<string>("XAxisCaption"); }
            set { SetValue("XAxisCaption", value); }
        }

        /// <summary>
        /// Cleared and refilled in a fixed order on every UpdateData, so nothing added from outside
        /// survives a redraw.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>("Series"); }
            private set { SetValue("Series", value); }
        }

        /// <summary>
        /// The X bounds and ticks are set only by InitializeGraphAxes. The Y bounds are recomputed
        /// by UpdateGraphAxes on each redraw.
        /// </summary>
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

        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMinorTicks"); }
            private set { SetValue("XAxisMinorTicks", value); }
        }

        public DoubleCollection XAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMajorTicks"); }
            private set { SetValue("XAxisMajorTicks", value); }
        }

        /// <summary>
        /// True only for the HL range type, set in UpdateGraphAxes. The audiogram label and the
        /// error text use it to choose which Y bound to offset from.
        /// </summary>
        public bool IsYAxisInversed
        {
            get { return GetValue<bool>("IsYAxisInversed"); }
            private set { SetValue("IsYAxisInversed", value); }
        }

        public DoubleCollection YAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>("YAxisMajorTicks"); }
            private set { SetValue("YAxisMajorTicks", value); }
        }

        /// <summary>
        /// WPF Thickness takes left, top, right and bottom, so this is 20, 20, 5 and 5.
        /// </summary>
        private Thickness _axisThickness = new Thickness(Graph_BottomMargin, Graph_BottomMargin, 5, 5);
        /// <summary>
        /// Holds the message of an HlSplConversionException caught during one UpdateData. Each
        /// catch overwrites it, so only the last failure is kept. AddErrorMessage draws it at the
        /// end of the redraw.
        /// </summary>
        private string _errorMessage = string.Empty;

        /// <summary>
        /// Result of OverrideGraphSize: the graph size that keeps the fixed aspect ratio within the
        /// observed space, including room for the axis labels.
        /// </summary>
        public double GraphWidth
        {
            get
            {
                return GetValue<double>("GraphWidth");
            }
            set
            {
                SetValue("GraphWidth", value);
            }
        }

        public double GraphHeight
        {
            get
            {
                return GetValue<double>("GraphHeight");
            }
            private set
            {
                SetValue("GraphHeight", value);
            }
        }

        /// <summary>
        /// Set by the view with the space actually available. Each set recomputes GraphWidth and
        /// GraphHeight at once.
        /// </summary>
        public double ObservedHeight
        {
            get
            {
                return GetValue<double>("ObservedHeight");
            }
            set
            {
                SetValue("ObservedHeight", value);
                OverrideGraphSize();
            }
        }

        public double ObservedWidth
        {
            get
            {
                return GetValue<double>("ObservedWidth");
            }
            set
            {
                SetValue("ObservedWidth", value);
                OverrideGraphSize();
            }
        }

        /// <summary>
        /// Composed by SetGraphCaption from the scale and the fitting mode.
        /// </summary>
        public string ViewFittingModeCaption
        {
            get { return GetValue<string>("ViewFittingModeCaption"); }
            private set { SetValue("ViewFittingModeCaption", value); }
        }

        /// <summary>
        /// Stores the services and subscribes to every event that can change the plot. It then
        /// prepares an empty Series, default axes and a caption. Nothing is drawn until Initialize
        /// or SettingsUpdated runs ParseSettings and UpdateData.
        /// </summary>
        public RearGraphViewModel(IGUIMessenger messenger,
            ICurrentRearController<RearLId> currentRearControllerLeft,
            ICurrentRearController<RearRId> currentRearControllerRight,
            IHlSplConversionProvider splConversion,
            IReferencedAudiogramSupplier referencedAudiogramSupplier,
            IRangeProvider rangeProvider,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IPmmSymbolProvider pmmSymbolProvider,
            ITinnitusSupplier tinnitusSupplier,
            IUclPredictionProvider uclPredictionProvider,
            ILazyResolve lazyResolver,
            IGraphRangeGenerator graphRangeGenerator,
            ILogger logger)
            : base(configurationRepository, logger)
        {
            // Created once per instance and never reassigned.
            InstanceId = Guid.NewGuid();

            _currentRearControllerRight = currentRearControllerRight;
            _currentRearControllerLeft = currentRearControllerLeft;
            _splConversionProvider = splConversion;
            _pmmSymbolProvider = pmmSymbolProvider;
            _tinnitusSupplier = tinnitusSupplier;
            _lazyResolver = lazyResolver;
            _graphRangeGenerator = graphRangeGenerator;
            _referencedAudiogramSupplier = referencedAudiogramSupplier;
            _rangeProvider = rangeProvider;
            _uclPredictionProvider = uclPredictionProvider;

            // Most handlers filter by ear, controller id, visible overlay or WYSIWYG mode before
            // they call UpdateData. Each event always leads to a full redraw, never a partial one.
            messenger.Register<CurrentReurChangedEvent<ReurLId>>(this, CurrentLeftReurChanged);
            messenger.Register<CurrentReurChangedEvent<ReurRId>>(this, CurrentRightReurChanged);
            messenger.Register<CurrentRearChangedEvent<RearLId>>(this, CurrentLeftRearChanged);
            messenger.Register<CurrentRearChangedEvent<RearRId>>(this, CurrentRightRearChanged);
            messenger.Register<CurrentReorChangedEvent<ReorLId>>(this, HandleCurrentReorChangedLeft);
            messenger.Register<CurrentReorChangedEvent<ReorRId>>(this, HandleCurrentReorChangedRight);
            messenger.Register<OverlayDataConfigurationChangedEvent>(this, GlobalConfigurationUpdated);
            messenger.Register<CompressionRatioEvent<RearConfigurationId>>(this, HandleCompressionRatioUpdatedEvent);
            messenger.Register<ScaleConfigurationUpdatedEvent<RearConfigurationId>>(this, ScaleUpdated);
            messenger.Register<RangeConfigurationUpdatedEvent<RearConfigurationId>>(this, RangeUpdated);
            messenger.Register<CurveVisibilityChangedEvent<RearConfigurationId>>(this, CurveVisibilityChanged);
            messenger.Register<CurveColorChangedEvent<RearConfigurationId>>(this, CurveColorsUpdated);
            messenger.Register<CurveStyleChangedEvent<RearConfigurationId>>(this, CurveStyleUpdated);
            messenger.Register<FittingModeUpdatedEvent<RearConfigurationId>>(this, FittingModeChanged);
            messenger.Register<CurveColorChangedEvent<ReorConfigurationId>>(this, ReorCurveColorUpdated);
            messenger.Register<CurveColorChangedEvent<ReurConfigurationId>>(this, ReurCurveColorUpdated);
            messenger.Register<OverlayConfigurationUpdatedEvent<RearConfigurationId>>(this, OverlayConfigurationUpdated);
            messenger.Register<HlSplConversionChangedEvent>(this, HlSplConversionChanged);
            messenger.Register<UclPredictionChangedEvent>(this, UclPredictionChanged);
            messenger.Register<ReferencedAudiogramChangedEvent>(this, ReferencedAudiogramChanged);

            // Series and the tick collections must exist before the first ObservedWidth or
            // ObservedHeight set, because OverrideGraphSize reads the tick collections through
            // GetAspectRatio.
            Series = new ObservableCollection<IGraphLayer>();
            InitializeGraphAxes();
            SetGraphCaption();
        }

        private void ReferencedAudiogramChanged(ReferencedAudiogramChangedEvent ev)
        {
            // Redraws for either ear. The audiogram itself is fetched again inside
            // AddAudiogramOverlays.
            UpdateData();
        }

        private void UclPredictionChanged(UclPredictionChangedEvent ev)
        {
            // Only events for the ear this element shows cause a redraw.
            if (ev.AffectedEar == EarState)
            {
                UpdateData();
            }
        }

        private void HlSplConversionChanged(HlSplConversionChangedEvent ev)
        {
            if (ev.AffectedEar == EarState)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Joins the scale and response captions with no separator. Response mode with HL and
        /// RedEarDefault gives "HL REAR", and SPL with Coupler2CC gives "SPLAR (2cc)".
        /// </summary>
        private void SetGraphCaption()
        {
            var finalString = new StringBuilder();
            finalString.Append(GetScaleCaption());
            finalString.Append(GetResponseTypeCaption());
            ViewFittingModeCaption = finalString.ToString();
        }

        private string GetScaleCaption()
        {
            // The scale prefix appears only in response mode. Gain modes show no scale, and an
            // unhandled scale gives an empty prefix.
            if (ResponseType == ViewModes.ResponseType)
            {
                switch (_graphScale)
                {
                    case Scale.HL:
                        return "HL";
                    case Scale.SPL:
                        return "SPL";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps the view mode to AR, AG or IG and lets GetFittingModeCaption decorate it. An
        /// unhandled view mode yields an empty caption.
        /// </summary>
        private string GetResponseTypeCaption()
        {
            switch (ResponseType)
            {
                case ViewModes.ResponseType:
                    return GetFittingModeCaption("AR");
                case ViewModes.GainType:
                    return GetFittingModeCaption("AG");
                case ViewModes.InserionGain:
                    return GetFittingModeCaption("IG");
            }
            return string.Empty;
        }

        /// <summary>
        /// Real-ear mode prefixes " RE" with a leading space, e.g. " REAG". Coupler2CC appends "
        /// (2cc)". Any other fitting mode returns an empty string, which removes the response part
        /// of the caption.
        /// </summary>
        private string GetFittingModeCaption(string rs)
        {
            switch (CurrentFittingMode)
            {
                case FittingMode.RedEarDefault:
                    return String.Format(" RE{0}", rs);
                case FittingMode.Coupler2CC:
                    return String.Format("{0} (2cc)", rs);
            }

            return string.Empty;
        }

        /// <summary>
        /// Fetched from ConfigurationRepository on first access and cached in the field. Later
        /// parses reuse the same instance. A null result is not cached, so the next access fetches
        /// again.
        /// </summary>
        private IRearConfiguration RearConfiguration
        {
            get
            {
                if (_rearConfiguration == null)
                {
                    // The cast expects the repository to return the REAR configuration type under
                    // this id.
                    _rearConfiguration = (IRearConfiguration)ConfigurationRepository.GetConfiguration(RearConfigurationId.UniqueId);
                }

                return _rearConfiguration;
            }
        }

        private IReorConfiguration ReorConfiguration
        {
            get
            {
                if (_reorConfiguration == null)
                {
                    _reorConfiguration = (IReorConfiguration)ConfigurationRepository.GetConfiguration(ReorConfigurationId.UniqueId);
                }

                return _reorConfiguration;

            }
        }

        private IReurConfiguration ReurConfiguration
        {
            get
            {
                if (_reurConfiguration == null)
                {
                    _reurConfiguration = (IReurConfiguration)ConfigurationRepository.GetConfiguration(ReurConfigurationId.UniqueId);
                }

                return _reurConfiguration;
            }
        }

        /// <summary>
        /// Handlers guarded by UseWyswygSettings ignore live configuration events when it is false,
        /// because the stored report settings govern then. This one takes only the CurveReug entry
        /// of the REUR color set.
        /// </summary>
        private void ReurCurveColorUpdated(CurveColorChangedEvent<ReurConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            _reurCurveColor = obj.CurveColors[Curves.CurveReug];
            UpdateData();
        }

        /// <summary>
        /// Re-reads the whole overlay selection from RearConfiguration through ParseOverlaySettings
        /// instead of reading the event data.
        /// </summary>
        private void OverlayConfigurationUpdated(OverlayConfigurationUpdatedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseOverlaySettings();
            UpdateData();
        }

        /// <summary>
        /// The ratio from the event still goes through ParseCompressionRatio, so a null value falls
        /// back to the stored setting.
        /// </summary>
        private void HandleCompressionRatioUpdatedEvent(CompressionRatioEvent<RearConfigurationId> ev)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseCompressionRatio(ev.CompressionRatio);
            UpdateData();
        }

        private void ReorCurveColorUpdated(CurveColorChangedEvent<ReorConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // Takes only the CurveReog entry of the REOR color set.
            _reorCurveColor = obj.CurveColors[Curves.CurveReog];
            UpdateData();
        }

        private void FittingModeChanged(FittingModeUpdatedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // A new fitting mode also changes which measurements pass the filter in
            // AddRearMeasurements and AddPmmOverlays.
            ParseFittingMode(obj.FittingMode);
            UpdateData();
        }

        private void CurveStyleUpdated(CurveStyleChangedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseCurveStyle(obj.CurveStyle);
            UpdateData();
        }

        private void CurveColorsUpdated(CurveColorChangedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            _curveColors = obj.CurveColors;
            UpdateData();
        }

        private void CurveVisibilityChanged(CurveVisibilityChangedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // Keeps only the visibility set for this element's ear.
            _curveVisibility = EarState == Ear.Left
                ? obj.CurveVisibilityLeft
                : obj.CurveVisibilityRight;
            UpdateData();
        }

        private void RangeUpdated(RangeConfigurationUpdatedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // Each sub-range goes through GetRange, so a missing one becomes null, and
            // UpdateGraphAxes then keeps the current axis bounds for that range type.
            _gainRange = GetRange(obj.RangeConfiguration.Gain);
            _splRange = GetRange(obj.RangeConfiguration.SPL);
            _hlRange = GetRange(obj.RangeConfiguration.HL);

            UpdateData();
        }

        private void ScaleUpdated(ScaleConfigurationUpdatedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseScale(obj.Scale);
            UpdateData();
        }

        /// <summary>
        /// Speech banana, pictures, letters and severity data are read from GlobalConfiguration
        /// during the redraw, so a redraw is enough.
        /// </summary>
        private void GlobalConfigurationUpdated(OverlayDataConfigurationChangedEvent ev)
        {
            UpdateData();
        }

        #region Current Rear/Reur/Reor ControllerChangedEventHandlers
        /// <summary>
        /// Redraws only when the REOR overlay is on and this element shows the right ear. The
        /// controller must already be resolved, and its id must match the event. Until the first
        /// REOR overlay draw the controller is still null, so these events are ignored.
        /// </summary>
        private void HandleCurrentReorChangedRight(CurrentReorChangedEvent<ReorRId> ev)
        {
            if (_visibleOverlays.Contains(OverlayType.REOR))
            {
                if (EarState == Ear.Right && _currentReorControllerRight != null && _currentReorControllerRight.ControllerId == ev.ControllerId)
                {
                    UpdateData();
                }
            }
        }

        private void HandleCurrentReorChangedLeft(CurrentReorChangedEvent<ReorLId> ev)
        {
            if (_visibleOverlays.Contains(OverlayType.REOR))
            {
                if (EarState == Ear.Left && _currentReorControllerLeft != null && _currentReorControllerLeft.ControllerId == ev.ControllerId)
                {
                    UpdateData();
                }
            }
        }

        private void CurrentRightRearChanged(CurrentRearChangedEvent<RearRId> ev)
        {
            // The rear controllers are injected, so only the ear and the controller id are
            // compared here.
            if (EarState == Ear.Right && ev.ControllerId == _currentRearControllerRight.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentLeftRearChanged(CurrentRearChangedEvent<RearLId> ev)
        {
            if (EarState == Ear.Left && ev.ControllerId == _currentRearControllerLeft.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentLeftReurChanged(CurrentReurChangedEvent<ReurLId> ev)
        {
            // Unlike the REOR handlers, this one resolves the REUR controller before comparing.
            // The ear test comes first in the condition, so only the controller for this ear is
            // dereferenced, and that is the one just resolved.
            if (!_visibleOverlays.Contains(OverlayType.REUR))
            {
                return;
            }

            ResolveREURController();
            if (EarState == Ear.Left && ev.ControllerId == _currentReurControllerLeft.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentRightReurChanged(CurrentReurChangedEvent<ReurRId> ev)
        {
            if (!_visibleOverlays.Contains(OverlayType.REUR))
            {
                return;
            }

            ResolveREURController();
            if (EarState == Ear.Right && ev.ControllerId == _currentReurControllerRight.ControllerId)
            {
                UpdateData();
            }
        }

        #endregion

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Replaces the settings, re-parses every field and redraws. The order matters, because
            // UpdateData uses only the parsed fields.
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // First-time setup follows exactly the same path as a settings change.
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Resolves and caches the REOR controller for the current ear only. The other ear's field
        /// stays null.
        /// </summary>
        private void ResolveREORController()
        {
            switch (EarState)
            {
                case Ear.Left:
                    if (_currentReorControllerLeft == null)
                    {
                        _currentReorControllerLeft = _lazyResolver.Resolve<ICurrentReorController<ReorLId>>();
                    }
                    break;
                case Ear.Right:
                    if (_currentReorControllerRight == null)
                    {
                        _currentReorControllerRight = _lazyResolver.Resolve<ICurrentReorController<ReorRId>>();
                    }
                    break;
            }
        }

        private void ResolveREURController()
        {
            switch (EarState)
            {
                case Ear.Left:
                    if (_currentReurControllerLeft == null)
                    {
                        _currentReurControllerLeft = _lazyResolver.Resolve<ICurrentReurController<ReurLId>>();
                    }
                    break;
                case Ear.Right:
                    if (_currentReurControllerRight == null)
                    {
                        _currentReurControllerRight = _lazyResolver.Resolve<ICurrentReurController<ReurRId>>();
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies a configuration Range into RangeData and keeps its automatic flag. For example,
        /// bounds 0 and 120 become LowerValue 0 and HigherValue 120. A null range stays null.
        /// </summary>
        private RangeData GetRange(global::IxbeVel.Pmm.PmmConfigurationModel.Interface.Range range)
        {
            if (range == null)
            {
                return null;
            }

            return new RangeData()
            {
                IsAutomatic = range.IsAutomatic,
                LowerValue = range.LowerBound,
                HigherValue = range.UpperBound
            };
        }

        /// <summary>
        /// Each remaining value comes either from RearConfiguration or from the stored settings,
        /// with UseWyswygSettings steering the choice. The ?. chains pass null when a configuration
        /// or a sub-object is missing, and the settings value is used then.
        /// </summary>
        protected override void ParseSettings()
        {
            // Read first, because curve visibility, the ear filters in the handlers and the
            // controller choice all depend on it.
            EarState = PmmExtensions.ParseEnumSetting<Ear>("EarState", _settings);

            ParseScale(RearConfiguration?.Scale);
            // Both candidate ranges are passed, together with the WYSIWYG flag, to
            // GetPreferredValue, which returns the one to use.
            _gainRange = PmmConfiguration.GetPreferredValue(
                            GetRange(RearConfiguration?.RangeConfiguration?.Gain),
                            _settings.GetComplexXmlSetting<RangeData>(REAR_GRAPH_GAIN_RANGE_SETTING_KEY),
                            UseWyswygSettings);
            _hlRange = PmmConfiguration.GetPreferredValue(
                            GetRange(RearConfiguration?.RangeConfiguration?.HL),
                            _settings.GetComplexXmlSetting<RangeData>(REAR_GRAPH_HL_RANGE_SETTING_KEY),
                            UseWyswygSettings);
            _splRange = PmmConfiguration.GetPreferredValue(
                            GetRange(RearConfiguration?.RangeConfiguration?.SPL),
                            _settings.GetComplexXmlSetting<RangeData>(REAR_GRAPH_SPL_RANGE_SETTING_KEY),
                            UseWyswygSettings);
            ParseCompressionRatio(RearConfiguration?.CompressionRatio);
            ParseFittingMode(RearConfiguration?.FittingMode);
            ParseCurveStyle(RearConfiguration?.CurveStyle);
            // The view mode always comes from the report settings, never from configuration.
            // ConvertToResponseType merges the real-ear and coupler variants.
            ResponseType = ConvertToResponseType(PmmExtensions.ParseEnumSetting<GraphViewMode>(REAR_GRAPH_VIEWMODE_SETTING_KEY, _settings));
            XAxisCaption = _settings.GetTranslatableSetting(GRAPH_XAXIS_CAPTION_SETTING_KEY);
            YAxisCaption = _settings.GetTranslatableSetting(GRAPH_YAXIS_CAPTION_SETTING_KEY);
            ShowIfContent = PmmExtensions.GetBoolSettingValue("ShowIfContentKey", _settings);

            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
            // Must run before the severity check below, which reads the freshly chosen overlay
            // list.
            ParseOverlaySettings();

            if (_visibleOverlays.Contains(OverlayType.Severity))
            {
                // Severity boundaries are read only when the overlay is on. Otherwise the field
                // keeps whatever an earlier parse stored.
                _severityOverlayBoundaries = new SeverityOverlayPoints(_settings.GetComplexXmlSetting<SeverityOverlayBoundary[]>(REAR_GRAPH_SEVERITY_SETTING_KEY));
            }
        }

        /// <summary>
        /// The configuration value is used only when WYSIWYG is on and the value is present.
        /// Otherwise the enum stored under the settings key is used. ParseFittingMode,
        /// ParseCompressionRatio and ParseScale follow the same rule.
        /// </summary>
        private void ParseCurveStyle(CurveStyle? curveStyle)
        {
            _graphCurveStyle = UseWyswygSettings && curveStyle != null
                ? (CurveStyle)curveStyle
                : PmmExtensions.ParseEnumSetting<CurveStyle>(REAR_GRAPH_CURVE_STYLE_SETTING_KEY, _settings);
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            // The fitting mode is also the filter for measurements, so it decides which curves
            // appear at all. It also feeds every HL/SPL conversion.
            CurrentFittingMode = UseWyswygSettings && fittingMode != null
                ? (FittingMode)fittingMode
                : PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", _settings);
        }

        private void ParseCompressionRatio(CompressionRatioResolution? compressionRatio)
        {
            _compressionRatio = UseWyswygSettings && compressionRatio != null
                ? (CompressionRatioResolution)compressionRatio
                : PmmExtensions.ParseEnumSetting<CompressionRatioResolution>(REAR_GRAPH_COMPRESSION_RATIO_SETTING_KEY, _settings);
        }

        private void ParseScale(Scale? scale)
        {
            _graphScale = UseWyswygSettings && scale != null
                ? (Scale)scale
                : PmmExtensions.ParseEnumSetting<Scale>(REAR_GRAPH_SCALE_SETTING_KEY, _settings);
        }

        /// <summary>
        /// Reads scale, ranges, curve style, compression ratio and fitting mode from the report
        /// settings only. It ignores both RearConfiguration and the WYSIWYG flag.
        /// </summary>
        private void ReadDesignSettings()
        {
            _graphScale = PmmExtensions.ParseEnumSetting<Scale>(REAR_GRAPH_SCALE_SETTING_KEY, _settings);

            _gainRange = _settings.GetComplexXmlSetting<RangeData>(REAR_GRAPH_GAIN_RANGE_SETTING_KEY);
            _hlRange = _settings.GetComplexXmlSetting<RangeData>(REAR_GRAPH_HL_RANGE_SETTING_KEY);
            _splRange = _settings.GetComplexXmlSetting<RangeData>(REAR_GRAPH_SPL_RANGE_SETTING_KEY);
            _graphCurveStyle = PmmExtensions.ParseEnumSetting<CurveStyle>(REAR_GRAPH_CURVE_STYLE_SETTING_KEY, _settings);
            _compressionRatio = PmmExtensions.ParseEnumSetting<CompressionRatioResolution>(REAR_GRAPH_COMPRESSION_RATIO_SETTING_KEY, _settings);
            CurrentFittingMode = PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", _settings);
        }

        /// <summary>
        /// The five curve colors are stored as hex strings in the settings and converted here. They
        /// are then weighed against the configuration colors with the WYSIWYG flag.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            var parsedCurveColors = new CurveColors
                                        {
                                            {Curves.Curve1, _settings.GetColorSetting("RearCurve1Color").GetColorFromHexValue()},
                                            {Curves.Curve2, _settings.GetColorSetting("RearCurve2Color").GetColorFromHexValue()},
                                            {Curves.Curve3, _settings.GetColorSetting("RearCurve3Color").GetColorFromHexValue()},
                                            {Curves.Curve4, _settings.GetColorSetting("RearCurve4Color").GetColorFromHexValue()},
                                            {Curves.Curve5, _settings.GetColorSetting("RearCurve5Color").GetColorFromHexValue()}
                                        };

            _curveColors = PmmConfiguration.GetPreferredValue(
                                RearConfiguration?.CurveColors,
                                parsedCurveColors,
                                UseWyswygSettings);

            // REOR and REUR colors are chosen separately with the inline WYSIWYG rule, using their
            // own configurations.
            ParseReorCurveColor(ReorConfiguration?.CurveColor);

            ParseReurCurveColor(ReurConfiguration?.CurveColor);
        }

        private void ParseReurCurveColor(Color? reurConfigurationCurveColor)
        {
            _reurCurveColor = UseWyswygSettings && reurConfigurationCurveColor != null
                ? (Color)reurConfigurationCurveColor
                : _settings.GetColorSetting(REUR_COLOR_SETTING_KEY).GetColorFromHexValue();
        }

        private void ParseReorCurveColor(Color? reorConfigurationCurveColor)
        {
            _reorCurveColor = UseWyswygSettings && reorConfigurationCurveColor != null
                ? (Color)reorConfigurationCurveColor
                : _settings.GetColorSetting(REOR_COLOR_SETTING_KEY).GetColorFromHexValue();
        }

        /// <summary>
        /// Maps the five visibility switches onto their curves, then chooses between this map and
        /// the configuration visibility for the current EarState. That is why EarState must be
        /// parsed first.
        /// </summary>
        private void ParseCurveVisibilitySettings()
        {
            var parsedCurveVisibility = new CurveVisibility
                                            {
                                                {SettingKeyToCurve("Curve5Visibility"), PmmExtensions.GetBoolSettingValue("Curve5Visibility", _settings)},
                                                {SettingKeyToCurve("Curve4Visibility"), PmmExtensions.GetBoolSettingValue("Curve4Visibility", _settings)},
                                                {SettingKeyToCurve("Curve3Visibility"), PmmExtensions.GetBoolSettingValue("Curve3Visibility", _settings)},
                                                {SettingKeyToCurve("Curve2Visibility"), PmmExtensions.GetBoolSettingValue("Curve2Visibility", _settings)},
                                                {SettingKeyToCurve("Curve1Visibility"), PmmExtensions.GetBoolSettingValue("Curve1Visibility", _settings)}
                                            };
            _curveVisibility = PmmConfiguration.GetPreferredValue(
                EarState == Ear.Left
                    ? RearConfiguration?.CurveVisibilityLeft
                    : RearConfiguration?.CurveVisibilityRight,
                parsedCurveVisibility, 
                UseWyswygSettings);
        }

        /// <summary>
        /// A curve id missing from _curveColors is drawn in black instead of failing.
        /// </summary>
        private Color GetColorForCurve(int curveId)
        {
            Color colorForCurve;
            if (!_curveColors.TryGetValue((Curves)curveId, out colorForCurve))
            {
                colorForCurve = Colors.Black;
            }

            return colorForCurve;
        }

        /// <summary>
        /// Any key not listed maps to Curve1.
        /// </summary>
        private static Curves SettingKeyToCurve(string curveString)
        {
            var curve = Curves.Curve1;
            switch (curveString)
            {
                case "Curve1Visibility":
                    curve = Curves.Curve1;
                    break;
                case "Curve2Visibility":
                    curve = Curves.Curve2;
                    break;
                case "Curve3Visibility":
                    curve = Curves.Curve3;
                    break;
                case "Curve4Visibility":
                    curve = Curves.Curve4;
                    break;
                case "Curve5Visibility":
                    curve = Curves.Curve5;
                    break;
            }
            return curve;
        }

        private void ResetOverlaySettings()
        {
            _visibleOverlays = new List<OverlayType>();
        }

        /// <summary>
        /// The overlay list comes from configuration or settings, but picture and letter sizes
        /// always come from the settings.
        /// </summary>
        private void ParseOverlaySettings()
        {
            ResetOverlaySettings();
            _visibleOverlays = PmmConfiguration.GetPreferredValue(
                    RearConfiguration?.OverlayConfiguration?.OverlaysSelected, 
                    ParseStaticOverlaySettings(),
                    UseWyswygSettings);

            _pictureSize = PmmExtensions.GetDoubleSettingValue(REAR_GRAPH_PICTURE_SIZE_SETTING_KEY, _settings);
            _speechLetterSize = PmmExtensions.GetDoubleSettingValue(REAR_GRAPH_LETTER_SIZE_SETTING_KEY, _settings);
        }

        /// <summary>
        /// Each switch adds at most one overlay type, so the list never holds duplicates. Key names
        /// differ from type names: the measured UR/UG switch adds REUR, the used UG switch adds
        /// REUG, the measured OR/OG switch adds REOR, and the customized switch adds Individual.
        /// </summary>
        private List<OverlayType> ParseStaticOverlaySettings()
        {
            var visibleOverlays = new List<OverlayType>();

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_PICTURES_SETTING_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.Pictures);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_SEVERITY_SETTING_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.Severity);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_SPEECH_LETTERS_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.SpeechLetters);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_PEAK_CURVE_SETTING_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.PeakCurves);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_REFERENCE_CURVE_SETTING_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.ReferenceCurves);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_PERCENTILE_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.Percentiles);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_COMPRESSION_RATIO_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.CompressionRatio);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_MEASURED_UR_UG_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.REUR);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_MEASURED_OR_OG_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.REOR);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_TARGET_CURVE_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.TargetCurve);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_GRAPH_SHOW_SYMBOL_ON_TARGET_CURVES_SETTING_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.CurveSymbols);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_REFERENCED_AUDIOGRAM_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.ReferencedAudiogram);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_UNUSABLE_AREA_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.UnusableArea);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_SPEECH_BANANA_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.SpeechBanana);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_CUSTOMIZED_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.Individual);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_TINNITUS_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.Tinnitus);
            }

            if (PmmExtensions.GetBoolSettingValue(REAR_SHOW_USED_UG_OVERLAY_KEY, _settings))
            {
                visibleOverlays.Add(OverlayType.REUG);
            }

            return visibleOverlays;
        }

        /// <summary>
        /// Picks the range by the type the generator derives from scale and view mode; for example,
        /// SPL response uses _splRange. Only HL inverts the Y axis. With an automatic range the
        /// generator fits the bounds to the test, the overlays and the visible curves. Otherwise
        /// the stored bounds are used. Either way AXIS_MARGIN widens both ends.
        /// </summary>
        private void UpdateGraphAxes(RearTest currentRearTest)
        {
            IsYAxisInversed = false;
            RangeData currentRange;

            RangeType rangeType = _graphRangeGenerator.GetRangeType(_graphScale, ResponseType);
            switch (rangeType)
            {
                case RangeType.HL:
                    currentRange = _hlRange;
                    IsYAxisInversed = true;
                    break;
                case RangeType.SPL:
                    currentRange = _splRange;
                    break;
                case RangeType.Gain:
                    currentRange = _gainRange;
                    break;
                default:
                    // Any other range type aborts the redraw with an exception.
                    throw new ArgumentOutOfRangeException();
            }

            // No range configured for this type, so the previous axis bounds remain.
            if (currentRange == null)
            {
                return;
            }

            if (currentRange.IsAutomatic)
            {
                global::IxbeVel.Pmm.PmmConfigurationModel.Interface.Range optimalRange = _graphRangeGenerator.GetAutomaticRange(
                    _splConversionProvider,
                    _rangeProvider,
                    currentRearTest,
                    _visibleOverlays,
                    _curveVisibility,
                    EarState,
                    CurrentFittingMode,
                    _graphScale,
                    ResponseType,
                    rangeType,
                    false);

                // Automatic bounds get the same margin, e.g. a fitted 20..110 becomes 17..113.
                YAxisMin = optimalRange.LowerBound - AXIS_MARGIN;
                YAxisMax = optimalRange.UpperBound + AXIS_MARGIN;
            }
            else
            {
                YAxisMin = currentRange.LowerValue - AXIS_MARGIN;
                YAxisMax = currentRange.HigherValue + AXIS_MARGIN;
            }
        }

        /// <summary>
        /// Replaces a NaN or zero observed size by the minimum, then fits the fixed aspect ratio. A
        /// fit with zero width or height, when there is too little room, keeps the previous graph
        /// size.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            var aspectRatio = GetAspectRatio();
            var height = !double.IsNaN(ObservedHeight) && !(ObservedHeight.Equals(0)) ? ObservedHeight : MIN_HEIGHT;
            var width = !double.IsNaN(ObservedWidth) && !(ObservedWidth.Equals(0)) ? ObservedWidth : MIN_WIDTH;

            var size = new Size(width, height);

            if (size.Width > 0 && size.Height > 0)
            {
                var fittingSize = GetSizeForFixedAspectRatio(aspectRatio, size);
                if (fittingSize.Width == 0 || fittingSize.Height == 0)
                {
                    return;
                }

                GraphHeight = fittingSize.Height;
                GraphWidth = fittingSize.Width;
            }
        }

        /// <summary>
        /// numX counts the gaps between the seven minor ticks, which is 6. numY counts the major
        /// ticks strictly inside the Y bounds. For −3..93 those are 0 through 90, so numY is 10,
        /// numCells is 9, and the ratio is 2.1055 × 6 / 9 ≈ 1.404. The ratio grows when the Y range
        /// shrinks.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private double GetAspectRatio()
        {
            var numX = XAxisMinorTicks.Count - 1;
            double numY = 0;
            foreach (var yAxisMajorTick in YAxisMajorTicks)
            {
                if (YAxisMin < yAxisMajorTick && YAxisMax > yAxisMajorTick)
                {
                    numY++;
                }
            }

            var numCells = numY - 1;
            const double constSizeX = 2.1055;
            return constSizeX * (numX / numCells);
        }

        /// <summary>
        /// Removes the axis thickness and the label room (50 wide, 40 high) from the available
        /// size, fits the ratio, then adds the label room back. For 250 × 250 and ratio 1.404, 175
        /// × 185 is left. Since 175 / 185 is below 1.404, width stays 175 and height becomes about
        /// 124.7, giving 225 × 164.7.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            double xAxisWidth = 50;
            double yAxisWidth = 40;

            var newSize = new Size();
            var availableWidth = availableSize.Width - (_axisThickness.Left) - (_axisThickness.Right) - xAxisWidth;
            var availableHeight = availableSize.Height - (_axisThickness.Top) - (_axisThickness.Bottom) - yAxisWidth;
            // Too little room returns a zero Size, which OverrideGraphSize treats as "keep the old
            // size".
            if (availableWidth < 0 || availableHeight < 0)
            {
                return newSize;
            }

            // Wider than the ratio: height limits the size. Otherwise width limits it.
            if (availableWidth / availableHeight >= aspectRatio)
            {
                newSize.Width = availableHeight * aspectRatio;
                newSize.Height = availableHeight;
            }
            else
            {
                newSize.Height = availableWidth / aspectRatio;
                newSize.Width = availableWidth;
            }

            newSize.Height = newSize.Height + yAxisWidth;
            newSize.Width = newSize.Width + xAxisWidth;
            return newSize;
        }

        /// <summary>
        /// A view mode not listed falls back to response.
        /// </summary>
        private ViewModes ConvertToResponseType(GraphViewMode viewmodeType)
        {
            var responseType = ViewModes.ResponseType;
            switch (viewmodeType)
            {
                case GraphViewMode.RealEarResponse:
                case GraphViewMode.CouplerResponse:
                    responseType = ViewModes.ResponseType;
                    break;
                case GraphViewMode.RealEarGain:
                case GraphViewMode.CouplerGain:
                    responseType = ViewModes.GainType;
                    break;
                case GraphViewMode.RealEarInsertionGain:
                    responseType = ViewModes.InserionGain;
                    break;
            }

            return responseType;
        }

        /// <summary>
        /// In gain modes this adds a black horizontal line at 0 across the full X range as the
        /// first series. EnsureElementConditionalVisibility counts on this line being present.
        /// </summary>
        private void AddCartesionLine()
        {
            if (ResponseType != ViewModes.ResponseType)
            {
                var line = new List<ISymbol>();
                line.Add(new RearSymbol(XAxisMin, 0));
                line.Add(new RearSymbol(XAxisMax, 0));

                var lineShape = new LineShape();
                lineShape.SetFormatting(Brushes.Black, 1);
                lineShape.SetLine(line);

                Series.Add(lineShape);
            }
        }

        /// <summary>
        /// Defaults before any data: Y runs 0..90 and X is padded to 110..11500 Hz. The octave
        /// minor ticks also set the horizontal cell count in GetAspectRatio and the target symbol
        /// positions.
        /// </summary>
        private void InitializeGraphAxes()
        {
            YAxisMin = 0;
            YAxisMax = 90;
            XAxisMin = X_MIN - 15;
            XAxisMax = X_MAX + 1500;

            XAxisMajorTicks = new DoubleCollection { 750, 1500, 3000, 6000, X_MAX };
            XAxisMinorTicks = new DoubleCollection { X_MIN, 250, 500, 1000, 2000, 4000, 8000 };
            YAxisMajorTicks = new DoubleCollection { -40, -30, -20, -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170 };
        }

        /// <summary>
        /// Resets the error text and Series, then works in a fixed order. The axes must be set
        /// before overlays and the error text, since those read YAxisMin, YAxisMax and
        /// IsYAxisInversed. Overlays are added before the measured curves, so the curves come later
        /// in Series. The error text follows every step that may record one, and visibility is
        /// judged on the finished Series.
        /// </summary>
        protected override void UpdateData()
        {
            _errorMessage = string.Empty;
            Series.Clear();
            AddCartesionLine();

            RearTest currentRearMeasurement = GetCurrentRearMeasurement();
            UpdateGraphAxes(currentRearMeasurement);
            OverrideGraphSize();
            AddGraphOverlays(currentRearMeasurement);
            AddRearMeasurements(currentRearMeasurement);
            AddErrorMessage(_errorMessage);
            EnsureElementConditionalVisibility();
            SetGraphCaption();
        }

        /// <summary>
        /// Hides only in print mode with ShowIfContent set. In gain modes a single series is just
        /// the zero line, so the element is hidden unless something else was drawn. In response
        /// mode it hides only when nothing was drawn. Outside these conditions it is always shown.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (ResponseType != ViewModes.ResponseType && Series.Count <= 1)
                {
                    HideElement = true;
                    return;
                }

                if (Series.Count == 0)
                {
                    HideElement = true;
                    return;
                }

                HideElement = false;
            }
            else
            {
                HideElement = false;
            }
        }

        /// <summary>
        /// Draws each visible curve of the current test whose fitting mode matches the current one,
        /// followed by its target curve, then the numbered target symbols. A missing test or
        /// measurement list draws nothing.
        /// </summary>
        private void AddRearMeasurements(RearTest currentRearTest)
        {
            if (currentRearTest == null || currentRearTest.Measurements == null)
            {
                return;
            }
            var reugCurve = new List<MeasurementPoint>();

            // For RE-AUG we need to combine Aided response and not aided response.
            if (ResponseType == ViewModes.InserionGain)
            {
                reugCurve = GetUnaidedGainCurve(currentRearTest);
            }

            // This is a deferred LINQ query: it runs here and again inside AddTargetCurveSymbols.
            var rearMeasurements = currentRearTest.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode);

            foreach (var measurement in rearMeasurements)
            {
                // The visibility lookup uses the measurement's CurveId cast to Curves, the same
                // key as the color lookup.
                if (_curveVisibility[(Curves)measurement.CurveId])
                {
                    Color colorForCurve = GetColorForCurve(measurement.CurveId);

                    AddRearMeasurementSeries(measurement.Curve, reugCurve, colorForCurve);

                    AddTargetCurves(measurement, colorForCurve);
                }
            }

            AddTargetCurveSymbols(rearMeasurements);
        }

        /// <summary>
        /// Adds a numbered marker per visible curve, but only when both the target curve and the
        /// curve symbol overlays are on. Any conversion failure stops the remaining markers and
        /// records the message.
        /// </summary>
        private void AddTargetCurveSymbols(IEnumerable<RearMeasurement> currentMeasurement)
        {
            try
            {
                if (_visibleOverlays.Contains(OverlayType.CurveSymbols) && _visibleOverlays.Contains(OverlayType.TargetCurve))
                {
                    foreach (var measurement in currentMeasurement)
                    {
                        if (_curveVisibility[(Curves)measurement.CurveId])
                        {
                            Color colorForCurve = GetColorForCurve(measurement.CurveId);
                            var brush = new SolidColorBrush(colorForCurve);
                            int perceivedBrightness = colorForCurve.GetPerceivedBrightness();
                            IEnumerable<TargetCurvePoint> target = GetTargetCurveForCurrentResponseType(measurement);
                            List<ISymbol> targetCurveMarkers = GetTargetCurvePoints(target);

                            if (targetCurveMarkers != null && targetCurveMarkers.Any())
                            {
                                var symbolPoints = new List<ISymbol>();
                                // The marker sits at the minor tick after index CurveId. CurveId 0
                                // gives 250 Hz and label "1"; CurveId 2 gives 1000 Hz and label
                                // "3". First requires a target point at exactly that frequency.
                                double targetFrequency = XAxisMinorTicks[measurement.CurveId + 1];
                                double targetOutput = targetCurveMarkers.First(x => x.X.Equals(targetFrequency)).Y;
                                // The label text is black when the brightness value exceeds 170
                                // and white otherwise, set against the curve-colored fill.
                                var viewModel = new TargetSymbolViewModel((measurement.CurveId + 1).ToString(), brush,
                                    perceivedBrightness > 170 ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.White), 14);

                                // Shifted 25 Hz to the right of the target point.
                                var rearSymbol = new RearSymbol(targetFrequency + 25, targetOutput, viewModel);

                                symbolPoints.Add(rearSymbol);
                                var markerSymbols = new LineShape();
                                markerSymbols.SetFormatting(brush, 2, 14);
                                markerSymbols.SetLine(symbolPoints);
                                Series.Add(markerSymbols);
                            }
                        }
                    }
                }
            }
            catch (HlSplConversionException hlException)
            {
                _errorMessage = hlException.Message;
            }
        }

        /// <summary>
        /// Returns a new list that is empty when the test has no applied REUG curve. With an empty
        /// list every insertion-gain point becomes null, so no measured curve is plotted.
        /// </summary>
        private List<MeasurementPoint> GetUnaidedGainCurve(RearTest currentRearTest)
        {
            var gainCurve = new List<MeasurementPoint>();
            if (currentRearTest != null && currentRearTest.AppliedReugCurve != null)
            {
                gainCurve.AddRange(currentRearTest.AppliedReugCurve);
            }

            return gainCurve;
        }

        private void AddGraphOverlays(RearTest currentRearTest)
        {
            AddPmmOverlays(currentRearTest);
            AddAudiogramOverlays(currentRearTest);
        }

        /// <summary>
        /// Measured REUR and REOR overlays are added in every view mode. Used UG is added only in
        /// gain modes. Peak, reference, percentile and compression ratio overlays are added only in
        /// response mode, for visible curves of the current fitting mode.
        /// </summary>
        private void AddPmmOverlays(RearTest currentRearTest)
        {
            AddMeasuredReurReugOverlay();
            AddMeasuredReorReogOverlay();

            if (currentRearTest != null && currentRearTest.Measurements != null)
            {
                if (ResponseType != ViewModes.ResponseType)
                {
                    AddUsedUgOverlay(currentRearTest);
                }
                var rearMeasurements = currentRearTest.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode);
                foreach (var measurement in rearMeasurements)
                {
                    if (_curveVisibility[(Curves)measurement.CurveId])
                    {
                        var colorForCurve = GetColorForCurve(measurement.CurveId);
                        if (ResponseType == ViewModes.ResponseType)
                        {
                            AddPeakCurveSeries(measurement, colorForCurve);
                            AddReferenceCurveSeries(measurement, colorForCurve);
                            AddPercentileSeries(measurement, colorForCurve);
                            AddCompressionRatioSeries(measurement, colorForCurve);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only response mode gets audiogram-based overlays. The audiogram is fetched only when one
        /// of the four overlays that need it is on and the test names an audiogram id. Banana,
        /// pictures, letters and severity are added even when it is null.
        /// </summary>
        private void AddAudiogramOverlays(RearTest currentRearTest)
        {
            if (ResponseType == ViewModes.ResponseType)
            {
                Tone referencedAudiogram = null;
                if (_visibleOverlays.Any(x => x == OverlayType.ReferencedAudiogram ||
                            x == OverlayType.UnusableArea ||
                            x == OverlayType.Individual ||
                            x == OverlayType.Tinnitus) &&
                        currentRearTest != null)
                {
                    if (currentRearTest.ReferencedAudiogramDataId != null)
                    {
                        referencedAudiogram = _referencedAudiogramSupplier.GetReferencedAudiogram(currentRearTest.ReferencedAudiogramDataId);
                    }
                }

                if (referencedAudiogram != null)
                {
                    AddReferenceAudiogram(referencedAudiogram);
                    AddUnusableAreaOverlay(referencedAudiogram);
                    // Tinnitus is looked up by the same id, and only when an audiogram was found.
                    AddTinnitusOverlay(currentRearTest.ReferencedAudiogramDataId);
                }

                // Individual overlay is a speech banana including personal UCLs.
                AddSpeechBananaOverlay(_visibleOverlays.Contains(OverlayType.Individual), referencedAudiogram);

                // Pictures overlay
                AddAxisPictureOverlay();

                // Letters Overlay
                AddSpeechLettersOverlay(_visibleOverlays.Contains(OverlayType.Individual), referencedAudiogram);

                // Severity Overlay
                AddSeverityOverlay();
            }
        }

        /// <summary>
        /// Draws the target for the current response type, straight or spline according to the
        /// curve style. An empty target draws nothing, and a conversion failure becomes the error
        /// text.
        /// </summary>
        private void AddTargetCurves(RearMeasurement measurement, Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.TargetCurve))
            {
                return;
            }

            try
            {
                IEnumerable<TargetCurvePoint> target = GetTargetCurveForCurrentResponseType(measurement);
                List<ISymbol> symbolPoints = GetTargetCurvePoints(target);
                if (symbolPoints == null || symbolPoints.Count == 0)
                {
                    return;
                }

                var brush = new SolidColorBrush(colorForCurve);
                var targetCurveShape = new LineShape(_graphCurveStyle == CurveStyle.StraightLine ? CurveTypes.Linear : CurveTypes.Spline);
                targetCurveShape.SetFormatting(brush, 2, 14, new DoubleCollection { 2 });
                targetCurveShape.SetLine(symbolPoints);
                Series.Add(targetCurveShape);
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        /// <summary>
        /// Response, gain and insertion gain each have their own target list on the measurement. A
        /// mode not listed returns null.
        /// </summary>
        private IEnumerable<TargetCurvePoint> GetTargetCurveForCurrentResponseType(RearMeasurement measurement)
        {
            IEnumerable<TargetCurvePoint> target = null;
            switch (ResponseType)
            {
                case ViewModes.ResponseType:
                    target = measurement.ArTargetCurve;
                    break;
                case ViewModes.GainType:
                    target = measurement.AgTargetCurve;
                    break;
                case ViewModes.InserionGain:
                    target = measurement.IgTargetCurve;
                    break;
            }

            return target;
        }

        /// <summary>
        /// Target points arrive in SPL. In HL response mode they are converted for the ear and the
        /// fitting mode. A null conversion result is turned into an HlSplConversionException for
        /// the caller to catch.
        /// </summary>
        private List<ISymbol> GetTargetCurvePoints(IEnumerable<TargetCurvePoint> measurementPoints)
        {
            var symbolPoints = new List<ISymbol>();

            IEnumerable<CurvePoint> convertedSymbols = measurementPoints.ToCurvePoint();
            if (ResponseType == ViewModes.ResponseType && _graphScale == Scale.HL)
            {
                convertedSymbols = _splConversionProvider.Spl2Hl(convertedSymbols, EarState, CurrentFittingMode);
                if (convertedSymbols == null)
                {
                    throw new HlSplConversionException(Scale.SPL);
                }
            }

            foreach (CurvePoint symbol in convertedSymbols)
            {
                var rearSymbol = new RearSymbol(symbol.Frequency, symbol.Level);
                symbolPoints.Add(rearSymbol);
            }

            return symbolPoints;
        }

        /// <summary>
        /// Measured curves use a monotone spline unless straight lines are chosen, whereas target
        /// curves use a plain spline.
        /// </summary>
        private void AddRearMeasurementSeries(IEnumerable<MeasurementPoint> aidedResponseCurve, IEnumerable<MeasurementPoint> unaidedGainCurve, Color colorForCurve)
        {
            try
            {
                var symbolList = GetGraphPoints(aidedResponseCurve, unaidedGainCurve);
                // A null list from GetGraphPoints adds no series.
                if (symbolList != null)
                {
                    var measurement = new LineShape(_graphCurveStyle == CurveStyle.StraightLine ? CurveTypes.Linear : CurveTypes.MonotoneSpline);
                    measurement.SetFormatting(new SolidColorBrush(colorForCurve), 1, 10);
                    measurement.SetLine(symbolList);
                    Series.Add(measurement);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        /// <summary>
        /// Only the first measurement of the current REUR data is used. A null at any step yields
        /// null, and the overlay is skipped.
        /// </summary>
        private Measurement GetCurrentReurMeasurement()
        {
            Measurement reurCurrentData = null;
            if (EarState == Ear.Left
                && _currentReurControllerLeft != null
                && _currentReurControllerLeft.CurrentReurData != null
                && _currentReurControllerLeft.CurrentReurData.Measurements != null)
            {
                reurCurrentData = _currentReurControllerLeft.CurrentReurData.Measurements.FirstOrDefault();
            }
            else if (EarState == Ear.Right
                     && _currentReurControllerRight != null
                     && _currentReurControllerRight.CurrentReurData != null
                     && _currentReurControllerRight.CurrentReurData.Measurements != null)
            {
                reurCurrentData = _currentReurControllerRight.CurrentReurData.Measurements.FirstOrDefault();
            }

            return reurCurrentData;
        }

        #region Add overlay series
        /// <summary>
        /// Each overlay adder returns early when its type is off. It builds the overlay with the
        /// current scale, ear and fitting mode and adds it when not null. An
        /// HlSplConversionException becomes the error text instead of aborting the redraw.
        /// </summary>
        private void AddPeakCurveSeries(RearMeasurement rearMeasurement, Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.PeakCurves))
            {
                return;
            }

            try
            {
                var overlay = new PeakCurveOverlay().GetOverlay(
                    _splConversionProvider,
                    rearMeasurement,
                    _graphCurveStyle,
                    _graphScale,
                    EarState,
                    CurrentFittingMode,
                    colorForCurve);
                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddReferenceCurveSeries(RearMeasurement rearMeasurement, Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.ReferenceCurves))
            {
                return;
            }

            try
            {
                var overlay = new ReferenceCurveOverlay().GetOverlay(
                       _splConversionProvider,
                       rearMeasurement,
                       _graphCurveStyle,
                       _graphScale,
                       EarState,
                       CurrentFittingMode,
                       colorForCurve);

                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddPercentileSeries(RearMeasurement rearMeasurement, Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.Percentiles))
            {
                return;
            }

            try
            {
                var overlay = new PercentileOverlay().GetOverlay(
                    _splConversionProvider,
                    rearMeasurement,
                    _graphCurveStyle,
                    _graphScale,
                    EarState,
                    CurrentFittingMode,
                    colorForCurve);
                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddCompressionRatioSeries(RearMeasurement rearMeasurement, Color colorForCurve)
        {
            if (!_visibleOverlays.Contains(OverlayType.CompressionRatio))
            {
                return;
            }

            try
            {
                // Uses the compression ratio resolution parsed from configuration or settings, not
                // the curve style.
                var overlay = new CompressionRatioOverlay().GetOverlay(
                    _splConversionProvider,
                    rearMeasurement,
                    _compressionRatio,
                    _graphScale,
                    colorForCurve,
                    EarState,
                    CurrentFittingMode);
                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddMeasuredReurReugOverlay()
        {
            if (!_visibleOverlays.Contains(OverlayType.REUR))
            {
                return;
            }

            // Resolves the REUR controller for this ear on first use; after that, REUR change
            // events for this ear can match it.
            ResolveREURController();
            var measurement = GetCurrentReurMeasurement();
            if (measurement == null)
            {
                return;
            }

            try
            {
                var overlay = new MeasuredURUGOverlay().GetOverlay(
                    _splConversionProvider,
                    measurement,
                    _graphCurveStyle,
                    ResponseType,
                    _graphScale,
                    EarState,
                    CurrentFittingMode,
                    _reurCurveColor);
                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        /// <summary>
        /// Called only in gain modes, from AddPmmOverlays. It draws the test's applied REUG curve
        /// in the REUR color.
        /// </summary>
        private void AddUsedUgOverlay(RearTest currentRearTest)
        {
            if (!_visibleOverlays.Contains(OverlayType.REUG))
            {
                return;
            }

            try
            {
                var overlay = new UsedUgOverlay().GetOverlay(
                    _splConversionProvider,
                    currentRearTest.AppliedReugCurve,
                    _graphCurveStyle,
                    ResponseType,
                    _graphScale,
                    EarState,
                    CurrentFittingMode,
                    _reurCurveColor);
                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        /// <summary>
        /// Adds one overlay per REOR measurement. Because the try surrounds the loop, a conversion
        /// failure skips the remaining measurements.
        /// </summary>
        private void AddMeasuredReorReogOverlay()
        {
            if (!_visibleOverlays.Contains(OverlayType.REOR))
            {
                return;
            }

            ResolveREORController();
            var measurement = GetCurrentReorMeasurement();
            if (measurement != null && measurement.Measurements != null)
            {
                try
                {
                    foreach (var measured in measurement.Measurements)
                    {
                        var overlay = new MeasuredOROGOverlay().GetOverlay(
                            _splConversionProvider,
                            measured,
                            _graphCurveStyle,
                            ResponseType,
                            _graphScale,
                            EarState,
                            CurrentFittingMode,
                            _reorCurveColor);
                        if (overlay != null)
                        {
                            Series.Add(overlay);
                        }
                    }
                }
                catch (HlSplConversionException hlex)
                {
                    _errorMessage = hlex.Message;
                }
            }
        }

        private void AddReferenceAudiogram(Tone toneAudiogram)
        {
            if (!_visibleOverlays.Contains(OverlayType.ReferencedAudiogram))
            {
                return;
            }

            try
            {
                // Places the label 10 units inside the Y bound chosen by IsYAxisInversed. On an
                // inverted −3..93 HL axis that is YAxisMax − 10 = 83; otherwise it is YAxisMin +
                // 10.
                var defaultOverlayTextPosition = IsYAxisInversed ? YAxisMax - 10 : YAxisMin + 10;
                var overlays = new ReferenceAudiogramOverlay().GetOverlay(
                    _splConversionProvider,
                    _uclPredictionProvider,
                    _pmmSymbolProvider,
                    toneAudiogram,
                    EarState,
                    CurrentFittingMode,
                    Colors.Gray,
                    _graphScale,
                    defaultOverlayTextPosition);
                if (overlays != null)
                {
                    foreach (var overlay in overlays)
                    {
                        Series.Add(overlay);
                    }
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        /// <summary>
        /// Receives the current Y bounds, so it relies on UpdateGraphAxes having run earlier in the
        /// same redraw.
        /// </summary>
        private void AddUnusableAreaOverlay(Tone toneAudiogram)
        {
            if (!_visibleOverlays.Contains(OverlayType.UnusableArea))
            {
                return;
            }

            try
            {
                var overlays = new UnusableAreaOverlay().GetOverlay(
                    _splConversionProvider,
                    _uclPredictionProvider,
                    toneAudiogram,
                    YAxisMin,
                    YAxisMax,
                    _graphScale,
                    EarState,
                    CurrentFittingMode,
                    Colors.Gray);

                if (overlays != null)
                {
                    foreach (var overlay in overlays)
                    {
                        Series.Add(overlay);
                    }
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddTinnitusOverlay(DateTime? currentRearReferenceId)
        {
            if (!_visibleOverlays.Contains(OverlayType.Tinnitus))
            {
                return;
            }

            // Tinnitus data is fetched on each redraw by the audiogram id. No data means no
            // overlay.
            TinnitusTest tinnitus = _tinnitusSupplier.GetTinnitus(currentRearReferenceId);
            if (tinnitus == null)
            {
                return;
            }

            try
            {
                var overlay = new TinnitusOverlay().GetOverlay(_splConversionProvider, EarState, CurrentFittingMode, tinnitus, _graphScale);
                Series.Add(overlay);
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddSpeechBananaOverlay(bool showCustomizedBanana, Tone tone)
        {
            if (!_visibleOverlays.Contains(OverlayType.SpeechBanana))
            {
                return;
            }

            // Banana data comes from global configuration, and a missing entry skips the overlay.
            // The tone may be null when no audiogram was fetched.
            var speechBanana = GlobalConfiguration.OverlayDataConfiguration.SpeechBanana;
            if (speechBanana == null)
            {
                return;
            }

            try
            {
                var overlay = new SpeechBananaOverlay().GetOverlay(
                    _splConversionProvider,
                    EarState,
                    CurrentFittingMode,
                    speechBanana,
                    showCustomizedBanana,
                    tone,
                    Colors.Gray,
                    _graphScale,
                    _uclPredictionProvider);

                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddAxisPictureOverlay()
        {
            if (!_visibleOverlays.Contains(OverlayType.Pictures))
            {
                return;
            }

            var pictures = GlobalConfiguration.OverlayDataConfiguration.Pictures;
            if (pictures == null)
            {
                return;
            }

            try
            {
                // The picture provider is resolved on every call. Picture size comes from
                // _pictureSize, read from the settings.
                var gifPictureProvider = _lazyResolver.Resolve<IGifPictureProvider>();
                var overlay = new PicturesOverlay().GetOverlay(gifPictureProvider, _splConversionProvider, EarState, CurrentFittingMode, pictures, _graphScale, _pictureSize);
                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddSpeechLettersOverlay(bool showCustomizedBanana, Tone tone)
        {
            if (!_visibleOverlays.Contains(OverlayType.SpeechLetters))
            {
                return;
            }

            // Letters come from global configuration and are sized by _speechLetterSize. They get
            // the same customized flag and tone as the banana.
            var speechLetters = GlobalConfiguration.OverlayDataConfiguration.SpeechLetters;
            if (speechLetters == null)
            {
                return;
            }

            try
            {
                var overlay = new SpeechLettersOverlay().GetOverlay(
                    _splConversionProvider, 
                    EarState, 
                    CurrentFittingMode, 
                    speechLetters, 
                    _graphScale, 
                    _speechLetterSize, 
                    showCustomizedBanana, 
                    tone, 
                    _uclPredictionProvider);

                if (overlay != null)
                {
                    Series.Add(overlay);
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        private void AddSeverityOverlay()
        {
            if (!_visibleOverlays.Contains(OverlayType.Severity))
            {
                return;
            }

            // With WYSIWYG the severity bands come from global configuration. Otherwise they come
            // from the boundaries parsed out of the settings, which exist only if the overlay was
            // on at parse time.
            var severityData = UseWyswygSettings
                ? GlobalConfiguration.OverlayDataConfiguration.Severity
                : _severityOverlayBoundaries;
            if (severityData == null)
            {
                return;
            }

            try
            {
                var overlays = new SeverityOverlay().GetOverlay(
                    _splConversionProvider, 
                    EarState, 
                    CurrentFittingMode, 
                    severityData, 
                    _graphScale, 
                    YAxisMin);

                // The overlay is placed relative to YAxisMin and may return several series.
                if (overlays != null)
                {
                    foreach (var overlay in overlays)
                    {
                        Series.Add(overlay);
                    }
                }
            }
            catch (HlSplConversionException hlex)
            {
                _errorMessage = hlex.Message;
            }
        }

        #endregion

        /// <summary>
        /// Returns the current data from the controller for this element's ear, or null when that
        /// controller is not resolved yet.
        /// </summary>
        private ReorTest GetCurrentReorMeasurement()
        {
            ReorTest reorCurrentData = null;
            if (EarState == Ear.Left && _currentReorControllerLeft != null)
            {
                reorCurrentData = _currentReorControllerLeft.CurrentReorData;
            }
            else if (EarState == Ear.Right && _currentReorControllerRight != null)
            {
                reorCurrentData = _currentReorControllerRight.CurrentReorData;
            }

            return reorCurrentData;
        }

        /// <summary>
        /// Picks the injected controller for this element's ear and returns its current data. Any
        /// other ear value gives null.
        /// </summary>
        private RearTest GetCurrentRearMeasurement()
        {
            RearTest currentRearData = null;
            if (EarState == Ear.Left && _currentRearControllerLeft != null)
            {
                currentRearData = _currentRearControllerLeft.CurrentRearData;
            }
            else if (EarState == Ear.Right && _currentRearControllerRight != null)
            {
                currentRearData = _currentRearControllerRight.CurrentRearData;
            }

            return currentRearData;
        }

        /// <summary>
        /// In HL response mode the whole aided curve is converted and returned directly, and the
        /// unaided curve is not used. Otherwise each aided point is paired with the unaided point
        /// at exactly the same frequency. GetMeasurementPoint converts each pair, and null points
        /// are dropped.
        /// </summary>
        private IEnumerable<ISymbol> GetGraphPoints(IEnumerable<MeasurementPoint> aidedResponseCurve, IEnumerable<MeasurementPoint> unAidedGainCurve)
        {
            var symbolList = new List<ISymbol>();
            if (ResponseType == ViewModes.ResponseType && _graphScale == Scale.HL)
            {
                var convertedSymbols = _splConversionProvider.Spl2Hl(aidedResponseCurve.ToCurvePoint(), EarState, CurrentFittingMode);
                // A null conversion result is turned into an exception that
                // AddRearMeasurementSeries catches and shows as the error text.
                if (convertedSymbols == null)
                {
                    throw new HlSplConversionException(Scale.SPL);
                }

                return convertedSymbols.Select(x => new RearSymbol(x.Frequency, x.Level));
            }
            foreach (var aidedResponse in aidedResponseCurve)
            {
                var unaidedMeasurement = unAidedGainCurve.FirstOrDefault(u => u.Frequency == aidedResponse.Frequency);
                var point = GetMeasurementPoint(aidedResponse, unaidedMeasurement);
                if (point != null)
                {
                    symbolList.Add(point);
                }
            }
            return symbolList;
        }

        /// <summary>
        /// Response mode plots Output. Gain plots Output − Input, e.g. 95 − 65 = 30. Insertion gain
        /// subtracts the unaided output from that gain, e.g. 30 − 12 = 18, and returns null when no
        /// unaided point matches.
        /// </summary>
        private ISymbol GetMeasurementPoint(MeasurementPoint aidedmeasurement, MeasurementPoint unaidedMeasurement)
        {
            switch (ResponseType)
            {
                case ViewModes.ResponseType:
                    return new RearSymbol(aidedmeasurement.Frequency, aidedmeasurement.Output);
                case ViewModes.GainType:
                    return new RearSymbol(aidedmeasurement.Frequency, aidedmeasurement.Output - aidedmeasurement.Input);
                case ViewModes.InserionGain:
                    {
                        if (unaidedMeasurement != null)
                        {
                            var aidedResponse = aidedmeasurement.Output - aidedmeasurement.Input;
                            var reaidResponse = aidedResponse - unaidedMeasurement.Output;
                            return new RearSymbol(aidedmeasurement.Frequency, reaidResponse);
                        }
                        return null;
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds a text shape with an error message.
        /// </summary>
        /// <param name="message">Message to be displayed</param>
        private void AddErrorMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            var messageViewModel = new XamlSymbolViewModel(message, new SolidColorBrush(Colors.Red), 285);
            // Same placement rule as the audiogram label, but 20 units inside the chosen Y bound,
            // at the lowest plotted frequency X_MIN.
            double y = IsYAxisInversed ? YAxisMax - 20 : YAxisMin + 20;
            var rearSymbol = new RearSymbol(X_MIN, y, messageViewModel);

            var textShape = new TextShape();
            textShape.SetFormatting(Brushes.Black, 10, TextDirections.LeftToRight, true);
            textShape.SetSymbols(new List<ISymbol> { rearSymbol });

            Series.Add(textShape);
        }

        /// <summary>
        /// Looks up strings by key in this class's resources. Each method throws
        /// InvalidOperationException when its key is missing instead of returning null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                var temp = _rm.GetString("Name");
                if (temp == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                else
                    return temp;
            }

            public static string RealEarCaption()
            {
                var temp = _rm.GetString("RealEarCaption");
                if (temp == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: RealEarCaption");
                else
                    return temp;
            }

            public static string CouplerCaption()
            {
                var temp = _rm.GetString("CouplerCaption");
                if (temp == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: CouplerCaption");
                else
                    return temp;
            }

            /// <summary>
            /// Resource manager created from the type of RearGraphViewModel, so the resource base
            /// name follows that class.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(IxbeVel.Pmm.RearPresentation.ViewModel.RearGraph.RearGraphViewModel));
        }
    }
}
