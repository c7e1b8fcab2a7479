/*
 * Draws one ear's TE-OAE or SOAE measurement for a report element, as a list of graph layers with
 * axis limits and captions. Settings arrive through Initialize, SettingsUpdated or
 * PrintConditionChanged, and ParseSettings reads the ear, graph type and captions from them. Curve
 * colours, visibility, shading and the SOAE criterion come either from the live TE/SE
 * configuration models (when UseWyswygSetting is on) or from the template settings. UpdateData
 * then resolves the data controller for the current ear and type, copies its tests, and rebuilds
 * Series with signal and noise polygons plus SOAE peak markers. Messenger events registered in the
 * constructor overwrite the styling and trigger a rebuild, and VerifyConditionalDisplay decides
 * HideElement in print mode.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Oae.CommonOaePresentation;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.SeConfigurationModel.Interface;
using IxbeVel.Oae.SeConfigurationModel.Interface.Events;
using IxbeVel.Oae.TeConfigurationModel.Interface;
using IxbeVel.Oae.TeConfigurationModel.Interface.Events;
using IxbeVel.Oae.TePresentation.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using IxbeVel.Oae.TeSeModel.Interface.TeOae;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

#endregion

namespace IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph
{
    /// <summary>
    /// The attributes hold the default texts for the Lang keys, register the class as the
    /// ITeOaeGraphViewModel implementation, and name the XAML resource file loaded with it.
    /// </summary>
    [GenerateLangText(nameof(Lang.TeOaeGraphTitle), "TE-OAE Graph")]
    [GenerateLangText(nameof(Lang.SeOaeGraphTitle), "SOAE Graph")]
    [GenerateLangText(nameof(Lang.LeftEarCaption), "Left")]
    [GenerateLangText(nameof(Lang.RightEarCaption), "Right")]
    [RegisterType(typeof(ITeOaeGraphViewModel))]
    [RegisterResource(@"ViewModel\TeOaeGraph\Resources.xaml")]
    public class TeOaeGraphViewModel : ViewModelBase, ITeOaeGraphViewModel, IHandlePrintConditionReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Keys read from ReportElementSettingsVO in ParseSettings and its helpers. The view-mode
        /// key is also the name under which the TeOaeGraphViewMode property value is stored.
        /// </summary>
        public const string TE_OAE_GRAPH_VIEW_MODE_SETTING_KEY = "TeOaeGraphViewMode";
        public const string TE_OAE_GRAPH_XAXIS_CAPTION_SETTING_KEY = "TeOaeGraphXAxisCaption";
        public const string TE_OAE_GRAPH_YAXIS_CAPTION_SETTING_KEY = "TeOaeGraphYAxisCaption";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string TE_OAE_SHADED_SPECTRAL_RESPONSE_SETTINGS_KEY = "ShadedSpectralResponse";
        public const string TE_OAE_CURVE1_COLOR_SETTING_KEY = "TeOaeCurve1Color";
        public const string TE_OAE_CURVE2_COLOR_SETTING_KEY = "TeOaeCurve2Color";
        public const string TE_OAE_CURVE3_COLOR_SETTING_KEY = "TeOaeCurve3Color";
        public const string TE_OAE_CURVE4_COLOR_SETTING_KEY = "TeOaeCurve4Color";
        public const string TE_OAE_CURVE5_COLOR_SETTING_KEY = "TeOaeCurve5Color";
        public const string TE_OAE_CURVE6_COLOR_SETTING_KEY = "TeOaeCurve6Color";
        /// <summary>
        /// GRAPH_TYPE selects TOAE or SOAE drawing. An unparseable value falls back to TOAE in
        /// ParseSettings.
        /// </summary>
        public const string GRAPH_TYPE = "GraphType";
        public const string SOAE_CRITERIA_KEY = "SOaeCriteria";
        /// <summary>
        /// SettingKeyToCurve maps each of these six visibility keys one-to-one onto TeCurve.C1 to
        /// C6.
        /// </summary>
        public const string CURVE1_VISIBILITY_SETTING_KEY = "Curve1Visibility";
        public const string CURVE2_VISIBILITY_SETTING_KEY = "Curve2Visibility";
        public const string CURVE3_VISIBILITY_SETTING_KEY = "Curve3Visibility";
        public const string CURVE4_VISIBILITY_SETTING_KEY = "Curve4Visibility";
        public const string CURVE5_VISIBILITY_SETTING_KEY = "Curve5Visibility";
        public const string CURVE6_VISIBILITY_SETTING_KEY = "Curve6Visibility";
        /// <summary>
        /// Data controllers, one per ear and graph type. ResolveController resolves each lazily,
        /// only when first needed by the current ear and type.
        /// </summary>
        private ICurrentTeController<TeOaeLId> _currentTeOaeLeftController;
        private ICurrentTeController<TeOaeRId> _currentTeOaeRightController;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// Last settings object passed in. ParseSettings does nothing while it is null.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Colour per curve, read by GetColorForTest. It is replaced wholesale by template parsing,
        /// configuration parsing or a colour event, never merged.
        /// </summary>
        private TeCurveColors _teCurveColors;
        /// <summary>
        /// Visibility per curve. While it is null, IsCurveVisible treats every curve as visible.
        /// </summary>
        private TeCurveVisibility _curveVisibility;
        private bool _isShadedSpectralResponseCurves;
        private ITeConfigurationModel _configurationModel;
        private ISeConfigurationModel _seConfigurationModel;
        private readonly ILogger _logger;
        private GraphType _graphType;
        private ICurrentTeController<SeOaeLId> _currentSeOaeLeftController;
        private ICurrentTeController<SeOaeRId> _currentSeOaeRightController;
        private readonly ILazyResolve _resolver;
        private readonly IGUIMessenger _messenger;
        private readonly ISeOaeSymbolProvider _symbolProvider;
        /// <summary>
        /// Wires controller data-change notifications to this view model's handlers inside
        /// ResolveController.
        /// </summary>
        private ViewModelUpdater _viewModelUpdater;
        /// <summary>
        /// Threshold handed to SoaePeaksCalculator when finding SOAE peaks. The template fallback
        /// is 10.
        /// </summary>
        private double? _seOaeCriteria;

        /// <summary>
        /// Chooses the title from _graphType, so it reflects whatever ParseSettings last parsed;
        /// before any settings it uses the default enum value of the field.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _graphType != GraphType.SOAE
                    ? Lang.TeOaeGraphTitle()
                    : Lang.SeOaeGraphTitle();
            }
        }

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Fixed sizing values for the report element, independent of the graph type.
        /// </summary>
        public double MinWidth
        {
            get { return 230; }
        }

        public double MinHeight
        {
            get { return 230; }
        }

        public double OriginalWidth
        {
            get { return 310; }
        }

        public double OriginalHeight
        {
            get { return 300; }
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
        /// Axis limits and ticks are written only by UpdateGraphAxes. GetSymbols also reads
        /// XAxisMin, XAxisMax and YAxisMin to close each polygon.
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

        public DoubleCollection XAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            private set { SetValue(value); }
        }

        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            private set { SetValue(value); }
        }

        public DoubleCollection YAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Ear shown by the graph. Switching it only takes effect on data once UpdateData runs
        /// again.
        /// </summary>
        public OaeViewMode TeOaeGraphViewMode
        {
            get { return GetValue<OaeViewMode>(); }
            private set { SetValue(TE_OAE_GRAPH_VIEW_MODE_SETTING_KEY, value); }
        }

        /// <summary>
        /// Layers drawn by the graph. UpdateData clears it and refills it in place instead of
        /// replacing the collection.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Copy of the current controller's tests. It is null when that controller has no data,
        /// which makes GetAndAddOverlaysToSeries add nothing.
        /// </summary>
        public List<TeSeTest> Tests
        {
            get { return GetValue<List<TeSeTest>>(); }
            private set { SetValue(value); }
        }

        public string EarCaption
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        #region HandlePrintConditionReportElement

        /// <summary>
        /// When true, styling follows the live configuration models and the messenger events. When
        /// false, it follows the template settings. PrintConditionChanged sets it.
        /// </summary>
        public bool UseWyswygSetting
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Setting the mode re-evaluates HideElement immediately, because hiding applies only in
        /// print mode.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            private set
            {
                SetValue(value);
                VerifyConditionalDisplay();
            }
        }

        #endregion
        #region IHandShowOnlyIfContent

        /// <summary>
        /// Parsed from SHOWIFCONTENT_KEY. Together with IsPrintMode it makes the element hide
        /// itself when it has nothing visible to show.
        /// </summary>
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

        #endregion

        /// <summary>
        /// Handlers are registered before any settings exist. Each one returns early unless
        /// UseWyswygSetting is on and the event belongs to the current graph type, so early events
        /// are ignored.
        /// </summary>
        public TeOaeGraphViewModel(ILazyResolve resolver, ISeOaeSymbolProvider symbolProvider, IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            _resolver = resolver;
            _symbolProvider = symbolProvider;
            _configurationRepository = configurationRepository;
            _logger = logger;
            _messenger = messenger;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            messenger.Register<TeCurveVisibilityChangedEvent>(this, TeCurveVisibilityChanged);
            messenger.Register<TeCurveColorUpdatedEvent>(this, TeCurveColorUpdated);
            messenger.Register<TeOverlayChangedEvent>(this, TeOverlayChanged);
            messenger.Register<SeCurveVisibilityUpdatedEvent>(this, SeCurveVisibilityChanged);
            messenger.Register<SeCurveColorUpdatedEvent>(this, SeCurveColorUpdated);
            messenger.Register<SeOverlayUpdatedEvent>(this, SeOverlayChanged);
            messenger.Register<SeOaeCriteriaUpdatedEvent>(this, SeOaeCriteriaUpdated);

            InstanceId = Guid.NewGuid();

            Series = new ObservableCollection<IGraphLayer>();
            // Left is the starting ear until ParseSettings reads the stored view mode.
            TeOaeGraphViewMode = OaeViewMode.Left;

            EarCaption = GetEarCaption(TeOaeGraphViewMode);
        }

        /// <summary>
        /// Gives the localized ear label for Left or Right. Any other view mode gets an empty
        /// caption.
        /// </summary>
        private string GetEarCaption(OaeViewMode teOaeGraphViewMode)
        {
            switch (teOaeGraphViewMode)
            {
                case OaeViewMode.Left:
                    return Lang.LeftEarCaption();
                 case OaeViewMode.Right:
                    return Lang.RightEarCaption();
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Fetches both configuration models before the first parse, since WYSIWYG parsing reads
        /// them. A model of the wrong type becomes null through the as cast, and parsing then falls
        /// back to template settings.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            _configurationModel = _configurationRepository.GetConfigurationModel(TeConfigurationModel.Interface.TeConfigurationId.UniqueId) as ITeConfigurationModel;
            _seConfigurationModel = _configurationRepository.GetConfigurationModel(SeConfigurationModel.Interface.SeConfigurationId.UniqueId) as ISeConfigurationModel;
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Parsing comes first because UpdateData depends on the ear and graph type that
        /// ParseSettings sets.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        /// <summary>
        /// Called through the ViewModelUpdater when a controller's selected data changes. Each of
        /// these four handlers simply rebuilds the graph.
        /// </summary>
        private void CurrentTeOaeRightDataChanged(EventBase<TeOaeRId> ev)
        {
            UpdateData();
        }

        private void CurrentSeOaeRightDataChanged(EventBase<SeOaeRId> ev)
        {
            UpdateData();
        }

        private void CurrentTeOaeLeftDataChanged(EventBase<TeOaeLId> ev)
        {
            UpdateData();
        }

        private void CurrentSeOaeLeftDataChanged(EventBase<SeOaeLId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Takes the TE visibility map for the ear being shown and redraws. For SOAE graphs, or in
        /// template mode, the event is ignored.
        /// </summary>
        private void TeCurveVisibilityChanged(TeCurveVisibilityChangedEvent ev)
        {
            if (!UseWyswygSetting || _graphType != GraphType.TOAE)
            {
                return;
            }

            if (TeOaeGraphViewMode == OaeViewMode.Left)
            {
                _curveVisibility = ev.CurveVisibilityLeft;
            }
            else
            {
                _curveVisibility = ev.CurveVisibilityRight;
            }

            UpdateData();
        }

        /// <summary>
        /// Picks the SE visibility for the current ear and converts it to the TE curve type, so
        /// drawing code handles a single map type.
        /// </summary>
        private void SeCurveVisibilityChanged(SeCurveVisibilityUpdatedEvent ev)
        {
            if (!UseWyswygSetting || _graphType != GraphType.SOAE)
            {
                return;
            }
            ISeCurveVisibility seCurveVisibility = TeOaeGraphViewMode == OaeViewMode.Left ? ev.CurveVisibilityLeft : ev.CurveVisibilityRight;
            _curveVisibility = GetCurveVisibility(seCurveVisibility);
            UpdateData();
        }

        /// <summary>
        /// Only the shading flag is taken from the overlay. Other overlay settings do not affect
        /// this graph.
        /// </summary>
        private void TeOverlayChanged(TeOverlayChangedEvent ev)
        {
            if (!UseWyswygSetting || _graphType != GraphType.TOAE)
            {
                return;
            }
            
            _isShadedSpectralResponseCurves = ev.Overlay.ShadedSpectralResponseCurves;
            UpdateData();
        }

        private void SeOverlayChanged(SeOverlayUpdatedEvent ev)
        {
            if (!UseWyswygSetting || _graphType != GraphType.SOAE)
            {
                return;
            }            
            _isShadedSpectralResponseCurves = ev.Overlay.ShadedSpectralResponseCurves;
            UpdateData();
        }

        private void TeCurveColorUpdated(TeCurveColorUpdatedEvent ev)
        {
            if (!UseWyswygSetting || _graphType != GraphType.TOAE)
            {
                return;
            }
            _teCurveColors = ev.CurveColors;
            UpdateData();
        }

        /// <summary>
        /// SE colours are converted to TeCurveColors, so GetColorForTest works for both graph
        /// types.
        /// </summary>
        private void SeCurveColorUpdated(SeCurveColorUpdatedEvent ev)
        {
            if (!UseWyswygSetting || _graphType != GraphType.SOAE)
            {
                return;
            }            
            _teCurveColors = GetCurveColors(ev.CurveColors);
            UpdateData();
        }

        /// <summary>
        /// Only applied for SOAE graphs. The new criterion changes which peaks SoaePeaksCalculator
        /// returns on the next rebuild.
        /// </summary>
        private void SeOaeCriteriaUpdated(SeOaeCriteriaUpdatedEvent ev)
        {
            if (!UseWyswygSetting || _graphType != GraphType.SOAE)
            {
                return;
            }            

            _seOaeCriteria = ev.SeOaeCriteria;
            UpdateData();
        }

        /// <summary>
        /// Copies the six SE curve flags to the matching TE curves, C1 to C1 through C6 to C6.
        /// </summary>
        private TeCurveVisibility GetCurveVisibility(ISeCurveVisibility seCurveVisibility)
        {
            TeCurveVisibility teCurveVisibility = new TeCurveVisibility();
            teCurveVisibility.Add(TeCurve.C1, seCurveVisibility[SeCurve.C1]);
            teCurveVisibility.Add(TeCurve.C2, seCurveVisibility[SeCurve.C2]);
            teCurveVisibility.Add(TeCurve.C3, seCurveVisibility[SeCurve.C3]);
            teCurveVisibility.Add(TeCurve.C4, seCurveVisibility[SeCurve.C4]);
            teCurveVisibility.Add(TeCurve.C5, seCurveVisibility[SeCurve.C5]);
            teCurveVisibility.Add(TeCurve.C6, seCurveVisibility[SeCurve.C6]);
            return teCurveVisibility;
        }

        /// <summary>
        /// Same one-to-one curve mapping as GetCurveVisibility, applied to colours.
        /// </summary>
        private TeCurveColors GetCurveColors(ISeCurveColors seCurveColors)
        {
            TeCurveColors teCurveColors = new TeCurveColors();
            teCurveColors.Add(TeCurve.C1, seCurveColors[SeCurve.C1]);
            teCurveColors.Add(TeCurve.C2, seCurveColors[SeCurve.C2]);
            teCurveColors.Add(TeCurve.C3, seCurveColors[SeCurve.C3]);
            teCurveColors.Add(TeCurve.C4, seCurveColors[SeCurve.C4]);
            teCurveColors.Add(TeCurve.C5, seCurveColors[SeCurve.C5]);
            teCurveColors.Add(TeCurve.C6, seCurveColors[SeCurve.C6]);
            return teCurveColors;
        }

        /// <summary>
        /// The X range 0–5200 is the same for both types, with minor ticks every 1000 up to 5000
        /// and no major X ticks. SOAE uses Y −40 to 20 with major ticks −30 to 10. TOAE uses −40 to
        /// 40 with major ticks −30 to 30.
        /// </summary>
        private void UpdateGraphAxes()
        {
            XAxisMin = 0;
            XAxisMax = 5200;
            XAxisMinorTicks =  new DoubleCollection{1000, 2000, 3000, 4000, 5000};
            XAxisMajorTicks = new DoubleCollection();
            if (_graphType == GraphType.SOAE)
            {
                YAxisMin = -40;
                YAxisMax = 20;
                YAxisMajorTicks = new DoubleCollection { -30, -20, -10, 0, 10  };
            }
            else
            {
                YAxisMin = -40;
                YAxisMax = 40;
                YAxisMajorTicks = new DoubleCollection { -30, -20, -10, 0, 10, 20, 30 };
            }
        }

        /// <summary>
        /// Rebuilds everything from scratch. It resolves the controller, clears Series and Tests so
        /// nothing from a previous ear or type survives, copies tests only when the matching
        /// controller has data, adds the layers, then updates HideElement.
        /// </summary>
        private void UpdateData()
        {
            ResolveController();

            Series.Clear();
            Tests = null;

            // Only the controller matching both the ear and the graph type is read. Any other view
            // mode leaves Tests null and the graph empty.
            switch (TeOaeGraphViewMode)
            {
                case OaeViewMode.Left:
                    if (_graphType == GraphType.SOAE && _currentSeOaeLeftController.CurrentTeSeData != null)
                    {
                        // ToList takes a snapshot, so later changes to the controller's collection
                        // are not seen until the next UpdateData.
                        Tests = _currentSeOaeLeftController.CurrentTeSeData.Tests.ToList();
                    }
                    else if (_graphType == GraphType.TOAE && _currentTeOaeLeftController.CurrentTeSeData != null)
                    {
                        Tests = _currentTeOaeLeftController.CurrentTeSeData.Tests.ToList();
                    }
                    break;

                case OaeViewMode.Right:
                    if (_graphType == GraphType.SOAE && _currentSeOaeRightController.CurrentTeSeData != null)
                    {
                        Tests = _currentSeOaeRightController.CurrentTeSeData.Tests.ToList();
                    }
                    else if (_graphType == GraphType.TOAE && _currentTeOaeRightController.CurrentTeSeData != null)
                    {
                        Tests = _currentTeOaeRightController.CurrentTeSeData.Tests.ToList();
                    }
                    break;
            }
            GetAndAddOverlaysToSeries();
            VerifyConditionalDisplay();
        }

        /// <summary>
        /// Resolves at most one controller per call: the one for the current type and ear, and only
        /// if it is still null. Its data-change callback is registered at the same time, so each
        /// controller is subscribed once.
        /// </summary>
        private void ResolveController()
        {
            if (_graphType == GraphType.SOAE)
            {
                if (TeOaeGraphViewMode == OaeViewMode.Left
                && _currentSeOaeLeftController == null)
                {
                    _currentSeOaeLeftController = _resolver.Resolve<ICurrentTeController<SeOaeLId>>();
                    _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<SeOaeLId>(this.CurrentSeOaeLeftDataChanged, _currentSeOaeLeftController);
                }

                if (TeOaeGraphViewMode == OaeViewMode.Right
                    && _currentSeOaeRightController == null)
                {
                    _currentSeOaeRightController = _resolver.Resolve<ICurrentTeController<SeOaeRId>>();
                    _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<SeOaeRId>(this.CurrentSeOaeRightDataChanged, _currentSeOaeRightController);
                }
            }
            else
            {
                if (TeOaeGraphViewMode == OaeViewMode.Left
                    && _currentTeOaeLeftController == null)
                {
                    _currentTeOaeLeftController = _resolver.Resolve<ICurrentTeController<TeOaeLId>>();
                    _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<TeOaeLId>(this.CurrentTeOaeLeftDataChanged, _currentTeOaeLeftController);
                }

                if (TeOaeGraphViewMode == OaeViewMode.Right
                && _currentTeOaeRightController == null)
                {
                    _currentTeOaeRightController = _resolver.Resolve<ICurrentTeController<TeOaeRId>>();
                    _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<TeOaeRId>(this.CurrentTeOaeRightDataChanged, _currentTeOaeRightController);
                }
            }
        }

        /// <summary>
        /// Order matters here. The ear and graph type must be parsed before the WYSIWYG or template
        /// branch, which reads both, and before UpdateGraphAxes, which picks the Y range from
        /// _graphType.
        /// </summary>
        private void ParseSettings()
        {
            if (_settings == null)
            {
                return;
            }

            ParseShowIFContentSettings(_settings);

            String teOaeViewModeValue = _settings.GetStringSetting(TE_OAE_GRAPH_VIEW_MODE_SETTING_KEY);
            OaeViewMode teOaeViewMode;
            // A missing or unparseable stored value falls back to the left ear.
            TeOaeGraphViewMode = Enum.TryParse(teOaeViewModeValue, out teOaeViewMode)
                ? teOaeViewMode : OaeViewMode.Left;

            EarCaption = GetEarCaption(TeOaeGraphViewMode);
            
            ParseAxisCaptions();

            var strGraphType = _settings.GetStringSetting(GRAPH_TYPE);
            GraphType graphType;
            // A missing or unparseable graph type falls back to TOAE.
            _graphType = Enum.TryParse(strGraphType, out graphType) ? graphType : GraphType.TOAE;
            
            if (UseWyswygSetting)
            {
                ParseWysiwygElementSettings();
            }
            else
            {
                ParseTemplateSettings();
            }
            UpdateGraphAxes();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            // Convert.ToBoolean turns a missing setting (null) into false, so ShowIfContent is off
            // unless the setting is present.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        /// <summary>
        /// Template values are used for colours and visibility, a missing criterion becomes 10, and
        /// a missing shading flag leaves the previous _isShadedSpectralResponseCurves value as it
        /// was.
        /// </summary>
        private void ParseTemplateSettings()
        {
            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
            _seOaeCriteria = _settings.GetDoubleSetting(SOAE_CRITERIA_KEY) ?? 10d;
            var isShadedSpectralResponse = _settings.GetBooleanSetting(TE_OAE_SHADED_SPECTRAL_RESPONSE_SETTINGS_KEY);
            if (isShadedSpectralResponse != null)
            {
                _isShadedSpectralResponseCurves = (bool) isShadedSpectralResponse;
            }
        }

        /// <summary>
        /// Builds a fresh colour map from six colour strings. An empty or absent string becomes
        /// transparent, which hides that curve's lines even when the curve is visible.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            string teCurve1Color = _settings.GetColorSetting(TE_OAE_CURVE1_COLOR_SETTING_KEY);
            string teCurve2Color = _settings.GetColorSetting(TE_OAE_CURVE2_COLOR_SETTING_KEY);
            string teCurve3Color = _settings.GetColorSetting(TE_OAE_CURVE3_COLOR_SETTING_KEY);
            string teCurve4Color = _settings.GetColorSetting(TE_OAE_CURVE4_COLOR_SETTING_KEY);
            string teCurve5Color = _settings.GetColorSetting(TE_OAE_CURVE5_COLOR_SETTING_KEY);
            string teCurve6Color = _settings.GetColorSetting(TE_OAE_CURVE6_COLOR_SETTING_KEY);

            _teCurveColors = new TeCurveColors();
            _teCurveColors.Add(TeCurve.C1, GetBrushFromHexValue(teCurve1Color));
            _teCurveColors.Add(TeCurve.C2, GetBrushFromHexValue(teCurve2Color));
            _teCurveColors.Add(TeCurve.C3, GetBrushFromHexValue(teCurve3Color));
            _teCurveColors.Add(TeCurve.C4, GetBrushFromHexValue(teCurve4Color));
            _teCurveColors.Add(TeCurve.C5, GetBrushFromHexValue(teCurve5Color));
            _teCurveColors.Add(TeCurve.C6, GetBrushFromHexValue(teCurve6Color));
        }

        /// <summary>
        /// Returns a Color, not a brush. Null or empty gives Transparent, while a string
        /// ColorConverter cannot parse makes the conversion throw.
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
        /// Replaces the visibility map with template values. A curve whose setting is missing ends
        /// up hidden, because Convert.ToBoolean maps null to false.
        /// </summary>
        private void ParseCurveVisibilitySettings()
        {
            _curveVisibility = new TeCurveVisibility();
            GetAndAnddVisiblity(CURVE1_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE2_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE3_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE4_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE5_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE6_VISIBILITY_SETTING_KEY);
        }

        /// <summary>
        /// The key is used twice: once to read the flag and once to find its curve through
        /// SettingKeyToCurve.
        /// </summary>
        private void GetAndAnddVisiblity(string key)
        {
            var curveVisible = Convert.ToBoolean(_settings.GetBooleanSetting(key));
            _curveVisibility.Add(SettingKeyToCurve(key), curveVisible);
        }

        /// <summary>
        /// In WYSIWYG mode SOAE graphs read the SE configuration and everything else reads the TE
        /// configuration. Each falls back to template settings when its model is incomplete.
        /// </summary>
        private void ParseWysiwygElementSettings()
        {
            if (_graphType == GraphType.SOAE)
            {
                ParseSeConfiguration();
                return;
            }
            ParseTeConfiguration();
        }

        /// <summary>
        /// Colours are shared by both ears, while visibility is taken for the ear being shown. The
        /// criterion and shading also come from the SE configuration.
        /// </summary>
        private void ParseSeConfiguration()
        {
            if (IsSeConfigurationPropertiesNotNull())
            {
                _teCurveColors = GetCurveColors(_seConfigurationModel.SeConfiguration.CurveColors);
                _curveVisibility = GetCurveVisibility(TeOaeGraphViewMode == OaeViewMode.Left
                    ? _seConfigurationModel.SeConfiguration.CurveVisibilityLeft
                    : _seConfigurationModel.SeConfiguration.CurveVisibilityRight);
                _seOaeCriteria = _seConfigurationModel.SeConfiguration.SeOaeCriteria;
                if (_seConfigurationModel.SeConfiguration.Overlay != null)
                {
                    _isShadedSpectralResponseCurves = _seConfigurationModel.SeConfiguration.Overlay.ShadedSpectralResponseCurves;
                }
            }
            else
            {
                ParseTemplateSettings();
            }
        }

        /// <summary>
        /// Returns true only when every SE member read by ParseSeConfiguration passes these checks.
        /// Otherwise ParseSeConfiguration uses the template instead.
        /// </summary>
        private bool IsSeConfigurationPropertiesNotNull()
        {
            if (_seConfigurationModel != null &&
                _seConfigurationModel.Configuration != null &&
                _seConfigurationModel.SeConfiguration.CurveColors != null)
            {
                if (_seConfigurationModel.SeConfiguration.SeOaeCriteria != null &&
                   _seConfigurationModel.SeConfiguration.CurveVisibilityLeft != null &&
                   _seConfigurationModel.SeConfiguration.CurveVisibilityRight != null &&
                   _seConfigurationModel.SeConfiguration.Overlay != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The TE configuration already holds TE-typed colour and visibility maps, so they are
        /// assigned directly. This differs from the SE path, which converts them.
        /// </summary>
        private void ParseTeConfiguration()
        {
            if (IsTeConfigurationPropertiesNotNull())
            {
                _teCurveColors = _configurationModel.Configuration.CurveColor;
                if (TeOaeGraphViewMode == OaeViewMode.Left)
                {
                    _curveVisibility = _configurationModel.Configuration.CurveVisibilityLeft;
                }
                else
                {
                    _curveVisibility = _configurationModel.Configuration.CurveVisibilityRight;
                }
                if (_configurationModel.Configuration.Overlay != null)
                {
                    _isShadedSpectralResponseCurves = _configurationModel.Configuration.Overlay.ShadedSpectralResponseCurves;
                }
            }
            else
            {
                ParseTemplateSettings();
            }
        }

        /// <summary>
        /// Requires the TE model, its configuration, both visibility maps, the colours and the
        /// overlay to be non-null before the configuration is used.
        /// </summary>
        private bool IsTeConfigurationPropertiesNotNull()
        {
            if (_configurationModel != null &&
                _configurationModel.Configuration != null &&
                _configurationModel.Configuration.CurveColor != null &&
                _configurationModel.Configuration.CurveVisibilityLeft != null &&
                _configurationModel.Configuration.CurveVisibilityRight != null &&
                _configurationModel.Configuration.Overlay != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any key that is not one of the first five visibility keys maps to C6.
        /// </summary>
        private TeCurve SettingKeyToCurve(string boolSettingEditorItem)
        {
            switch (boolSettingEditorItem)
            {
                case CURVE1_VISIBILITY_SETTING_KEY:
                    return TeCurve.C1;
                case CURVE2_VISIBILITY_SETTING_KEY:
                    return TeCurve.C2;
                case CURVE3_VISIBILITY_SETTING_KEY:
                    return TeCurve.C3;
                case CURVE4_VISIBILITY_SETTING_KEY:
                    return TeCurve.C4;
                case CURVE5_VISIBILITY_SETTING_KEY:
                    return TeCurve.C5;
                default:
                    return TeCurve.C6;
            }
        }

        /// <summary>
        /// Empty captions are stored as null rather than as an empty string.
        /// </summary>
        private void ParseAxisCaptions()
        {
            String yAxisCaption = _settings.GetTranslatableSetting(TE_OAE_GRAPH_YAXIS_CAPTION_SETTING_KEY);
            YAxisCaption = !string.IsNullOrEmpty(yAxisCaption) ? yAxisCaption : null;

            String xAxisCaption = _settings.GetTranslatableSetting(TE_OAE_GRAPH_XAXIS_CAPTION_SETTING_KEY);
            XAxisCaption = !string.IsNullOrEmpty(xAxisCaption) ? xAxisCaption : null;
        }

        /// <summary>
        /// Does nothing without tests. Measurement layers are added before peak markers, so the
        /// markers come later in Series.
        /// </summary>
        private void GetAndAddOverlaysToSeries()
        {
            if (Tests == null || Tests.Count == 0)
            {
                return;
            }
            GetAndAddMeasurementOverlay();
            GetAndAddSeOaePeaks();
        }

        /// <summary>
        /// SOAE only. For each visible test with at least one peak above the criterion, it adds one
        /// LineShape of peak symbols in the curve's colour. Each symbol is placed 3 above the peak
        /// level, for example a peak at level 12 is drawn at 15.
        /// </summary>
        private void GetAndAddSeOaePeaks()
        {
            if (_graphType != GraphType.SOAE)
            {
                return;
            }
            foreach (TeSeTest test in Tests)
            {
                if (!IsCurveVisible(test.CurveId))
                {
                    continue;
                }
                List<SoaePeak> soaePeaks = SoaePeaksCalculator.GetSoaePeaks(test, _seOaeCriteria);
                if (soaePeaks.Count == 0)
                {
                    continue;
                }
                IEnumerable<ISymbol> symbols = soaePeaks.Select(x => _symbolProvider.GetPeakSymbol(x.Frequency, x.Level + 3));
                LineShape lineShape = new LineShape();
                Brush colorBrush = GetColorForTest(test.CurveId);
                lineShape.SetFormatting(colorBrush, 0, 20, null);
                lineShape.SetLine(symbols);
                Series.Add(lineShape);
            }
        }

        /// <summary>
        /// Hiding applies only when ShowIfContent and print mode are both on. The element is then
        /// hidden when there are no tests or when every test's curve is invisible. In every other
        /// case it is shown.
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
            }
            else
            {
                HideElement = false;
            }
        }

        /// <summary>
        /// Adds two layers per visible test. The signal layer's fill has opacity 0.2 when shading
        /// is on and 0 otherwise. The noise layer always has fill opacity 0.1 and gets the {1, 2}
        /// line style.
        /// </summary>
        private void GetAndAddMeasurementOverlay()
        {
            foreach (TeSeTest test in Tests)
            {
                if (!IsCurveVisible(test.CurveId))
                {
                    continue;
                }

                Brush colorBrush = GetColorForTest(test.CurveId);
                // Clones are made so that changing fill opacity leaves the outline brush at full
                // opacity.
                Brush bgBrush1 = colorBrush.Clone();
                bgBrush1.Opacity = _isShadedSpectralResponseCurves ? 0.2 : 0;

                AddPolygonLayer(test.SignalSpectrum, test.FrequencyResolution, colorBrush, bgBrush1, null);

                Brush bgBrush2 = colorBrush.Clone();
                bgBrush2.Opacity = 0.1;
                DoubleCollection lineStyle = new DoubleCollection { 1, 2 };
                AddPolygonLayer(test.NoiseSpectrum, test.FrequencyResolution, colorBrush, bgBrush2, lineStyle);
            }
        }

        /// <summary>
        /// One LineShape per spectrum, with the spectrum's points supplied by GetSymbols.
        /// </summary>
        private void AddPolygonLayer(double[] yCollection, double frequencyResolution, Brush colorBrush, Brush bgBrush, DoubleCollection lineStyle)
        {
            LineShape measurementShape = new LineShape();
            measurementShape.SetFormatting(colorBrush, 1, 0, bgBrush, lineStyle);
            measurementShape.SetLine(GetSymbols(yCollection, frequencyResolution));
            Series.Add(measurementShape);
        }

        /// <summary>
        /// Converts a spectrum into a closed outline. Bin i sits at x = i × resolution, and the
        /// outline starts at (XAxisMin, YAxisMin) and ends at (XAxisMax, YAxisMin) so the fill
        /// reaches the bottom of the axis. For example, values [5, 8, 3] at resolution 50 with TOAE
        /// axes give (0, −40), (0, 5), (50, 8), (100, 3), (5200, −40). A null spectrum returns
        /// null.
        /// </summary>
        private IEnumerable<ISymbol> GetSymbols(double[] yCollection, double frequencyResolution)
        {
            if (yCollection == null)
            {
                return null;
            }
            var symbols = new List<ISymbol>();

            symbols.Add(new TeOaeSymbol(XAxisMin, YAxisMin));

            for (int i = 0; i < yCollection.Length; i++)
            {
                symbols.Add(new TeOaeSymbol(i * frequencyResolution, yCollection[i]));
            }

            symbols.Add(new TeOaeSymbol(XAxisMax, YAxisMin));

            return symbols;
        }

        /// <summary>
        /// The curve id is cast straight to TeCurve. A curve with no entry in the colour map is
        /// drawn black, and each call returns a new brush.
        /// </summary>
        private Brush GetColorForTest(int curveId)
        {
            Color color;
            TeCurve curve = (TeCurve)curveId;
            if (!_teCurveColors.TryGetValue(curve, out color))
            {
                color = Colors.Black;
            }

            return new SolidColorBrush(color);
        }

        /// <summary>
        /// A null map means every curve is visible. Otherwise the result is whatever TryGetValue
        /// writes to its out argument, which it must always assign, so the initial true does not
        /// decide the answer for a missing curve.
        /// </summary>
        private bool IsCurveVisible(int curveId)
        {
            if (_curveVisibility == null)
            {
                // If no visibility settings have been yet set then return visible for everything:
                return true;
            }

            bool isVisible = true;
            TeCurve curve = (TeCurve)curveId;
            _curveVisibility.TryGetValue(curve, out isVisible);
            return isVisible;
        }

        /// <summary>
        /// A null condition changes nothing. Otherwise UseWyswygSetting is set first, so the
        /// following parse picks the configuration path or the template path accordingly.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            UseWyswygSetting = !condition.UseTemplateDefinedSettings;

            ParseSettings();
            UpdateData();
        }

        /// <summary>
        /// These two methods only flip IsPrintMode, whose setter re-evaluates HideElement.
        /// </summary>
        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        

        /// <summary>
        /// Localized strings are read through a ResourceManager whose base name matches this class.
        /// Each accessor throws InvalidOperationException when its key is missing instead of
        /// returning null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        static class Lang
        {

            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph.TeOaeGraphViewModel", typeof(TeOaeGraphViewModel).Assembly);

            ///<summary>
            ///"TE-OAE Graph" string from TeOaeGraphTitle
            ///</summary>
            public static string TeOaeGraphTitle() {
                // GetString returns null for an absent key, and that case is turned into the
                // exception below.
                string result = _rm.GetString("TeOaeGraphTitle");
                if (result == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: TeOaeGraphTitle");
                }
                return result;
            }
          

            ///<summary>
            ///"SOAE Graph" string from SeOaeGraphTitle
            ///</summary>
            public static string SeOaeGraphTitle() {
                string result = _rm.GetString("SeOaeGraphTitle");
                if (result == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: SeOaeGraphTitle");
                }
                return result;
            }
          

            ///<summary>
            ///"Left" string from LeftEarCaption
            ///</summary>
            public static string LeftEarCaption() {
                string result = _rm.GetString("LeftEarCaption");
                if (result == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: LeftEarCaption");
                }
                return result;
            }
          

            ///<summary>
            ///"Right" string from RightEarCaption
            ///</summary>
            public static string RightEarCaption() {
                string result = _rm.GetString("RightEarCaption");
                if (result == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: RightEarCaption");
                }
                return result;
            }
        }
    }
}
