/*
 * Builds the drawable layers for a single-ear DP-OAE graph in a report element, turning the
 * selected left or right DP-gram data into LineShape layers for measurement curves, historic
 * curves, normative, L1/L2 and noise-level lines, and filled polygon overlays. Display options
 * come from one of two sources: template settings stored in ReportElementSettingsVO, or, when
 * UseWyswygSetting is on, the shared DP-gram configuration model plus messenger events that change
 * single options live. Initialize must run first so that the configuration model and settings
 * exist. ParseSettings then fills the option fields, UpdateGraphAxes derives axis ranges from plot
 * position, DP type and the L1/L2 flag, and UpdateData rebuilds Series from scratch. Most change
 * paths end in UpdateData, which also recomputes HideElement for print mode.
 */
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.DpGramConfigurationModel.Interface.Events;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.Common;
using IxbeVel.Oae.DpModel.Interface.DpGram;
using IxbeVel.Oae.DpPresentation.Interface;
using IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph.DpOaeOverlays;
using IxbeVel.Oae.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph
{
    [RegisterType(typeof(IDpOaeGraphViewModel))]
	[RegisterResource("ViewModel\\DpOaeGraph\\Resources.xaml")]

    [GenerateLangText("DpOaeGraphTitle", "DP-OAE Graph")]
    [GenerateLangText("LeftEarCaption", "Left")]
    [GenerateLangText("RightEarCaption", "Right")]
    public class DpOaeGraphViewModel : ViewModelBase, IDpOaeGraphViewModel
    {
        /// <summary>
        /// Keys under which the template settings of this report element are read in ParseSettings
        /// and its helpers; the view-mode value must parse as an OaeViewMode name, and anything
        /// else falls back to Left.
        /// </summary>
        public const string DP_OAE_GRAPH_VIEW_MODE_SETTING_KEY = "DpOaeGraphViewMode";

        /// <summary>
        /// Minimum and original element sizes, exposed unchanged through the MinWidth, MinHeight,
        /// OriginalWidth and OriginalHeight properties.
        /// </summary>
        private const double MIN_WIDTH = 220;

        private const double MIN_HEIGHT = 220;

        private const double ORIGINAL_SIZE_WIDTH = 311;

        private const double ORIGINAL_SIZE_HEIGHT = 286;

        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        public const string DP_OAE_GRAPH_XAXIS_CAPTION_SETTING_KEY = "DpOaeGraphXAxisCaption";

        public const string DP_OAE_GRAPH_YAXIS_CAPTION_SETTING_KEY = "DpOaeGraphYAxisCaption";

        public const string DP_OAE_GRAPH_DP_PLOT_POSITION_SETTING_KEY = "DpPlotPosition";

        public const string DP_OAE_GRAPH_NORMATIVE_DATA_SELECTION_SETTING_KEY = "NormativeDataSelection";

        public const string DP_OAE_GRAPH_DISPLAYED_DP_SETTING_KEY = "DisplayedDp";

        /// <summary>
        /// Each overlay key holds a boolean that ParseOverlaySelectionSettings copies into the
        /// matching OverlayConfiguration flag.
        /// </summary>
        public const string DP_OAE_OVERLAY_SELECTION_SETTING_KEY = "DpOaeOverlaySelection";
        public const string DP_OAE_OVERLAY_NORMATIVEDATA_SETTING_KEY = "DpOaeNormativeDataOverlay";
        public const string DP_OAE_OVERLAY_L1L2_SETTING_KEY = "DpOaeL1L2Overlay";
        public const string DP_OAE_OVERLAY_NOISE_FLOOR_SETTING_KEY = "DpOaeNOiseFloorOverlay";
        public const string DP_OAE_OVERLAY_ONE_STANDARD_DEVIATION_SETTING_KEY = "DpOaeOneStandardDeviationOverlay";
        public const string DP_OAE_OVERLAY_TWO_STANDARD_DEVIATION_SETTING_KEY = "DpOaeTwoStandardDeviationOverlay";
        public const string DP_OAE_OVERLAY_INTERNAL_NOISE_LEVEL_SETTING_KEY = "DpOaeInternalNoiseLevelOverlay";
        public const string DP_OAE_OVERLAY_SHOW_HISTORIC_DATA_SETTING_KEY = "DpOaeShowHistoricDataOverlay";

        /// <summary>
        /// Each colour key holds a colour string that GetBrushFromHexValue converts; an empty value
        /// turns into a transparent colour for that curve.
        /// </summary>
        public const string DP_OAE_CURVE1_COLOR_SETTING_KEY = "DpOaeCurve1Color";

        public const string DP_OAE_CURVE2_COLOR_SETTING_KEY = "DpOaeCurve2Color";

        public const string DP_OAE_CURVE3_COLOR_SETTING_KEY = "DpOaeCurve3Color";

        public const string DP_OAE_CURVE4_COLOR_SETTING_KEY = "DpOaeCurve4Color";

        public const string DP_OAE_CURVE5_COLOR_SETTING_KEY = "DpOaeCurve5Color";

        public const string DP_OAE_CURVE6_COLOR_SETTING_KEY = "DpOaeCurve6Color";

        /// <summary>
        /// Visibility keys for the six curves, mapped to DpCurve values by SettingKeyToCurve.
        /// </summary>
        public const string CURVE1_VISIBILITY_SETTING_KEY = "Curve1Visibility";
        public const string CURVE2_VISIBILITY_SETTING_KEY = "Curve2Visibility";
        public const string CURVE3_VISIBILITY_SETTING_KEY = "Curve3Visibility";
        public const string CURVE4_VISIBILITY_SETTING_KEY = "Curve4Visibility";
        public const string CURVE5_VISIBILITY_SETTING_KEY = "Curve5Visibility";
        public const string CURVE6_VISIBILITY_SETTING_KEY = "Curve6Visibility";

        public const string DP_OAE_GRPAH_NORM_DATA = "DpGraphNormData";

        #region dependencies
        /// <summary>
        /// Sources of the currently selected left and right DP-gram data; UpdateData reads only the
        /// one that matches DpOaeGraphViewMode.
        /// </summary>
        private readonly ICurrentDpController<DpGramLId> _currentDpGramLeftController;
        private readonly ICurrentDpController<DpGramRId> _currentDpGramRightController;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly IDpSymbolProvider _symbolProvider;
        private ILogger _logger;
        #endregion

        #region fields
        /// <summary>
        /// Template settings from the last Initialize or SettingsUpdated call; ParseSettings and
        /// PrintConditionChanged read them, so they must have been set before either runs.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Null until settings or an event provide a value; Frequency then plots at F2 and
        /// FrequencyRange uses its default range.
        /// </summary>
        private DpPlotPosition? _dpPlotPosition;
        private NormativeData _normativeData;
        private INormativeDataProvider _normativeDataProvider;
        private IDpCurveColors _curveColors;
        private DpType _dpType;
        private double _symbolSize;
        /// <summary>
        /// Polygon overlays created once in the constructor; UpdatePolygonalOverlayConfiguration
        /// pushes the current plot position, DP type and overlay flags into each of them.
        /// </summary>
        private List<DpOaeOverlays.IDpOaeOverlay> _overlays;
        private IDpGramConfigurationModel _configurationModel;
        /// <summary>
        /// Per-curve visibility for the displayed ear; when null, IsCurveVisible treats every curve
        /// as visible.
        /// </summary>
        private IDpCurveVisibility _curveVisibility;
        private OverlayConfiguration _overlayConfiguration;
        private string _normativeDataSelection;
        private DpPointSymbolType? _symbolType;
        /// <summary>
        /// Repositories of stored DP-gram sessions, read only by AddHistoricCurves to draw earlier
        /// sessions.
        /// </summary>
        private IDpRepository<DpGramLId> _repositoryL;
        private IDpRepository<DpGramRId> _repositoryR;
        /// <summary>
        /// One updater per ear, so that a change to either selected data model triggers a redraw.
        /// </summary>
        private ViewModelUpdater _viewModelUpdaterLeft;
        private ViewModelUpdater _viewModelUpdaterRight;
        #endregion

        public Guid InstanceId { get; private set; }
        public double MinWidth => MIN_WIDTH;
        public double MinHeight => MIN_HEIGHT;
        public double OriginalWidth => ORIGINAL_SIZE_WIDTH;
        public double OriginalHeight => ORIGINAL_SIZE_HEIGHT;

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang {
            /// <summary>
            /// Looks up the localized captions by key; GetString throws instead of returning null,
            /// so a missing resource entry fails loudly at the first caption request.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm =
                new global::System.Resources.ResourceManager("IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph.DpOaeGraphViewModel", typeof(DpOaeGraphViewModel).Assembly);

            public static string DpOaeGraphTitle() => GetString("DpOaeGraphTitle");

            public static string LeftEarCaption() => GetString("LeftEarCaption");

            public static string RightEarCaption() => GetString("RightEarCaption");

            private static string GetString(string key)
            {
                var value = _rm.GetString(key);
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }

                return value;
            }
        }
        public string DisplayName => Lang.DpOaeGraphTitle();
		
		/// <summary>
		/// Mirrors the L1OrL2 overlay flag; UpdateGraphAxes reads it to widen the frequency range
		/// and raise the level axis.
		/// </summary>
		public bool L1L2Enabled
		{
			get { return GetValue<bool>(); }
			private set { SetValue(value); }
		}
		
		public string XAxisCaption
		{
			get { return GetValue<string>(); }
			private set { SetValue(value); }
		}
		
		public string YAxisCaption
		{
			get { return GetValue<string>(); }
			private set { SetValue(value); }
		}
		
		/// <summary>
		/// Axis limits are set only by UpdateGraphAxes; YAxisMin is also the baseline that closes
		/// the polygon overlays.
		/// </summary>
		public double XAxisMin
		{
			get { return GetValue<double>(); }
			private set { SetValue(value); }
		}
		
		public double XAxisMax
		{
			get { return GetValue<double>(); }
			private set { SetValue(value); }
		}
		
		public double YAxisMin
		{
			get { return GetValue<double>(); }
			private set { SetValue(value); }
		}
		
		public double YAxisMax
		{
			get { return GetValue<double>(); }
			private set { SetValue(value); }
		}
		
		public DoubleCollection XAxisMinorTicks
		{
			get { return GetValue<DoubleCollection>(); }
			private set { SetValue(value); }
		}
		
		public DoubleCollection XAxisMajorTicks
		{
			get { return GetValue<DoubleCollection>(); }
			private set { SetValue(value); }
		}
		
		public OaeViewMode DpOaeGraphViewMode
		{
			get { return GetValue<OaeViewMode>(); }
			private set { SetValue(value); }
		}
		
		/// <summary>
		/// Layers bound to the graph; UpdateData clears the collection and refills it in place
		/// rather than replacing it.
		/// </summary>
		public ObservableCollection<IGraphLayer> Series
		{
			get { return GetValue<ObservableCollection<IGraphLayer>>(); }
			private set { SetValue(value); }
		}
		
		/// <summary>
		/// Tests of the currently displayed ear, or null when no data is selected; overlay builders
		/// and VerifyConditionalDisplay depend on it.
		/// </summary>
		public ReadOnlyCollection<DpTest> Tests
		{
			get { return GetValue<ReadOnlyCollection<DpTest>>(); }
			private set { SetValue(value); }
		}
		
		public string EarCaption
		{
			get { return GetValue<string>(); }
			private set { SetValue(value); }
		}
		
		/// <summary>
		/// When true, the configuration model and live events drive the display; when false, only
		/// template settings are used and the event handlers return at once.
		/// </summary>
		public bool UseWyswygSetting
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}
		
		public bool IsPrintMode
		{
			get { return GetValue<bool>(); }
			// Switching print mode re-evaluates whether the element is hidden, based on the tests
			// loaded at that moment; UpdateData re-evaluates it when the tests change.
			private set { SetValue(value); VerifyConditionalDisplay(); }
		}
		
		/// <summary>
		/// When set, print mode hides the element if no visible curve has data; see
		/// VerifyConditionalDisplay.
		/// </summary>
		public bool ShowIfContent
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}
		
		/// <summary>
		/// Output of VerifyConditionalDisplay; only written here, never read back by this class.
		/// </summary>
		public bool HideElement
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

        /// <summary>
        /// Ratio of F2 to F1 used only to derive the axis range; for example, F2 = 500 gives F1 =
        /// 500 / 1.22 ≈ 409.8.
        /// </summary>
        double f2F1Ratio = 1.22;

        public DpOaeGraphViewModel(ICurrentDpController<DpGramLId> currentDpGramLeftController, 
			ICurrentDpController<DpGramRId> currentDpGramRightController, 
			IGUIMessenger messenger, 
			IDpSymbolProvider symbolProvider, 
			IConfigurationRepository<ViewSettingsCategory> configurationRepository, 
			ILogger logger, 
			INormativeDataProvider normativeDataProvider,
			IDpRepository<DpGramLId> repositoryL, 
			IDpRepository<DpGramRId> repositoryR)
        {
            _currentDpGramLeftController = currentDpGramLeftController;
            _currentDpGramRightController = currentDpGramRightController;
            _symbolProvider = symbolProvider;
            _configurationRepository = configurationRepository;
            _logger = logger;
            _normativeDataProvider = normativeDataProvider;
            _repositoryL = repositoryL;
            _repositoryR = repositoryR;

            // Each configuration event replaces one option and redraws, but only while
            // UseWyswygSetting is true.
            messenger.Register<DpCurveVisibilityChangedEvent>(this, DpCurveVisibilityChanged);
            messenger.Register<DpCurveColorChangedEvent>(this, DpCurveColorConfigurationChanged);
            messenger.Register<DpGraphDisplayDpUpdatedEvent>(this, DpGraphDisplayDpUpdated);
            messenger.Register<DpGraphNormativeDataUpdatedEvent>(this, DpGraphNormativeDataUpdated);
            messenger.Register<DpGraphOverlayDataUpdatedEvent>(this, DpGraphOverlayDataUpdated);
            messenger.Register<DpGraphPlotPositionUpdatedEvent>(this, DpGraphPlotPositionUpdated);
            messenger.Register<DpGramSymbolTypeUpdatedEvent>(this, DpGramSymbolConfigurationUpdated);

            // Both ears are watched no matter which one is shown; UpdateData decides which data to
            // use.
            _viewModelUpdaterLeft = new ViewModelUpdater(messenger);
            _viewModelUpdaterLeft?.RegisterUpdatesOnSelectedDataModel<DpGramLId>(CurrentDpLeftDataChanged, _currentDpGramLeftController);

            _viewModelUpdaterRight = new ViewModelUpdater(messenger);
            _viewModelUpdaterRight?.RegisterUpdatesOnSelectedDataModel<DpGramRId>(CurrentDpRightDataChanged, _currentDpGramRightController);

            InstanceId = Guid.NewGuid();
            
            // Start showing the left ear with fixed defaults; ParseSettings overwrites the mode
            // and caption once settings arrive.
            DpOaeGraphViewMode = OaeViewMode.Left;
            EarCaption = GetEarCaption(DpOaeGraphViewMode);
            _normativeDataSelection = "Gorga 65/55";
            Series = new ObservableCollection<IGraphLayer>();
            _symbolSize = 8; 

            // Overlays must exist before UpdatePolygonalOverlayConfiguration or a redraw walks the
            // _overlays list.
            InitializeOverlays();
            UpdateGraphAxes();

            // A change in the symbol set rebuilds all layers so that every point picks up the new
            // symbols.
            System.Windows.WeakEventManager<IDpSymbolProvider, EventArgs>.AddHandler(_symbolProvider, nameof(_symbolProvider.SymbolsUpdated), _symbolProvider_SymbolsUpdated);
            _symbolProvider.SymbolsUpdated += _symbolProvider_SymbolsUpdated;
        }

        private void _symbolProvider_SymbolsUpdated(object sender, EventArgs e)
        {
            UpdateData();
        }

        /// <summary>
        /// Fetches the configuration model first, because ParseSettings, reached through
        /// SettingsUpdated, checks it to choose between WYSIWYG and template options.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            _configurationModel =
                _configurationRepository.GetConfigurationModel(DpGramConfigurationId.UniqueId) as
                    IDpGramConfigurationModel;
            SettingsUpdated(settings);
            UpdateGraphAxes();
        }

        /// <summary>
        /// Stores the new point symbol type, which the symbol provider receives for every
        /// measurement and historic point on the next redraw.
        /// </summary>
        private void DpGramSymbolConfigurationUpdated(DpGramSymbolTypeUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }

            _symbolType = ev.SymbolType;

            UpdateData();
        }

        /// <summary>
        /// ShowIfContent is parsed before UpdateData, so the VerifyConditionalDisplay call at the
        /// end of the redraw already uses the new value.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseShowIFContentSettings(_settings);
            ParseSettings();
            UpdateData();
        }

		private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            // The raw setting goes through Convert.ToBoolean, so a null result reads as false.
            ShowIfContent = Convert.ToBoolean(settings
                .GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void CurrentDpRightDataChanged(EventBase<DpGramRId> ev)
        {
            UpdateData();
        }

        private void CurrentDpLeftDataChanged(EventBase<DpGramLId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// The event carries both ears; only the map for the ear on display is kept, so switching
        /// the view mode later needs a fresh parse to pick the other map.
        /// </summary>
        private void DpCurveVisibilityChanged(DpCurveVisibilityChangedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }

            if (DpOaeGraphViewMode == OaeViewMode.Left)
            _curveVisibility = ev.CurveVisibilityLeft;
            else
            {
                _curveVisibility = ev.CurveVisibilityRight;
            }

            UpdateData();
        }

        /// <summary>
        /// Plot position changes the x positions of points and the frequency range, so the overlays
        /// and axes are updated before the redraw that uses them.
        /// </summary>
        private void DpGraphPlotPositionUpdated(DpGraphPlotPositionUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }

            _dpPlotPosition = ev.PlotPosition;
            UpdatePolygonalOverlayConfiguration();
            UpdateGraphAxes();

            UpdateData();
        }

        /// <summary>
        /// The L1/L2 flag widens the axes, and the polygon overlays take their enabled state from
        /// this configuration, so both are refreshed before redrawing.
        /// </summary>
        private void DpGraphOverlayDataUpdated(DpGraphOverlayDataUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }

            _overlayConfiguration = ev.OverlayConfiguration;
            L1L2Enabled = _overlayConfiguration.L1OrL2;
            UpdatePolygonalOverlayConfiguration();
            UpdateGraphAxes();

            UpdateData();
        }

        private void DpGraphNormativeDataUpdated(DpGraphNormativeDataUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }

            _normativeData = ev.NormativeData;

            UpdateData();
        }

        /// <summary>
        /// The event value is mapped to DpType by its name, ignoring case; a name with no DpType
        /// match falls back to F2minusF1.
        /// </summary>
        private void DpGraphDisplayDpUpdated(DpGraphDisplayDpUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }

            if (!Enum.TryParse(ev.DisplayDp.ToString(), true, out _dpType))
            {
                _dpType = DpType.F2minusF1;
            }

            // Axes must be recomputed before UpdateData, because the polygon overlays close their
            // shape at YAxisMin.
            UpdatePolygonalOverlayConfiguration();
            UpdateGraphAxes();

            UpdateData();
        }

        private void DpCurveColorConfigurationChanged(DpCurveColorChangedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }

            _curveColors = ev.CurveColors;
            UpdateData();
        }

        /// <summary>
        /// Exactly three polygon overlays: noise floor and one and two standard deviations, each
        /// drawn only when its IsEnbled flag is set.
        /// </summary>
        private void InitializeOverlays()
        {
            _overlays = new List<DpOaeOverlays.IDpOaeOverlay>
            {
                new NoiseFloorOverlay(_configurationRepository),
                new OneStandardDeviationOverlay(_configurationRepository),
                new TwoStandardDeviationOverlay(_configurationRepository),
            };
        }

        /// <summary>
        /// The view mode and axis captions always come from the template settings; the remaining
        /// options come from the configuration model only when WYSIWYG is on and every required
        /// part of that model is present.
        /// </summary>
        private void ParseSettings()
        {
            var savedViewMode = _settings.GetStringSetting(DP_OAE_GRAPH_VIEW_MODE_SETTING_KEY);

            DpOaeGraphViewMode = Enum.TryParse(savedViewMode, out OaeViewMode temp)
                ? temp
                : OaeViewMode.Left;

            EarCaption = GetEarCaption(DpOaeGraphViewMode);

            ParseAxisCaptions();

            if (UseWyswygSetting && IsConfigurationModelPropertiesNotNull())
            {
                ParseWysiwygElementSettings();
            }
            else
            {
                ParseTemplateSettings();
            }

            // Refreshing overlays and axes last means they see whichever option source was just
            // parsed.
            UpdatePolygonalOverlayConfiguration();
            UpdateGraphAxes();
        }

        /// <summary>
        /// True when at least one of the two visibility maps exists and the plot position, overlay
        /// configuration, display DP, colours, normative data and symbol type are all non-null; one
        /// missing part sends ParseSettings to the template path.
        /// </summary>
        private bool IsConfigurationModelPropertiesNotNull()
        {
            return (_configurationModel?.DpGramConfiguration?.CurveVisibilityLeft != null ||
                     _configurationModel?.DpGramConfiguration?.CurveVisibilityRight != null) &&
                    _configurationModel?.DpGramConfiguration?.DpPlotPosition != null &&
                    _configurationModel?.DpGramConfiguration?.OverlayConfiguration != null &&
                    _configurationModel?.DpGramConfiguration?.DisplayDp != null &&
                    _configurationModel?.DpGramConfiguration?.CurveColors != null &&
                    _configurationModel?.DpGramConfiguration?.NormativeDataConfiguration != null &&
                    _configurationModel?.SymbolConfiguration?.DpPointSymbolType != null;
        }

        private void ParseWysiwygElementSettings()
        {
            // Reached from ParseSettings only after IsConfigurationModelPropertiesNotNull, so the
            // overlay configuration and display DP read below are non-null there; if the model
            // itself is missing, the template settings are used instead.
            if (_configurationModel != null && _configurationModel.DpGramConfiguration != null)
            {
                if (DpOaeGraphViewMode == OaeViewMode.Left)
                    _curveVisibility = _configurationModel.DpGramConfiguration.CurveVisibilityLeft;
                else
                {
                    _curveVisibility = _configurationModel.DpGramConfiguration.CurveVisibilityRight;
                }

                _dpPlotPosition = _configurationModel.DpGramConfiguration.DpPlotPosition;
                L1L2Enabled = _configurationModel.DpGramConfiguration.OverlayConfiguration.L1OrL2;

                if (!Enum.TryParse(_configurationModel.DpGramConfiguration.DisplayDp.ToString(), true, out _dpType))
                {
                    _dpType = DpType.F2minusF1;
                }

                _curveColors = _configurationModel.DpGramConfiguration.CurveColors;
                _overlayConfiguration = _configurationModel.DpGramConfiguration.OverlayConfiguration;
                _normativeData = _configurationModel.DpGramConfiguration.NormativeDataConfiguration;

                if (_configurationModel.SymbolConfiguration != null)
                {
                    _symbolType = _configurationModel.SymbolConfiguration.DpPointSymbolType;
                }
                else
                {
                    _logger.WriteError("Symbol Configuration is null.");
                }

                return;
            }

            ParseTemplateSettings();
        }

        /// <summary>
        /// Each enum option falls back on a missing or unparsable value: DP type to F2minusF1, plot
        /// position to NonAligned.
        /// </summary>
        private void ParseTemplateSettings()
        {
            var savedDisplayDp = _settings.GetStringSetting(DP_OAE_GRAPH_DISPLAYED_DP_SETTING_KEY);
            _dpType = Enum.TryParse(savedDisplayDp, out DpType temp) ? temp : DpType.F2minusF1;

            var savedDpPlotPosition = _settings.GetStringSetting(DP_OAE_GRAPH_DP_PLOT_POSITION_SETTING_KEY);
            _dpPlotPosition = Enum.TryParse(savedDpPlotPosition, out DpPlotPosition temp2) ? temp2 : DpPlotPosition.NonAligned;

            _normativeDataSelection = _settings.GetStringSetting(DP_OAE_GRAPH_NORMATIVE_DATA_SELECTION_SETTING_KEY);
            // The name is looked up first; only a non-empty name that the provider does not know
            // falls back to normative data stored as XML under the same key.
            _normativeData = _normativeDataProvider.GetNormativeDataByName(_normativeDataSelection);

            if (!string.IsNullOrEmpty(_normativeDataSelection) && _normativeData == null)
            {
                _normativeData =
                    _settings.GetComplexXmlSetting<NormativeData>(DP_OAE_GRAPH_NORMATIVE_DATA_SELECTION_SETTING_KEY);
            }

            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
            ParseOverlaySelectionSettings();
        }

        /// <summary>
        /// Clearing Series and Tests first means that with no current data for the shown ear the
        /// graph is left empty and the element can be hidden in print mode.
        /// </summary>
        private void UpdateData()
        {
            Series.Clear();
            Tests = null;

            switch (DpOaeGraphViewMode)
            {
                case OaeViewMode.Left:
                    if (_currentDpGramLeftController.CurrentDpData != null)
                    {
                        Tests = _currentDpGramLeftController.CurrentDpData.Tests;
                        GetAndAddOverlaysToSeries();
                    }
                    break;
                case OaeViewMode.Right:
                    if (_currentDpGramRightController.CurrentDpData != null)
                    {
                        Tests = _currentDpGramRightController.CurrentDpData.Tests;
                        GetAndAddOverlaysToSeries();
                    }
                    break;
            }

            VerifyConditionalDisplay();
        }

        /// <summary>
        /// Adds the normative line only when the overlay is switched on, normative data is set, at
        /// least one test curve is visible, and all tests share one L1/L2 setup that the provider
        /// accepts for that data.
        /// </summary>
        private void AddNormativeOverlay()
        {
            if (_overlayConfiguration != null && _overlayConfiguration.NormativeData && _normativeData != null)
            {
                if (Tests == null || !Tests.Any(a => IsCurveVisible(a.CurveId)))
                {
                    return;
                }

                var dpGramMeasurementSetup = GetDpGramMeasurementSetup();

                if (dpGramMeasurementSetup != null && _normativeDataProvider.IsNormativeOverlayValidForMeasurement(_normativeData, dpGramMeasurementSetup))
                {
                    // A half-transparent light grey brush serves as both stroke and fill of the
                    // normative layer.
                    var normOverlayColor = new SolidColorBrush(Colors.LightGray);
                    normOverlayColor.Opacity = 0.5;

                    var normLine = new LineShape();
                    normLine.SetFormatting(normOverlayColor, 1, 0, normOverlayColor);
                    normLine.SetLine(_normativeDataProvider.GetNormativeDataOverlay(_normativeData, dpGramMeasurementSetup, _dpPlotPosition));
                    Series.Add(normLine);
                }
            }
        }

        /// <summary>
        /// Returns the first test's setup only when every test of the shown ear has the same L1 and
        /// L2; for example, tests at 65/55 and 65/55 return the first setup, while 65/55 and 70/60
        /// return null and suppress the normative overlay.
        /// </summary>
        private DpGramMeasurementSetup GetDpGramMeasurementSetup()
        {
            if (DpOaeGraphViewMode == OaeViewMode.Left &&
                _currentDpGramLeftController != null &&
                _currentDpGramLeftController.CurrentDpData != null &&
                _currentDpGramLeftController.CurrentDpData.Tests != null &&
                _currentDpGramLeftController.CurrentDpData.Tests.Count > 0)
            {
                var firstTestSetup = (DpGramMeasurementSetup)_currentDpGramLeftController.CurrentDpData.Tests[0].MeasurementSetup;

                if (_currentDpGramLeftController.CurrentDpData.Tests
                        .All(f => (f.MeasurementSetup as DpGramMeasurementSetup).L1 == firstTestSetup.L1 && (f.MeasurementSetup as DpGramMeasurementSetup).L2 == firstTestSetup.L2))
                {
                    return firstTestSetup;
                }
            }

            if (DpOaeGraphViewMode == OaeViewMode.Right &&
                _currentDpGramRightController != null &&
                _currentDpGramRightController.CurrentDpData != null &&
                _currentDpGramRightController.CurrentDpData.Tests != null &&
                _currentDpGramRightController.CurrentDpData.Tests.Count > 0)
            {
                var firstTestSetup = (DpGramMeasurementSetup)_currentDpGramRightController.CurrentDpData.Tests[0].MeasurementSetup;

                if (_currentDpGramRightController.CurrentDpData.Tests
                        .All(f => (f.MeasurementSetup as DpGramMeasurementSetup).L1 == firstTestSetup.L1 && (f.MeasurementSetup as DpGramMeasurementSetup).L2 == firstTestSetup.L2))
                {
                    return firstTestSetup;
                }
            }

            return null;
        }

        /// <summary>
        /// An empty caption becomes null rather than an empty string.
        /// </summary>
        private void ParseAxisCaptions()
        {
            var yAxisCaption = _settings.GetTranslatableSetting(DP_OAE_GRAPH_YAXIS_CAPTION_SETTING_KEY);
            YAxisCaption = !string.IsNullOrEmpty(yAxisCaption) ? yAxisCaption : null;

            var xAxisCaption = _settings.GetTranslatableSetting(DP_OAE_GRAPH_XAXIS_CAPTION_SETTING_KEY);
            XAxisCaption = !string.IsNullOrEmpty(xAxisCaption) ? xAxisCaption : null;
        }

        /// <summary>
        /// Rebuilt from scratch on every template parse; a visibility setting that is missing
        /// converts to false and hides that curve.
        /// </summary>
        private void ParseCurveVisibilitySettings()
        {
            _curveVisibility = new DpCurveVisibility();
            _curveVisibility.Add(SettingKeyToCurve(CURVE1_VISIBILITY_SETTING_KEY),
                Convert.ToBoolean(_settings.GetBooleanSetting(CURVE1_VISIBILITY_SETTING_KEY)));

            _curveVisibility.Add(SettingKeyToCurve(CURVE2_VISIBILITY_SETTING_KEY),
                Convert.ToBoolean(_settings.GetBooleanSetting(CURVE2_VISIBILITY_SETTING_KEY)));

            _curveVisibility.Add(SettingKeyToCurve(CURVE3_VISIBILITY_SETTING_KEY),
                Convert.ToBoolean(_settings.GetBooleanSetting(CURVE3_VISIBILITY_SETTING_KEY)));

            _curveVisibility.Add(SettingKeyToCurve(CURVE4_VISIBILITY_SETTING_KEY),
                Convert.ToBoolean(_settings.GetBooleanSetting(CURVE4_VISIBILITY_SETTING_KEY)));
                
            _curveVisibility.Add(SettingKeyToCurve(CURVE5_VISIBILITY_SETTING_KEY),
                    Convert.ToBoolean(_settings.GetBooleanSetting(CURVE5_VISIBILITY_SETTING_KEY)));
                
            _curveVisibility.Add(SettingKeyToCurve(CURVE6_VISIBILITY_SETTING_KEY),
                    Convert.ToBoolean(_settings.GetBooleanSetting(CURVE6_VISIBILITY_SETTING_KEY)));
        }

        private void ParseCurveColorSettings()
        {
            var curve1Color = _settings.GetColorSetting(DP_OAE_CURVE1_COLOR_SETTING_KEY);
            var curve2Color = _settings.GetColorSetting(DP_OAE_CURVE2_COLOR_SETTING_KEY);
	        var curve3Color = _settings.GetColorSetting(DP_OAE_CURVE3_COLOR_SETTING_KEY);
	        var curve4Color = _settings.GetColorSetting(DP_OAE_CURVE4_COLOR_SETTING_KEY);
	        var curve5Color = _settings.GetColorSetting(DP_OAE_CURVE5_COLOR_SETTING_KEY);
	        var curve6Color = _settings.GetColorSetting(DP_OAE_CURVE6_COLOR_SETTING_KEY);
            _curveColors = new CurveColors();

            _curveColors.Add(DpCurve.Curve1, GetBrushFromHexValue(curve1Color));
            _curveColors.Add(DpCurve.Curve2, GetBrushFromHexValue(curve2Color));
	        _curveColors.Add(DpCurve.Curve3, GetBrushFromHexValue(curve3Color));
	        _curveColors.Add(DpCurve.Curve4, GetBrushFromHexValue(curve4Color));
	        _curveColors.Add(DpCurve.Curve5, GetBrushFromHexValue(curve5Color));
	        _curveColors.Add(DpCurve.Curve6, GetBrushFromHexValue(curve6Color));
        }

        /// <summary>
        /// Any key other than the six visibility keys maps to Curve6.
        /// </summary>
        private DpCurve SettingKeyToCurve(string boolSettingEditorItem)
        {
            switch (boolSettingEditorItem)
            {
                case CURVE1_VISIBILITY_SETTING_KEY:
                    return DpCurve.Curve1;
                case CURVE2_VISIBILITY_SETTING_KEY:
                    return DpCurve.Curve2;
                case CURVE3_VISIBILITY_SETTING_KEY:
                    return DpCurve.Curve3;
                case CURVE4_VISIBILITY_SETTING_KEY:
                    return DpCurve.Curve4;
                case CURVE5_VISIBILITY_SETTING_KEY:
                    return DpCurve.Curve5;
                case CURVE6_VISIBILITY_SETTING_KEY:
                    return DpCurve.Curve6;
                default:
                    return DpCurve.Curve6;
            }
        }

        /// <summary>
        /// Returns a Color, not a brush, despite the name; an unparsable non-empty string makes
        /// ColorConverter.ConvertFromString throw.
        /// </summary>
        private Color GetBrushFromHexValue(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                return Colors.Transparent;
            }

            return (Color)ColorConverter.ConvertFromString(hexString);
        }

        /// <summary>
        /// Replaces any configuration that came from events with a fresh one built only from the
        /// template flags.
        /// </summary>
        private void ParseOverlaySelectionSettings()
        {
            _overlayConfiguration = new OverlayConfiguration();

            _overlayConfiguration.NormativeData = GetBooleanSettingValue(DP_OAE_OVERLAY_NORMATIVEDATA_SETTING_KEY);
            _overlayConfiguration.L1OrL2 = GetBooleanSettingValue(DP_OAE_OVERLAY_L1L2_SETTING_KEY);
            _overlayConfiguration.NoiseFloor = GetBooleanSettingValue(DP_OAE_OVERLAY_NOISE_FLOOR_SETTING_KEY);
            _overlayConfiguration.OneStandardDeviation = GetBooleanSettingValue(DP_OAE_OVERLAY_ONE_STANDARD_DEVIATION_SETTING_KEY);
            _overlayConfiguration.TwoStandardDeviation = GetBooleanSettingValue(DP_OAE_OVERLAY_TWO_STANDARD_DEVIATION_SETTING_KEY);
            _overlayConfiguration.InternalNoiseLevel = GetBooleanSettingValue(DP_OAE_OVERLAY_INTERNAL_NOISE_LEVEL_SETTING_KEY);
            _overlayConfiguration.ShowHistoricData = GetBooleanSettingValue(DP_OAE_OVERLAY_SHOW_HISTORIC_DATA_SETTING_KEY);

            L1L2Enabled = _overlayConfiguration.L1OrL2;
        }

        private bool GetBooleanSettingValue(string settingKey)
        {
            return Convert.ToBoolean(
                _settings.GetBooleanSetting(settingKey));
        }

        /// <summary>
        /// Layers are added in a fixed order: normative, L1, L2, measurement and historic curves,
        /// polygon overlays, then internal noise level.
        /// </summary>
        private void GetAndAddOverlaysToSeries()
        {
            if (Tests == null || Tests.Count == 0)
            {
                return;
            }

            AddNormativeOverlay();
            GetAndAddL1L2OverlayToSeries(DpOaeOverlay.L1);
            GetAndAddL1L2OverlayToSeries(DpOaeOverlay.L2);
            GetAndAddMeasurementOverlay();
            GetAndAddPolygonOverlaysToSeries();
            GetAndAddInternalNoiseLevelOverlayToSeries();
        }

        private void GetAndAddMeasurementOverlay()
        {
            if (_overlayConfiguration == null)
            {
                return;
            }

            AddMeasurementCurves();
            AddHistoricCurves();
        }

        /// <summary>
        /// One line per visible test, with stroke width 2, coloured by curve id; each point's x and
        /// y come from Frequency and Level, so they follow the current plot position and DP type.
        /// </summary>
        public void AddMeasurementCurves()
        {
            foreach (var dpTest in Tests)
            {
                if (IsCurveVisible(dpTest.CurveId))
                {
                    var color = GetColorForTest(dpTest.CurveId);

                    var gLine = new LineShape();
                    gLine.SetFormatting(color, 2, _symbolSize);

                    Ear ear = DpOaeGraphViewMode == OaeViewMode.Left ? Ear.L : Ear.R;
                    var symbolColor = GetColorForTest(dpTest.CurveId);
                    gLine.SetLine(dpTest.DpPoints.Select(x => _symbolProvider.GetMeasurementSymbol(Frequency(x), Level(x), ear, dpTest.CurveId, x.DpPointResult, _symbolType, symbolColor)));

                    Series.Add(gLine);
                }
            }
        }

        /// <summary>
        /// Descriptors are sorted by key, and the counter starts at their count minus one, so the
        /// one with the highest key is never drawn. With three descriptors the counter runs 2, 1,
        /// 0, drawing the first two and skipping the third; a single descriptor draws nothing.
        /// </summary>
        public void AddHistoricCurves()
        {
            if (_overlayConfiguration.ShowHistoricData)
            {
                if (DpOaeGraphViewMode == OaeViewMode.Left)
                {
                    var sortedTests = _repositoryL.GetDescriptors().OrderBy(x => x.Key);
                    var count = sortedTests.Count() - 1;

                    foreach (var descriptor in sortedTests)
                    {
                        if (count > 0)
                        {
                            var model = _repositoryL.GetReadModel(descriptor.Value);

                            if (model != null && model.DataSet != null)
                            {
                                DrawHistoricCurve(model.DataSet.Tests, model.DataSet.SessionStartTime);
                            }
                        }

                        count--;
                    }
                }
                else
                {
                    var sortedTests = _repositoryR.GetDescriptors().OrderBy(x => x.Key);
                    var count = sortedTests.Count() - 1;

                    foreach (var descriptor in sortedTests)
                    {
                        if (count > 0)
                        {
                            var model = _repositoryR.GetReadModel(descriptor.Value);

                            if (model != null && model.DataSet != null)
                            {
                                DrawHistoricCurve(model.DataSet.Tests, model.DataSet.SessionStartTime);
                            }
                        }

                        count--;
                    }
                }
            }
        }

        /// <summary>
        /// The curve selection in the configuration model decides, per ear, curve id and session
        /// start time, whether a historic curve is shown and whether it is highlighted; highlighted
        /// curves get stroke width 2 instead of 1, and all are grey.
        /// </summary>
        private void DrawHistoricCurve(ReadOnlyCollection<DpTest> histroicTests, DateTime curveSetId)
        {
            Ear ear = DpOaeGraphViewMode == OaeViewMode.Left ? Ear.L : Ear.R;
            foreach (var dpTest in histroicTests)
            {
                if (_configurationModel.DpGramConfiguration.CurveSelection.ShowCurve(ear, dpTest.CurveId, curveSetId))
                {
                    bool isHighlighted = _configurationModel.DpGramConfiguration.CurveSelection.IsHighlightedCurve(ear, dpTest.CurveId, curveSetId);
                    var color = Brushes.Gray;
                    var gLine = new LineShape();
                    gLine.SetFormatting(color, isHighlighted ? 2 : 1, _symbolSize);

                    var symbolColor = Brushes.Gray;
                    gLine.SetLine(dpTest.DpPoints.Select(x => _symbolProvider.GetHistoricalMeasurement(Frequency(x), Level(x), ear, dpTest.CurveId, x.DpPointResult, _symbolType, symbolColor, isHighlighted)));

                    Series.Add(gLine);
                }
            }
        }

        /// <summary>
        /// Plots each point's NoiseFloor value at the same x position as the measurement, with
        /// symbol size 0, so only a plain line is drawn.
        /// </summary>
        private void GetAndAddInternalNoiseLevelOverlayToSeries()
        {
            if (!_overlayConfiguration.InternalNoiseLevel)
            {
                return;
            }

            foreach (var dpTest in Tests)
            {
                if (IsCurveVisible(dpTest.CurveId))
                {
                    var color = GetColorForTest(dpTest.CurveId);
                    // GetColorForTest returns a new brush each call, so changing its opacity here
                    // does not affect other layers.
                    color.Opacity = 1;

                    var gLine = new LineShape();
                    gLine.SetFormatting(color, 1, 0);

                    var internalNoiseLevel = dpTest.DpPoints.Select(x =>
                        new DpSymbol(Frequency(x), x.NoiseFloor, null)).ToList();

                    gLine.SetLine(internalNoiseLevel);
                    Series.Add(gLine);
                }
            }
        }

        /// <summary>
        /// Called once for L1 and once for L2; L1 points sit at F1 with F1Level, L2 points at F2
        /// with F2Level, whatever the plot position.
        /// </summary>
        private void GetAndAddL1L2OverlayToSeries(DpOaeOverlay overlay)
        {
            if (!_overlayConfiguration.L1OrL2)
            {
                return;
            }

            foreach (var dpTest in Tests)
            {
                if (IsCurveVisible(dpTest.CurveId))
                {
                    var color = GetColorForTest(dpTest.CurveId);

                    var gLine = new LineShape();
                    gLine.SetFormatting(color, 1, _symbolSize);

                    var dpSymbolType = overlay == DpOaeOverlay.L1 ? StimulusLevelType.L1 : StimulusLevelType.L2;
                    var symbolColor = GetColorForTest(dpTest.CurveId);
                    gLine.SetLine(dpTest.DpPoints.Select(x =>
                        _symbolProvider.GetL1L2Symbol(L1L2Frequecny(x, overlay), L1L2Level(x, overlay), dpSymbolType, symbolColor)));

                    Series.Add(gLine);
                }
            }
        }

        /// <summary>
        /// Each enabled overlay becomes a filled shape per visible test: its own points are
        /// followed by two points at YAxisMin under the last and the first x, closing the area down
        /// to the bottom of the axis. GetPoints must return at least one point, because First and
        /// Last need one.
        /// </summary>
        private void GetAndAddPolygonOverlaysToSeries()
        {
            foreach (var dpTest in Tests)
            {
                if (IsCurveVisible(dpTest.CurveId))
                {
                    foreach (var gOverlay in _overlays.Where(x => x.IsEnbled))
                    {
                        var color = GetColorForTest(dpTest.CurveId);
                        color.Opacity = gOverlay.BackgroundColorOpacity;

                        var points = gOverlay.GetPoints(dpTest).ToList();

                        var startPoint = points.First();
                        var endPoint = points.Last();

                        points.Add(new DpSymbol(endPoint.X, YAxisMin, null));
                        points.Add(new DpSymbol(startPoint.X, YAxisMin, null));

                        var gLine = new LineShape();
                        // The stroke is transparent and zero width, so only the fill brush, with
                        // the overlay's opacity, is seen.
                        gLine.SetFormatting(new SolidColorBrush(Colors.Transparent), 0, 0, color);
                        gLine.SetLine(points);

                        Series.Add(gLine);
                    }
                }
            }
        }

        /// <summary>
        /// Tick positions are fixed; only the ranges depend on plot position, DP type and the L1/L2
        /// flag.
        /// </summary>
        private void UpdateGraphAxes()
        {
            var measurementFrequencyRange = FrequencyRange(_dpPlotPosition,
                _dpType,
                f2F1Ratio,
                L1L2Enabled);

            XAxisMin = measurementFrequencyRange.Item1;
            XAxisMax = measurementFrequencyRange.Item2;
            XAxisMajorTicks = new DoubleCollection { 375, 750, 1500, 3000, 6000 };
            XAxisMinorTicks = new DoubleCollection { 500, 1000, 2000, 4000, 8000 };
            
            var measurementLevelRange = LevelRange(L1L2Enabled);
            YAxisMin = measurementLevelRange.Item1;
            YAxisMax = measurementLevelRange.Item2;
        }

        /// <summary>
        /// Derives an x range from the lowest and highest F2 (500 and 10000) and pads it by a
        /// factor of 1.2 on both ends. With ratio 1.22, plot position F2 and L1/L2 off, the range
        /// is 500 to 10000, returned as about 416.7 to 12000. With Geometric it is √(409.8·500) ≈
        /// 452.7 to √(8196.7·10000) ≈ 9053.6 before padding.
        /// </summary>
        private Tuple<double, double> FrequencyRange(
            DpPlotPosition? plotPosition,
            DpType presentedDp,
            double f2F1Ratio,
            bool l1L2Enabled)
        {
            double fmin2;
            double fmax2;

            // The F1 values that belong to the F2 limits: 500 / 1.22 ≈ 409.8 and 10000 / 1.22 ≈
            // 8196.7.
            var fminDp2 = 500 / f2F1Ratio;
            var fmaxDp2 = 10000 / f2F1Ratio;

            if (plotPosition.HasValue)
            {
                switch (plotPosition.Value)
                {
                    case DpPlotPosition.F1:
                        fmin2 = fminDp2;
                        fmax2 = l1L2Enabled ? 10000 : fmaxDp2;
                        break;
                    case DpPlotPosition.F2:
                        fmin2 = l1L2Enabled ? fminDp2 : 500;
                        fmax2 = 10000;
                        break;
                    case DpPlotPosition.NonAligned:
                        // The DP frequency at the F2 limits, with the lower end clamped at zero.
                        // For F2minusF1 this is 2·409.8 − 500 ≈ 319.7 and 2·8196.7 − 10000 ≈
                        // 6393.4, padded to about 266.4 and 7672.1.
                        var measurementFmin = Math.Max(0, DpFrequency(500, f2F1Ratio, presentedDp));
                        var measurementFmax = DpFrequency(10000, f2F1Ratio, presentedDp);

                        // With L1/L2 shown, the range is stretched to also cover the primaries
                        // from F1 at the low end up to F2 at the high end.
                        fmin2 = l1L2Enabled ? Math.Min(measurementFmin, fminDp2) : measurementFmin;
                        fmax2 = l1L2Enabled ? Math.Max(measurementFmax, 10000) : measurementFmax;
                        break;
                    case DpPlotPosition.Geometric:
                        fmin2 = l1L2Enabled ? fminDp2 : Math.Sqrt(fminDp2 * 500);
                        fmax2 = l1L2Enabled ? 10000 : Math.Sqrt(fmaxDp2 * 10000);
                        break;
                    default:
                        fmin2 = fminDp2;
                        fmax2 = 10000;
                        break;
                }
            }
            else
            {
                fmin2 = fminDp2;
                fmax2 = 10000;
            }

            return new Tuple<double, double>(fmin2 / 1.2, fmax2 * 1.2);
        }

        /// <summary>
        /// The lower limit is -28 in both cases; showing L1/L2 raises the upper limit from 48 to
        /// 83, because those layers plot the stimulus levels.
        /// </summary>
        private Tuple<double, double> LevelRange(bool l1L2Enabled)
        {
            double min;
            double max;

            if (l1L2Enabled)
            {
                min = -28;
                max = 83;
            }
            else
            {
                min = -28;
                max = 48;
            }

            return new Tuple<double, double>(min, max);
        }

        /// <summary>
        /// Computes the DP frequency from F2 by first deriving F1 = F2 / ratio; for example, F2 =
        /// 1000 with ratio 1.22 gives F1 ≈ 819.7, so F2minusF1 is 2·819.7 − 1000 ≈ 639.3 and
        /// F1minusF2 is 2·1000 − 819.7 ≈ 1180.3. Unlisted types use the F2minusF1 formula.
        /// </summary>
        private double DpFrequency(
            double f2,
            double f2F1Ration,
            DpType presentedDp)
        {
            var f1 = f2 / f2F1Ration;

            switch (presentedDp)
            {
                case DpType.F2minusF1:
                    return 2 * f1 - f2;
                case DpType.F1minusF2:
                    return 2 * f2 - f1;
                case DpType.F2minus2F1:
                    return 3 * f1 - 2 * f2;
                case DpType.F12minusF2:
                    return 3 * f2 - 2 * f1;
                case DpType.F2minus3F1:
                    return 4 * f1 - 3 * f2;
                case DpType.F23minusF2:
                    return 4 * f2 - 3 * f1;
                default:
                    return 2 * f1 - f2;
            }
        }

        /// <summary>
        /// Curve ids are cast straight to DpCurve; a curve with no configured colour is drawn
        /// black.
        /// </summary>
        private Brush GetColorForTest(int curveId)
        {
            Color color;
            var testingCurve = (DpCurve)curveId;

            if (!_curveColors.TryGetValue(testingCurve, out color))
            {
                color = Colors.Black;
            }

            return new SolidColorBrush(color);
        }

        /// <summary>
        /// The x position of a point depends on the plot position: F1, the geometric mean of F1 and
        /// F2, or the DP's own frequency for NonAligned. F2 itself is used for the F2 position and
        /// whenever the position is null. In NonAligned mode any DP type other than F2minusF1 uses
        /// the F1minusF2 frequency.
        /// </summary>
        private double Frequency(DpPoint dpPoint)
        {
            switch (_dpPlotPosition)
            {
                case DpPlotPosition.F1:
                    return dpPoint.F1;
                case DpPlotPosition.Geometric:
                    return Math.Sqrt(dpPoint.F1 * dpPoint.F2);
                case DpPlotPosition.NonAligned:
                    return _dpType == DpType.F2minusF1 ? dpPoint[DpType.F2minusF1].Freq : dpPoint[DpType.F1minusF2].Freq;
                default:
                    return dpPoint.F2;
            }
        }

        /// <summary>
        /// Only F1minusF2 reads its own level; every other DP type reads the F2minusF1 level.
        /// </summary>
        private double Level(DpPoint dpPoint)
        {
            switch (_dpType)
            {
                case DpType.F1minusF2:
                    return dpPoint[DpType.F1minusF2].Dp;
                default:
                    return dpPoint[DpType.F2minusF1].Dp;
            }
        }

        private double L1L2Frequecny(DpPoint dpPoint, DpOaeOverlay overlay)
        {
            switch (overlay)
            {
                case DpOaeOverlay.L1:
                    return dpPoint.F1;
                case DpOaeOverlay.L2:
                default:
                    return dpPoint.F2;
            }
        }

        private double L1L2Level(DpPoint dpPoint, DpOaeOverlay overlay)
        {
            switch (overlay)
            {
                case DpOaeOverlay.L1:
                    return dpPoint.F1Level;
                case DpOaeOverlay.L2:
                default:
                    return dpPoint.F2Level;
            }
        }

        private string GetEarCaption(OaeViewMode teOaeGraphViewMode)
        {
            switch (teOaeGraphViewMode)
            {
                case OaeViewMode.Left:
                    return Lang.LeftEarCaption();
                case OaeViewMode.Right:
                    return Lang.RightEarCaption();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A null map shows everything; otherwise the result is the out value of TryGetValue, which
        /// the callee must assign, so a curve missing from the map gets whatever that map assigns
        /// on a miss.
        /// </summary>
        private bool IsCurveVisible(int curveId)
        {
            if (_curveVisibility == null)
            {
                return true;
            }

            bool isVisible = true;
            var testingCurve = (DpCurve)curveId;
            _curveVisibility.TryGetValue(testingCurve, out isVisible);

            return isVisible;
        }

        /// <summary>
        /// Hiding applies only when both ShowIfContent and print mode are on: the element is hidden
        /// when there are no tests or no test has a visible curve. In any other state it is shown.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (Tests != null && Tests.Count > 0)
                {
                    HideElement = !Tests.Any(dpTest => IsCurveVisible(dpTest.CurveId));
                }
                else
                {
                    HideElement = true;
                }
                return;
            }

            HideElement = false;
        }

        /// <summary>
        /// Switches between template and WYSIWYG options and re-parses them; this needs settings
        /// from an earlier Initialize or SettingsUpdated call, and a null condition leaves
        /// everything unchanged.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            UseWyswygSetting = !condition.UseTemplateDefinedSettings;

            // ParseSettings already updates axes and overlays, so only the redraw follows.
            ParseSettings();
            UpdateData();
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
        /// Must run before any redraw after the plot position, DP type or overlay configuration
        /// changes, so that the polygon overlays compute their points with the current options.
        /// </summary>
        private void UpdatePolygonalOverlayConfiguration()
        {
            foreach (var item in _overlays)
            {
                item.UpdateSettings(_dpPlotPosition, _dpType, _overlayConfiguration);
            }
        }
    }
}
