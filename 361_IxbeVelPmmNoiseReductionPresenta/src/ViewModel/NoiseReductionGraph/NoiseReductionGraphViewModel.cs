/*
 * Builds a report graph of noise reduction measurement curves for one ear, with optional overlays
 * taken from a referenced audiogram and from global overlay data. Settings arrive through
 * Initialize or SettingsUpdated, ParseSettings turns them into cached fields, and UpdateData then
 * rebuilds the Series collection from scratch. That rebuild picks the ear's current test from the
 * left or right controller, sets the Y range, resizes the graph and adds a zero line, the curves,
 * the overlays and any error text, then refreshes the caption and print visibility. Messenger
 * handlers replace single cached fields (most only when WYSIWYG settings are in use) and call
 * UpdateData again. Conversion failures in any drawing step are caught and kept in one shared
 * message field, which is drawn as the final layer of the rebuild.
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
using NorsaVel.DataStorage.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.GraphLibrary.WpfHelpers;
using IxbeVel.Audiometry.PictureSymbols.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface.Event;
using IxbeVel.Common.SeveritySettingsEditor.Interface;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;
using IxbeVel.Pmm.CommonPresentation.Overlays;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using Color = System.Windows.Media.Color;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGraph
{
    /// <summary>
    /// Each GenerateLangText attribute gives the default text for a key that the nested Lang class
    /// reads from resources. RegisterType makes this class resolvable as
    /// INoiseReductionGraphViewModel.
    /// </summary>
    [GenerateLangText(nameof(Lang.DisplayName), "Noise Reduction Graph")]
    [GenerateLangText(nameof(Lang.HL_Caption), "HL")]
    [GenerateLangText(nameof(Lang.SPL_Caption), "SPL")]
    [GenerateLangText(nameof(Lang.Response_Caption), "Response")]
    [GenerateLangText(nameof(Lang.Gain_Caption), "Gain")]
    [GenerateLangText(nameof(Lang.Coupler_Caption), "(2cc)")]
    [RegisterResource("ViewModel\\NoiseReductionGraph\\Resources.xaml")]
    [RegisterType(typeof(INoiseReductionGraphViewModel))]
    public class NoiseReductionGraphViewModel
        : NoiseReductionElementViewModelBase, INoiseReductionGraphViewModel
    {
        #region Constants

        /// <summary>
        /// Boolean setting keys read by ParseStaticOverlaySettings. Each key whose value is true
        /// adds one overlay type to the static overlay list.
        /// </summary>
        public const string NoiseReduction_SHOW_REFERENCED_AUDIOGRAM_SETTING_KEY = "ShowReferencedAudiogramSettingKey";
        public const string NoiseReduction_SHOW_UNUSABLE_AREA_SETTING_KEY = "ShowUnusableAreaSettingKey";
        public const string NoiseReduction_SHOW_Tinnitus_SETTING_KEY = "ShowTinnitusSettingKey";
        public const string NoiseReduction_SHOW_SPEECH_BANNANA_SETTING_KEY = "ShowSpeechBananaSettingKey";
        public const string NoiseReduction_SHOW_CUSTOMIZED_SETTING_KEY = "ShowCustomizedSettingKey";
        public const string NoiseReduction_SHOW_PICTURE_SETTING_KEY = "ShowPictureSettingKey";
        public const string NoiseReduction_SHOW_SPEECH_LETTERS_SETTING_KEY = "ShowSpeechLettersSettingKey";
        public const string NoiseReduction_SHOW_SEVERITY_SETTING_KEY = "ShowSeveritySettingKey";
        public const string NoiseReduction_SEVERITY_SETTING_KEY = "SeveritySettingKey";

        /// <summary>
        /// The picture and letter size keys are read as doubles in ParseOverlaySettings. The two
        /// caption keys are read as translatable strings in ParseSettings.
        /// </summary>
        public const string NoiseReduction_GRAPH_PICTURE_SIZE_SETTING_KEY = "PictureSizeSettingKey";
        public const string NoiseReduction_GRAPH_LETTER_SIZE_SETTING_KEY = "SpeechLettersSize";
        public const string GRAPH_XAXIS_CAPTION_SETTING_KEY = "GraphXAxisCaption";
        public const string GRAPH_YAXIS_CAPTION_SETTING_KEY = "GraphYAxisCaption";

        #endregion

        /// <summary>
        /// Used as the left and top axis thickness, as the extra height in OriginalWidth and
        /// OriginalHeight, and doubled (40) as the horizontal axis height when sizing the graph.
        /// </summary>
        private const int Graph_BottomMargin = 20;
        /// <summary>
        /// Reset to empty at the start of every UpdateData. Any HlSplConversionException caught
        /// while drawing overwrites it, so only the last failure of a rebuild is shown by
        /// AddErrorMessage.
        /// </summary>
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Stays null until Initialize or SettingsUpdated runs. All the Parse methods read their
        /// static fallback values from it.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Each controller holds the current test for its ear. Its ControllerId is also matched
        /// against incoming change events so that only this view model's controller triggers a
        /// redraw.
        /// </summary>
        private ICurrentNoiseReductionController<NoiseReductionLId> _leftController;
        private ICurrentNoiseReductionController<NoiseReductionRId> _rightController;
        private readonly IRangeProvider _rangeProvider;
        private readonly IHlSplConversionProvider _splConversionProvider;
        private readonly IPmmSymbolProvider _pmmSymbolProvider;
        private ICurveColors _curveColors;
        private ICurveVisibility _curveVisibility;
        /// <summary>
        /// Any of these ranges can be null when neither the WYSIWYG configuration nor the settings
        /// supply one. UpdateGraphAxes then leaves the Y bounds as they were.
        /// </summary>
        private RangeData _gainRange;
        private RangeData _splRange;
        private RangeData _hlRange;
        private Scale _graphScale;
        private CurveStyle _curveStyle;
        private readonly IReferencedAudiogramSupplier _referencedAudiogramSupplier;
        private readonly ITinnitusSupplier _tinnitusSupplier;
        private IUclPredictionProvider _uclPredictionProvider;
        private readonly ILazyResolve _lazyResolver;
        /// <summary>
        /// Static severity boundaries parsed from the element settings. AddSeverityOverlay uses
        /// them when the global severity data is not the preferred source.
        /// </summary>
        private ISeverityPoints _severityOverlayBoundaries;
        private double _pictureSize;
        private double _speechLetterSize;
        /// <summary>
        /// Overlay types to draw. It is replaced as a whole by ParseOverlaySettings or by the
        /// WYSIWYG overlay event, and AddAudioGramOverlays tests membership in it.
        /// </summary>
        private IEnumerable<OverlayType> _overlayVisibility;
        /// <summary>
        /// Created on first use and then kept for later redraws.
        /// </summary>
        private TinnitusOverlay _tinnitusOverlay;
        private SpeechBananaOverlay _speechBananaOverlay;
        /// <summary>
        /// Thickness takes left, top, right, bottom, so this is 20, 20, 5, 5.
        /// GetSizeForFixedAspectRatio subtracts 25 from both the width and the height.
        /// </summary>
        private Thickness _axisThickness = new Thickness(Graph_BottomMargin, Graph_BottomMargin,
            AXIS_MARGIN, AXIS_MARGIN);
        private const int AXIS_MARGIN = 5;
        /// <summary>
        /// These match the 220 fallback that OverrideGraphSize uses when the observed size is
        /// unknown.
        /// </summary>
        private const double MIN_HEIGHT = 220;
        private const double MIN_WIDTH = 220;
        private readonly IGraphRangeGenerator _graphRangeGenerator;

        /// <summary>
        /// A new Guid is created for each instance in the constructor and never changed afterwards.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public double MinWidth => MIN_WIDTH;
        public double MinHeight => MIN_HEIGHT;

        /// <summary>
        /// 316 + 20 = 336.
        /// </summary>
        public double OriginalWidth => 316 + Graph_BottomMargin;

        /// <summary>
        /// 218 + 20 = 238.
        /// </summary>
        public double OriginalHeight => 218 + Graph_BottomMargin;

        public string DisplayName => Lang.DisplayName();

        public string YAxisCaption
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string XAxisCaption
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public ObservableCollection<IGraphLayer> Series
        {
            get => GetValue<ObservableCollection<IGraphLayer>>();
            private set => SetValue(value);
        }

        public double GraphWidth
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double GraphHeight
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        /// <summary>
        /// Setting either observed dimension recalculates GraphWidth and GraphHeight at once, so
        /// the graph follows the space the view reports.
        /// </summary>
        public double ObservedHeight

        {
            get => GetValue<double>();
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }

        public double ObservedWidth
        {
            get => GetValue<double>();
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }

        /// <summary>
        /// InitializeGraph sets the X bounds to 100 and 11500, and no other code here changes them.
        /// The Y bounds are reset by UpdateGraphAxes on each rebuild with data.
        /// </summary>
        public double XAxisMin
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double XAxisMax
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double YAxisMin
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        public double YAxisMax
        {
            get => GetValue<double>();
            private set => SetValue(value);
        }

        /// <summary>
        /// The number of minor X ticks sets the horizontal interval count in GetAspectRatio, and
        /// the major Y ticks inside the Y range set the vertical interval count.
        /// </summary>
        public DoubleCollection XAxisMinorTicks
        {
            get => GetValue<DoubleCollection>();
            private set => SetValue(value);
        }

        public DoubleCollection XAxisMajorTicks
        {
            get => GetValue<DoubleCollection>();
            private set => SetValue(value);
        }

        public DoubleCollection YAxisMajorTicks
        {
            get => GetValue<DoubleCollection>();
            private set => SetValue(value);
        }

        /// <summary>
        /// True only when the chosen range type is HL. AddErrorMessage and AddReferenceAudiogram
        /// read it to place text near the lower end of the visible axis.
        /// </summary>
        public bool IsYAxisInversed
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        /// <summary>
        /// Built by SetGraphCaption from the scale, the response type and the fitting mode.
        /// </summary>
        public string ViewFittingModeCaption
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        #region Settings

        /// <summary>
        /// Stores the dependencies, subscribes to model and configuration events, and then sets
        /// default axes and creates Series. Series must exist before any UpdateData, because
        /// UpdateData clears it without a null check.
        /// </summary>
        public NoiseReductionGraphViewModel(
            ICurrentNoiseReductionController<NoiseReductionLId> leftController,
            ICurrentNoiseReductionController<NoiseReductionRId> rightController,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IGUIMessenger messenger,
            ILogger logger,
            IRangeProvider rangeProvider,
            IHlSplConversionProvider splConversionProvider,
            IUclPredictionProvider uclPredictionProvider,
            IPmmSymbolProvider pmmSymbolProvider,
            IReferencedAudiogramSupplier referencedAudiogramSupplier,
            ITinnitusSupplier tinnitusSupplier,
            ILazyResolve lazyResolver,
            IGraphRangeGenerator graphRangeGenerator) 
            : base(configurationRepository, logger)
        {
            InstanceId = Guid.NewGuid();
            _leftController = leftController;
            _rightController = rightController;
            _rangeProvider = rangeProvider;
            _splConversionProvider = splConversionProvider;
            _referencedAudiogramSupplier = referencedAudiogramSupplier;
            _tinnitusSupplier = tinnitusSupplier;
            _lazyResolver = lazyResolver;
            _graphRangeGenerator = graphRangeGenerator;
            _pmmSymbolProvider = pmmSymbolProvider;
            _uclPredictionProvider = uclPredictionProvider;

            // Controller events redraw only for a matching controller and ear. Most configuration
            // events are ignored unless WYSIWYG settings are on. Global overlay data, HL/SPL
            // conversion, UCL prediction and referenced audiogram changes also trigger a redraw.
            messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionLId>>(this, CurrentNoiseReductionLeftDataChanged);
            messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionRId>>(this, CurrentNoiseReductionRightDataChanged);
            messenger.Register<CurveVisibilityChangedEvent<NoiseReductionConfigurationId>>(this,
                CurveVisibilityChanged);
            messenger.Register<CurveColorChangedEvent<NoiseReductionConfigurationId>>(this, CurveColorsUpdated);
            messenger.Register<ScaleConfigurationUpdatedEvent<NoiseReductionConfigurationId>>(this, ScaleUpdated);
            messenger.Register<RangeConfigurationUpdatedEvent<NoiseReductionConfigurationId>>(this, RangeUpdated);
            messenger.Register<CurveStyleChangedEvent<NoiseReductionConfigurationId>>(this, CurveStyleChanged);
            messenger.Register<OverlayConfigurationUpdatedEvent<NoiseReductionConfigurationId>>(this,
                OverlayConfigurationChangedEvent);
            messenger.Register<OverlayDataConfigurationChangedEvent>(this, GlobalConfigurationUpdated);
            messenger.Register<FittingModeUpdatedEvent<NoiseReductionConfigurationId>>(this, FittingModeChanged);
            messenger.Register<HlSplConversionChangedEvent>(this, HlSplConversionChanged);
            messenger.Register<UclPredictionChangedEvent>(this, UclPredictionChanged);
            messenger.Register<ReferencedAudiogramChangedEvent>(this, ReferencedAudiogramChanged);

            // InitializeGraph runs before SetGraphCaption, and no settings exist yet, so this
            // first caption is built from the default response type, scale and fitting mode.
            InitializeGraph();
            SetGraphCaption();
        }
        

        /// <summary>
        /// Redraws for any ear, because the referenced audiogram is looked up again from the
        /// current test on every rebuild.
        /// </summary>
        private void ReferencedAudiogramChanged(ReferencedAudiogramChangedEvent obj)
        {
            UpdateData();
        }

        /// <summary>
        /// Only a change for the ear this graph shows causes a redraw.
        /// </summary>
        private void UclPredictionChanged(UclPredictionChangedEvent ev)
        {
            if (ev.AffectedEar == EarState)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// HL curves and overlays depend on the conversion provider, so a change for this ear
        /// redraws everything.
        /// </summary>
        private void HlSplConversionChanged(HlSplConversionChangedEvent ev)
        {
            if (ev.AffectedEar == EarState)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// The global configuration is reloaded before the redraw so that the speech banana,
        /// picture, letter and severity overlays read the new data.
        /// </summary>
        private void GlobalConfigurationUpdated(OverlayDataConfigurationChangedEvent obj)
        {
            InitializeGlobalConfiguration();
            UpdateData();
        }

        /// <summary>
        /// When WYSIWYG settings are off, the overlay list from the static settings is kept
        /// unchanged.
        /// </summary>
        private void OverlayConfigurationChangedEvent(OverlayConfigurationUpdatedEvent<NoiseReductionConfigurationId> obj)
        {
            if (!UseWyswygSettings)
                return;
            _overlayVisibility = obj.OverlayConfiguration.OverlaysSelected;
            UpdateData();
        }

        /// <summary>
        /// The WYSIWYG style goes through ParseCurveStyle, which still falls back to the static
        /// setting if the event carries no style.
        /// </summary>
        private void CurveStyleChanged(CurveStyleChangedEvent<NoiseReductionConfigurationId> ev)
        {
            if (!UseWyswygSettings)
                return;
            ParseCurveStyle(ev.CurveStyle);
            UpdateData();
        }

        /// <summary>
        /// Uses the supplied style only when WYSIWYG is on and the value is not null. For example,
        /// a null style with WYSIWYG on still reads "CurveStyle" from _settings.
        /// </summary>
        private void ParseCurveStyle(CurveStyle? curveStyle)
        {
            _curveStyle = UseWyswygSettings && curveStyle != null
                ? (CurveStyle)curveStyle
                : PmmExtensions.ParseEnumSetting<CurveStyle>("CurveStyle", _settings);
        }

        /// <summary>
        /// All three ranges are replaced together. A missing part of the configuration becomes a
        /// null range through GetRange.
        /// </summary>
        private void RangeUpdated(RangeConfigurationUpdatedEvent<NoiseReductionConfigurationId> ev)
        {
            if (!UseWyswygSettings)
                return;
            _gainRange = GetRange(ev.RangeConfiguration.Gain);
            _splRange = GetRange(ev.RangeConfiguration.SPL);
            _hlRange = GetRange(ev.RangeConfiguration.HL);
            UpdateData();
        }

        /// <summary>
        /// Changing the scale can switch the Y axis between HL and SPL ranges in UpdateGraphAxes
        /// and changes how the Pure curves are converted.
        /// </summary>
        private void ScaleUpdated(ScaleConfigurationUpdatedEvent<NoiseReductionConfigurationId> ev)
        {
            if (!UseWyswygSettings)
                return;
            ParseGraphScale(ev.Scale);
            UpdateData();
        }

        /// <summary>
        /// Follows the same preference rule as ParseCurveStyle, with the static fallback read from
        /// the "Scale" setting.
        /// </summary>
        private void ParseGraphScale(Scale? scale)
        {
            _graphScale = UseWyswygSettings && scale != null
                ? (Scale)scale
                : PmmExtensions.ParseEnumSetting<Scale>("Scale", _settings);
        }

        /// <summary>
        /// The event's color set replaces the static one whole. Curve colors are looked up by curve
        /// id in AddCurvesOnGraph.
        /// </summary>
        private void CurveColorsUpdated(CurveColorChangedEvent<NoiseReductionConfigurationId> ev)
        {
            if (!UseWyswygSettings)
                return;
            _curveColors = ev.CurveColors;
            UpdateData();
        }

        /// <summary>
        /// The event carries both ears' visibility, and only the set for the ear this graph shows
        /// is kept.
        /// </summary>
        private void CurveVisibilityChanged(CurveVisibilityChangedEvent<NoiseReductionConfigurationId> ev)
        {
            if (!UseWyswygSettings)
                return;
            _curveVisibility = EarState == Ear.Left
                ? ev.CurveVisibilityLeft
                : ev.CurveVisibilityRight;
            UpdateData();
        }

        /// <summary>
        /// Both the controller id and the displayed ear must match, so events from the other ear's
        /// controller are ignored.
        /// </summary>
        private void CurrentNoiseReductionRightDataChanged(CurrentNoiseReductionChangedEvent<NoiseReductionRId> ev)
        {
            if (ev.ControllerId == _rightController.ControllerId && EarState == Ear.Right)
                UpdateData();
        }

        private void CurrentNoiseReductionLeftDataChanged(CurrentNoiseReductionChangedEvent<NoiseReductionLId> ev)
        {
            if (ev.ControllerId == _leftController.ControllerId && EarState == Ear.Left)
                UpdateData();
        }

        /// <summary>
        /// This handler is not gated on WYSIWYG. ParseFittingMode itself falls back to the static
        /// setting when WYSIWYG is off, so the redraw then uses the same mode as before.
        /// </summary>
        private void FittingModeChanged(FittingModeUpdatedEvent<NoiseReductionConfigurationId> obj)
        {
            ParseFittingMode(obj.FittingMode);
            UpdateData();
        }

        /// <summary>
        /// Initialization does exactly what a settings update does.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// The order is fixed: store the settings, parse them into fields, then redraw. UpdateData
        /// reads only the parsed fields.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        /// <summary>
        /// EarState is parsed first because ParseCurveVisibilitySettings picks the left or right
        /// WYSIWYG visibility by ear. Convert.ToBoolean turns a null setting into false, so a
        /// missing "ShowIfContent" never hides the element.
        /// </summary>
        protected override void ParseSettings()
        {
            EarState = ParseEarState(_settings, "EarKey");
            ResponseType = PmmExtensions.ParseEnumSetting<ViewModes>("ViewMode", _settings);
            XAxisCaption = _settings.GetTranslatableSetting(GRAPH_XAXIS_CAPTION_SETTING_KEY);
            YAxisCaption = _settings.GetTranslatableSetting(GRAPH_YAXIS_CAPTION_SETTING_KEY);
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting("ShowIfContent"));
            // Scale the graph will use A.K.A HL or SPL.
            ParseGraphScale(NoiseReductionConfiguration?.Scale);
            // Each range follows the same WYSIWYG-or-static preference as the curve colors, using
            // the "GainRange", "HlRange" or "SplRange" XML setting as the static value.
            _gainRange = PmmConfiguration.GetPreferredValue(GetRange(NoiseReductionConfiguration?.RangeConfiguration?.Gain),
                _settings.GetComplexXmlSetting<RangeData>("GainRange"), UseWyswygSettings);
            _hlRange = PmmConfiguration.GetPreferredValue(GetRange(NoiseReductionConfiguration?.RangeConfiguration?.HL),
                _settings.GetComplexXmlSetting<RangeData>("HlRange"), UseWyswygSettings);
            _splRange = PmmConfiguration.GetPreferredValue(GetRange(NoiseReductionConfiguration?.RangeConfiguration?.SPL),
                _settings.GetComplexXmlSetting<RangeData>("SplRange"), UseWyswygSettings);
            ParseCurveStyle(NoiseReductionConfiguration?.CurveStyle);
            ParseFittingMode(NoiseReductionConfiguration?.FittingMode);
            ParseOverlaySettings();
            // Read from the XML severity setting and wrapped for later use as the static fallback
            // in AddSeverityOverlay.
            _severityOverlayBoundaries = new SeverityOverlayPoints(_settings.GetComplexXmlSetting<SeverityOverlayBoundary[]>(NoiseReduction_SEVERITY_SETTING_KEY));
            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
        }

        /// <summary>
        /// Same preference rule as the scale and curve style, with "FittingMode" as the static key.
        /// Curves are filtered by the resulting mode.
        /// </summary>
        private void ParseFittingMode(FittingMode? fittingMode)
        {
            CurrentFittingMode = UseWyswygSettings && fittingMode != null
                ? (FittingMode)fittingMode
                : PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", _settings);
        }

        /// <summary>
        /// Picks either the WYSIWYG overlay selection or the list built from the static boolean
        /// settings.
        /// </summary>
        private void ParseOverlaySettings()
        {
            ResetOverlaySettings();

            _overlayVisibility = PmmConfiguration.GetPreferredValue<IEnumerable<OverlayType>>(
                NoiseReductionConfiguration?.OverlayConfiguration?.OverlaysSelected,
                ParseStaticOverlaySettings(), UseWyswygSettings);

            _pictureSize = Convert.ToDouble(_settings.GetDoubleSetting(NoiseReduction_GRAPH_PICTURE_SIZE_SETTING_KEY));
            _speechLetterSize =
                Convert.ToDouble(_settings.GetDoubleSetting(NoiseReduction_GRAPH_LETTER_SIZE_SETTING_KEY));
        }

        private void ResetOverlaySettings()
        {
            _overlayVisibility = new List<OverlayType>();
        }

        /// <summary>
        /// Every boolean key that reads true adds its overlay type, and null or missing keys count
        /// as false. The customized key maps to CarrierStimuli, which later switches the speech
        /// banana and letters overlays to their customized form.
        /// </summary>
        private List<OverlayType> ParseStaticOverlaySettings()
        {
            var visibility = new List<OverlayType>();
            if (GetBoolSettingValue(NoiseReduction_SHOW_REFERENCED_AUDIOGRAM_SETTING_KEY))
                visibility.Add(OverlayType.ReferenceAudiogram);
            if (GetBoolSettingValue(NoiseReduction_SHOW_UNUSABLE_AREA_SETTING_KEY))
                visibility.Add(OverlayType.UnusableArea);
            if (GetBoolSettingValue(NoiseReduction_SHOW_SPEECH_BANNANA_SETTING_KEY))
                visibility.Add(OverlayType.SpeechBanana);
            if (GetBoolSettingValue(NoiseReduction_SHOW_CUSTOMIZED_SETTING_KEY))
                visibility.Add(OverlayType.CarrierStimuli);
            if (GetBoolSettingValue(NoiseReduction_SHOW_Tinnitus_SETTING_KEY))
                visibility.Add(OverlayType.Tinnitus);
            if (GetBoolSettingValue(NoiseReduction_SHOW_PICTURE_SETTING_KEY))
                visibility.Add(OverlayType.PictureAxis);
            if (GetBoolSettingValue(NoiseReduction_SHOW_SPEECH_LETTERS_SETTING_KEY))
                visibility.Add(OverlayType.SpeechLetters);
            if (GetBoolSettingValue(NoiseReduction_SHOW_SEVERITY_SETTING_KEY))
                visibility.Add(OverlayType.SeverityAreas);

            return visibility;
        }

        private void ParseWysiwygOverlaySettings(IEnumerable<OverlayType> overlaysSelected)
        {
            _overlayVisibility = overlaysSelected;
        }

        /// <summary>
        /// Builds the static colors for all six curves from hex color settings. The hex text is
        /// converted by ColorConverterUtility.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            var clrsStatic = new CurveColors
            {
                {Curves.Curve1, ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve1Color"))},
                {Curves.Curve2, ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve2Color"))},
                {Curves.Curve3, ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve3Color"))},
                {Curves.Curve4, ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve4Color"))},
                {Curves.Curve5, ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve5Color"))},
                {Curves.Curve6, ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve6Color"))}
            };

            // Use WYSIWYG-settings if they are enabled and available. Otherwise use static configuration.
            _curveColors = PmmConfiguration.GetPreferredValue<ICurveColors>(NoiseReductionConfiguration?.CurveColors,
                clrsStatic, UseWyswygSettings);
        }

        /// <summary>
        /// Builds the static visibility for the six curves from their boolean settings. The WYSIWYG
        /// alternative is chosen by ear, like in CurveVisibilityChanged.
        /// </summary>
        private void ParseCurveVisibilitySettings()
        {
            var curveVisibility = new CurveVisibility
            {
                {
                    SettingKeyToCurve("Curve1Visibility"), PmmExtensions.GetBoolSettingValue("Curve1Visibility", _settings)
                },
                {
                    SettingKeyToCurve("Curve2Visibility"), PmmExtensions.GetBoolSettingValue("Curve2Visibility", _settings)
                },
                {
                    SettingKeyToCurve("Curve3Visibility"), PmmExtensions.GetBoolSettingValue("Curve3Visibility", _settings)
                },
                {
                    SettingKeyToCurve("Curve4Visibility"), PmmExtensions.GetBoolSettingValue("Curve4Visibility", _settings)
                },
                {
                    SettingKeyToCurve("Curve5Visibility"), PmmExtensions.GetBoolSettingValue("Curve5Visibility", _settings)
                },
                {
                    SettingKeyToCurve("Curve6Visibility"), PmmExtensions.GetBoolSettingValue("Curve6Visibility", _settings)
                }
            };

            // Use WYSIWYG-settings if they are enabled and available. Otherwise use static configuration.
            _curveVisibility = PmmConfiguration.GetPreferredValue<ICurveVisibility>(EarState == Ear.Left
                    ? NoiseReductionConfiguration?.CurveVisibilityLeft
                    : NoiseReductionConfiguration?.CurveVisibilityRight,
                curveVisibility, UseWyswygSettings);
        }

        /// <summary>
        /// A null setting counts as false, so only an explicit true enables the option.
        /// </summary>
        private bool GetBoolSettingValue(string key)
        {
            var visible = _settings.GetBooleanSetting(key);
            return visible != null && visible.Value;
        }

        #endregion

        /// <summary>
        /// Rebuilds every layer from scratch on each call. With no test for the current ear the
        /// graph stays empty, and only the print visibility is re-evaluated. The axes are updated
        /// before OverrideGraphSize because the aspect ratio depends on how many Y ticks fall
        /// inside the new range. The error message is added after every drawing step so it reflects
        /// any failure from them.
        /// </summary>
        protected override void UpdateData()
        {
            _errorMessage = string.Empty;
            Series.Clear();

            var test = GetNoiseReductionTest();

            if (test == null)
            {
                EnsureElementConditionalVisibility();
                return;
            }

            UpdateGraphAxes(test);
            // Override graph size after updating axis lengths
            OverrideGraphSize();
            AddCartesionLine();
            AddCurvesOnGraph(test);
            AddAudioGramOverlays(test.ReferencedAudiogramDataId);

            AddErrorMessage(_errorMessage);
            SetGraphCaption();
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// Draws the message in red at frequency 125, 20 units inside the lower end of the axis.
        /// For example, a non-inverted range of -33..63 puts it at -13, and an inverted range of
        /// -5..105 puts it at 85.
        /// </summary>
        private void AddErrorMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;

            var xamlContainer = new XamlSymbolViewModel(message, new SolidColorBrush(Colors.Red), 285);

            var axisPosition = IsYAxisInversed
                ? (YAxisMax) - 20
                : YAxisMin + 20;

            var xamlsymbol = new PmmSymbol(125, axisPosition, xamlContainer);

            var shape = new TextShape();
            shape.SetFormatting(Brushes.Black, 10, TextDirections.LowerLeft, true);
            shape.SetSymbols(new List<ISymbol> {xamlsymbol});

            Series.Add(shape);
        }

        /// <summary>
        /// Returns null when the ear's controller has no current data, or when EarState is neither
        /// Left nor Right.
        /// </summary>
        private NoiseReductionTest GetNoiseReductionTest()
        {
            NoiseReductionTest test = null;

            if (_leftController.CurrentNoiseReductionData != null &&
                EarState == Ear.Left)
                test = _leftController.CurrentNoiseReductionData;
            else if (_rightController.CurrentNoiseReductionData != null &&
                     EarState == Ear.Right)
                test = _rightController.CurrentNoiseReductionData;
            return test;
        }

        /// <summary>
        /// Only measurements taken in the current fitting mode are drawn, and only if their curve
        /// is marked visible. A conversion failure skips that curve, records the message and lets
        /// the loop go on to the next one.
        /// </summary>
        private void AddCurvesOnGraph(NoiseReductionTest test)
        {
            foreach (var measurement in test.Measurements
                .Where(x => x.Conditions.FittingMode == CurrentFittingMode))
            {
                if (_curveVisibility[(Curves)measurement.CurveId])
                {
                    try
                    {
                        // CurveSpline draws a spline, and any other style draws straight segments
                        // between the points.
                        var curveClr =
                            new LineShape(_curveStyle == CurveStyle.CurveSpline
                            ? CurveTypes.Spline
                            : CurveTypes.Polygonal);
                        curveClr.SetFormatting(
                            new SolidColorBrush(_curveColors[(Curves)measurement.CurveId]),
                            1, 10, null);

                        var localtion = GetGraphPoints(measurement, EarState, CurrentFittingMode);
                        curveClr.SetLine(localtion);
                        Series.Add(curveClr);
                    }
                    catch (HlSplConversionException e)
                    {
                        _errorMessage = e.Message;
                    }
                }
            }
        }

        /// <summary>
        /// Overlays are drawn only in the Pure view. The referenced audiogram is fetched only when
        /// the test names one and one of the four overlays that need it is enabled. Reference
        /// audiogram, unusable area and tinnitus then each check their own flag. Speech banana and
        /// letters receive the audiogram even when it is null, together with the CarrierStimuli
        /// flag.
        /// </summary>
        private void AddAudioGramOverlays(DateTime? referenceAudiogramDataId)
        {
            if (ResponseType == ViewModes.Pure)
            {
                Tone referencedAudiogram = null;

                if (_overlayVisibility.Any(x =>
                        x == OverlayType.ReferenceAudiogram ||
                        x == OverlayType.UnusableArea ||
                        x == OverlayType.Tinnitus ||
                        x == OverlayType.CarrierStimuli))
                {
                    if (referenceAudiogramDataId != null)
                        referencedAudiogram =
                            _referencedAudiogramSupplier.GetReferencedAudiogram(
                                referenceAudiogramDataId);
                }

                if (referencedAudiogram != null)
                {
                    AddReferenceAudiogram(referencedAudiogram);
                    AddUnusableAreaOverlay(referencedAudiogram);
                    // Tinnitus is looked up by the same audiogram id, so it is only shown when the
                    // referenced audiogram itself was found.
                    AddTinnitusOverlay(referenceAudiogramDataId);
                }

                if (_overlayVisibility.Contains(OverlayType.SpeechBanana))
                {
                    AddSpeechBananaOverlay(_overlayVisibility.Contains(OverlayType.CarrierStimuli), referencedAudiogram);
                }

                if (_overlayVisibility.Contains(OverlayType.PictureAxis))
                {
                    AddAxisPictureOverlay();
                }

                if (_overlayVisibility.Contains(OverlayType.SpeechLetters))
                {
                    AddSpeechLettersOverlay(_overlayVisibility.Contains(OverlayType.CarrierStimuli), referencedAudiogram);
                }

                if (_overlayVisibility.Contains(OverlayType.SeverityAreas))
                {
                    AddSeverityOverlay();
                }
            }
        }

        /// <summary>
        /// The overlay symbols are placed 10 units inside the lower end of the visible axis. For
        /// example, with an inverted range of -5..105 they sit at 95.
        /// </summary>
        private void AddReferenceAudiogram(Tone toneAudiogram)
        {
            if (_overlayVisibility.All(x => x != OverlayType.ReferenceAudiogram))
            {
                return;
            }

            try
            {
                // Add a little offset on the Y axis, not to overlap values
                var yAxisPosition = IsYAxisInversed ? (YAxisMax) - 10 : YAxisMin + 10;
                var referenceAudiogramOverlay = new ReferenceAudiogramOverlay();
                var audiogramOverlay = referenceAudiogramOverlay.GetOverlay(
                    _splConversionProvider,
                    _uclPredictionProvider,
                    _pmmSymbolProvider,
                    toneAudiogram,
                    EarState,
                    CurrentFittingMode,
                    Colors.Gray,
                    _graphScale,
                    yAxisPosition);

                if (audiogramOverlay != null)
                {
                    // Adding Reference Audiogram
                    foreach (var layer in audiogramOverlay)
                    {
                        Series.Add(layer);
                    }
                }
            }
            catch (HlSplConversionException ex)
            {
                _errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// The overlay receives the full Y bounds so it can fill the area across the whole visible
        /// range.
        /// </summary>
        private void AddUnusableAreaOverlay(Tone toneAudiogram)
        {
            if (_overlayVisibility.All(x => x != OverlayType.UnusableArea))
            {
                return;
            }

            try
            {
                var unusableAreaOverlay = new UnusableAreaOverlay();
                var unusableOverlay = unusableAreaOverlay.GetOverlay(_splConversionProvider, _uclPredictionProvider, toneAudiogram, YAxisMin, YAxisMax,
                    _graphScale, EarState, CurrentFittingMode, Colors.Gray);


                if (unusableOverlay != null)
                {
                    // Adding unusableOverlay
                    foreach (var layer in unusableOverlay)
                    {
                        Series.Add(layer);
                    }
                }
            }
            catch (HlSplConversionException ex)
            {
                _errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// The overlay object is created once and reused. Nothing is drawn when the supplier has no
        /// tinnitus data for the given id.
        /// </summary>
        private void AddTinnitusOverlay(DateTime? currentRearReferenceId)
        {
            if (_overlayVisibility.All(x => x != OverlayType.Tinnitus))
            {
                return;
            }

            if (_tinnitusOverlay == null)
            {
                _tinnitusOverlay = new TinnitusOverlay();
            }

            var tinnitus = _tinnitusSupplier.GetTinnitus(currentRearReferenceId);

            if (tinnitus == null)
            {
                return;
            }

            try
            {
                var tinnitusOverlay = _tinnitusOverlay.GetOverlay(_splConversionProvider,
                    EarState, CurrentFittingMode, tinnitus, _graphScale);

                Series.Add(tinnitusOverlay);
            }
            catch (HlSplConversionException ex)
            {
                _errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// The overlay points come from the global overlay configuration, and nothing is drawn when
        /// that configuration has none.
        /// </summary>
        private void AddSpeechBananaOverlay(bool showCustomized, Tone tone)
        {
            var points = GlobalConfiguration.OverlayDataConfiguration.SpeechBanana;
            if (points == null)
            {
                return;
            }

            if (_speechBananaOverlay == null)
            {
                _speechBananaOverlay = new SpeechBananaOverlay();
            }

            try
            {
                var speechBanana = _speechBananaOverlay.GetOverlay(_splConversionProvider,
                    EarState, CurrentFittingMode, points, showCustomized, tone, Colors.Gray, _graphScale, _uclPredictionProvider);

                if (speechBanana != null)
                {
                    Series.Add(speechBanana);
                }
            }
            catch (HlSplConversionException ex)
            {
                _errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// The picture provider is resolved lazily on each draw, and the pictures are scaled by the
        /// parsed picture size setting.
        /// </summary>
        private void AddAxisPictureOverlay()
        {

            var points = GlobalConfiguration.OverlayDataConfiguration.Pictures;

            if (points == null)
            {
                return;
            }

            try
            {
                var pictureProvider = _lazyResolver.Resolve<IGifPictureProvider>();
                var picturesOverlayOverlay = new PicturesOverlay();

                var picture = picturesOverlayOverlay.GetOverlay(
                    pictureProvider,
                    _splConversionProvider, EarState, CurrentFittingMode,
                    points, _graphScale, _pictureSize);

                if (picture != null)
                {
                    Series.Add(picture);
                }
            }
            catch (HlSplConversionException ex)
            {
                _errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// A new overlay is created on every redraw, and the letters are sized by the parsed letter
        /// size setting.
        /// </summary>
        private void AddSpeechLettersOverlay(bool customizedEnabled, Tone tone)
        {
            var points = GlobalConfiguration.OverlayDataConfiguration.SpeechLetters;

            if (points == null)
            {
                return;
            }

            try
            {
                var speechLettersOverlay = new SpeechLettersOverlay();
                var graphShape =
                    speechLettersOverlay.GetOverlay(_splConversionProvider, EarState, CurrentFittingMode,
                        points, _graphScale, _speechLetterSize, customizedEnabled, tone, _uclPredictionProvider);
                if (graphShape != null)
                {
                    Series.Add(graphShape);
                }
            }
            catch (HlSplConversionException ex)
            {
                _errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Chooses between the global severity data and the static boundaries parsed from the
        /// settings. YAxisMin is passed so the bands can extend to the lower axis bound.
        /// </summary>
        private void AddSeverityOverlay()
        {
            var severityPoints = PmmConfiguration.GetPreferredValue(GlobalConfiguration?.OverlayDataConfiguration?.Severity,
                _severityOverlayBoundaries, UseWyswygSettings);

            try
            {
                var severityOverlay = new SeverityOverlay();
                var graphShapes = severityOverlay.GetOverlay(_splConversionProvider, EarState, CurrentFittingMode, severityPoints, _graphScale, YAxisMin);
                if (graphShapes != null)
                {
                    foreach (var graphShape in graphShapes)
                        Series.Add(graphShape);
                }
            }
            catch (HlSplConversionException ex)
            {
                _errorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Gain view plots output minus input at each frequency, for example output 70 with input
        /// 50 gives 20. Pure view with the HTL scale converts SPL outputs to HL. Pure view with SPL
        /// plots the output directly. Any other view returns an empty list.
        /// </summary>
        private IEnumerable<ISymbol> GetGraphPoints(Measurement measurement, Ear graphEar, FittingMode fittingMode)
        {
            var result = new List<ISymbol>();

            if (ResponseType == ViewModes.Gain)
            {
                result.AddRange(measurement.Curve.Select(x => new NoiseReductionSymbol(x.Frequency, x.Output - x.Input)));
            }
            else if (ResponseType == ViewModes.Pure)
            {
                // SPL-conversion is needed for defining Y for each X (frequency)
                if (_graphScale == Scale.HTL)
                {
                    var hlData = _splConversionProvider.Spl2Hl(ToCurvePoint(measurement), graphEar, fittingMode);
                    if (hlData != null)
                    {
                        result.AddRange(hlData.Select(x => new NoiseReductionSymbol(x.Frequency, x.Level)));
                    }
                    else
                    {
                        // A null conversion result becomes an exception, which AddCurvesOnGraph
                        // catches and turns into the graph's error message.
                        throw new HlSplConversionException(Scale.SPL);
                    }
                }
                else
                { 
                    result.AddRange(measurement.Curve.Select(x => new NoiseReductionSymbol(x.Frequency, x.Output)));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for a null measurement. Otherwise each curve point becomes a
        /// frequency-as-double and output level pair, which is the SPL input for Spl2Hl.
        /// </summary>
        private IEnumerable<CurvePoint> ToCurvePoint(Measurement measurement)
        {
            if (measurement == null)
            {
                return null;
            }

            var result = new List<CurvePoint>();
            foreach (var measurementPoint in measurement.Curve)
            {
                result.Add(new CurvePoint((double)(measurementPoint.Frequency), measurementPoint.Output));
            }
            return result;
        }

        /// <summary>
        /// These are the defaults shown before any settings or data arrive. The seven minor X ticks
        /// give six horizontal intervals in GetAspectRatio, and the 350×350 size holds until
        /// OverrideGraphSize runs.
        /// </summary>
        private void InitializeGraph()
        {
            XAxisMin = 100;
            XAxisMax = 11500;
            YAxisMin = -33;
            YAxisMax = 63;
            YAxisMajorTicks = new DoubleCollection {-30, -20, -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140};
            XAxisMinorTicks = new DoubleCollection { 125, 250, 500, 1000, 2000, 4000, 8000 };
            XAxisMajorTicks = new DoubleCollection { 750, 1500, 3000, 6000, 10000 };
            GraphHeight = 350;
            GraphWidth = 350;
            IsYAxisInversed = false;

            Series = new ObservableCollection<IGraphLayer>();
        }

        /// <summary>
        /// The inversion flag is reset first so that only an HL range turns it on. A null range
        /// returns early, keeping the previous Y bounds. Both the automatic and manual paths widen
        /// the range by 5 on each side, for example a manual SPL range of 40..120 becomes 35..125.
        /// </summary>
        private void UpdateGraphAxes(NoiseReductionTest currentTest)
        {
            IsYAxisInversed = false;
            RangeData currentRange;
            RangeType graphScale = _graphRangeGenerator.GetRangeType(_graphScale, ResponseType);
            switch (graphScale)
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
                    // Range types other than HL, SPL and Gain are rejected here, before any layers
                    // are drawn.
                    throw new ArgumentOutOfRangeException();
            }

            if (currentRange == null)
            {
                return;
            }

            // Automatic range
            if (currentRange.IsAutomatic)
            {
                var yAxisRange = _graphRangeGenerator.GetAutomaticRange(_splConversionProvider, _rangeProvider, currentTest, _overlayVisibility, _curveVisibility,
                    EarState, CurrentFittingMode, _graphScale, ResponseType, graphScale, false);

                YAxisMin = yAxisRange.LowerBound - 5;
                YAxisMax = yAxisRange.UpperBound + 5;
            }

            // Manual range
            else
            {
                // Margins for Axis. Y-axis margins -> top +5, bottom -5; 
                YAxisMin = currentRange.LowerValue - 5;
                YAxisMax = currentRange.HigherValue + 5;
            }
       }

        /// <summary>
        /// A null configuration range maps to null, which UpdateGraphAxes treats as "leave the axis
        /// unchanged".
        /// </summary>
        private RangeData GetRange(PmmConfigurationModel.Interface.Range range)
        {
            if (range == null)
            {
                return null;
            }

            return new RangeData
            {
                IsAutomatic = range.IsAutomatic,
                LowerValue = range.LowerBound,
                HigherValue = range.UpperBound
            };
        }

        /// <summary>
        /// Outside the Pure view a black horizontal line at 0 spans the full X range. This is the
        /// line EnsureElementConditionalVisibility discounts when counting layers.
        /// </summary>
        private void AddCartesionLine()
        {
            if (ResponseType != ViewModes.Pure)
            {
                var pntShp = new List<PmmSymbol>();

                pntShp.Add(new PmmSymbol(XAxisMin, 0, null));
                pntShp.Add(new PmmSymbol(XAxisMax, 0, null));

                var cartesianLine = new LineShape();
                cartesianLine.SetFormatting(Brushes.Black, 1, 1, null);
                cartesianLine.SetLine(pntShp);
                Series.Add(cartesianLine);
            }
        }


        /// <summary>
        /// The element can be hidden only in print mode with ShowIfContent on. Outside the Pure
        /// view the zero line is always one layer, so one layer or fewer means nothing was drawn.
        /// In the Pure view any layer keeps the graph visible.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (ResponseType != ViewModes.Pure && Series.Count <= 1)
                    HideElement = true;

                //Only Cartesian axis exists -> graph not shown
                else if (Series.Count == 0)
                    HideElement = true;
                else
                    HideElement = false;
            }
            else
                HideElement = false;
        }

        #region Graph sizes

        /// <summary>
        /// Gets the actual height of the graph and overrides the if needed
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            // A NaN or zero observed size falls back to 220. If the fitted size comes out as zero,
            // the previous GraphWidth and GraphHeight are kept.
            var aspectRatio = GetAspectRatio();

            // Initial values
            var height = !double.IsNaN(ObservedHeight) && !ObservedHeight.Equals(0)
                    ? ObservedHeight
                    : 220;
            var width = !double.IsNaN(ObservedWidth) && !ObservedWidth.Equals(0)
                ? ObservedWidth
                : 220;

            // Size
            var availableSize = new Size(width, height);
            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                var optimalSize = GetSizeForFixedAspectRatio(aspectRatio, availableSize);

                if (optimalSize.Width.Equals(0) || optimalSize.Height.Equals(0))
                    return;

                GraphHeight = optimalSize.Height;
                GraphWidth = optimalSize.Width;
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private double GetAspectRatio()
        {
            // With the seven default minor ticks this is 6.
            var xIntervals = XAxisMinorTicks.Count - 1;

            var yIntervals = 0d;
            // Counts the major Y ticks strictly inside the range, then subtracts one to get the
            // interval count. For the default -33..63 that is 10 ticks and 9 intervals, so the
            // ratio is 2.1055 × 6 / 9 ≈ 1.40.
            foreach (var majorTick in YAxisMajorTicks)
                if (YAxisMin < majorTick && YAxisMax > majorTick)
                    yIntervals++;

            yIntervals = yIntervals - 1;

            // 2:1 Default dimensions ratio
            return 2.1055 * (xIntervals / yIntervals);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            // The 40 units of height and 50 units of width are held back for the axes, and they
            // are added back after fitting.
            var horizontalAxisHeight = Graph_BottomMargin * 2;
            var verticalAxisWidth = 50;

            // Initial values
            var innerSize = default(Size);

            // Invalid get out
            var innerWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right - verticalAxisWidth;
            // Worked example for 220×220 at a ratio of 1.40: the inner width is 220 − 25 − 50 =
            // 145 and the inner height is 220 − 25 − 40 = 155. Since 145/155 is less than the
            // ratio, the height becomes 145 / 1.40 ≈ 103, and the result is about 195×143.
            var innerHeight = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom - horizontalAxisHeight;

            // If there is too little space for the axes, an empty size is returned, and
            // OverrideGraphSize then leaves the size unchanged.
            if (innerWidth < 0 || innerHeight < 0)
                return innerSize;

            // Get the max size
            if (innerWidth / innerHeight >= aspectRatio)
            {
                innerSize.Width = innerHeight * aspectRatio;
                innerSize.Height = innerHeight;
            }
            else
            {
                innerSize.Height = innerWidth / aspectRatio;
                innerSize.Width = innerWidth;
            }

            // There is the axis left and bottom which take height/width out from the 
            // graph
            innerSize.Height += horizontalAxisHeight;
            innerSize.Width += verticalAxisWidth;

            return innerSize;
        }

        #endregion

        #region Caption

        /// <summary>
        /// The caption is the scale part followed by the response part, for example "HL Response",
        /// "SPL Response (2cc)" or "Gain (2cc)".
        /// </summary>
        private void SetGraphCaption()
        {
            var sb = new StringBuilder();
            sb.Append(GetScaleCaption());
            sb.Append(GetResponseTypeCaption());
            ViewFittingModeCaption = sb.ToString();
        }

        /// <summary>
        /// A scale prefix with a trailing space is added only in the Pure view, and only for the
        /// HTL and SPL scales.
        /// </summary>
        private string GetScaleCaption()
        {
            if (ResponseType == ViewModes.Pure)
            {
                switch (_graphScale)
                {
                    case Scale.HTL:
                        return $"{Lang.HL_Caption()} ";
                    case Scale.SPL:
                        return $"{Lang.SPL_Caption()} ";
                }
            }

            return string.Empty;
        }

        private string GetResponseTypeCaption()
        {
            switch (ResponseType)
            {
                case ViewModes.Pure:
                    return GetFittingModeCaption(Lang.Response_Caption());
                case ViewModes.Gain:
                    return GetFittingModeCaption(Lang.Gain_Caption());
            }

            return string.Empty;
        }

        /// <summary>
        /// Binaural mode keeps the bare text. Monaural mode adds the coupler caption unless the
        /// view is Pure with the HTL scale. Any other fitting mode yields an empty response part.
        /// </summary>
        private string GetFittingModeCaption(string rs)
        {
            switch (CurrentFittingMode)
            {
                case FittingMode.Binaural:
                    return $"{rs}";
                case FittingMode.Monaural:
                    return ResponseType == ViewModes.Pure && _graphScale == Scale.HTL
                        ? $"{rs}"
                        : $"{rs} {Lang.Coupler_Caption()}";
            }

            return string.Empty;
        }

        #endregion

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Texts are looked up under this class's full name in this assembly's resources. The
            /// GenerateLangText attributes on the class supply the default texts for these keys.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGraph.NoiseReductionGraphViewModel",
                typeof(NoiseReductionGraphViewModel).Assembly);

            public static string DisplayName() => GetText(nameof(DisplayName));

            public static string HL_Caption() => GetText(nameof(HL_Caption));

            public static string SPL_Caption() => GetText(nameof(SPL_Caption));

            public static string Response_Caption() => GetText(nameof(Response_Caption));

            public static string Gain_Caption() => GetText(nameof(Gain_Caption));

            public static string Coupler_Caption() => GetText(nameof(Coupler_Caption));

            /// <summary>
            /// A missing resource key throws instead of returning null, so a missing text fails
            /// when a caption or the display name is first requested.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException($"Could not find string resource with key: {key}");
                }

                return text;
            }
        }
    }
}
