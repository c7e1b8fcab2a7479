using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.Events;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.Common;
using IxbeVel.Oae.DpModel.Interface.DpIo;
using IxbeVel.Oae.DpPresentation.Interface;
using IxbeVel.Oae.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoGraph
{
    [RegisterType(typeof(IDpIoGraphViewModel))]
    [GenerateLangText("DpIoGraphTitle", "DP I/O Graph")]
    [GenerateLangText("LeftEarCaption", "Left")]
    [GenerateLangText("RightEarCaption", "Right")]
    [RegisterResource("ViewModel\\DpIoGraph\\Resources.xaml")]
    public class DpIoGraphViewModel : ViewModelBase, IDpIoGraphViewModel, IHandlePrintConditionReportElement
    {
        /// <summary>
        /// Setting key for "ShowIFContent" setting
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// minimum height for dpIo graph
        /// </summary>
        public const double DP_IO_GRAPH_MIN_HEIGHT = 220;

        /// <summary>
        /// minimum width for dpIo graph
        /// </summary>
        public const double DP_IO_GRAPH_MIN_WIDTH = 220;

        /// <summary>
        /// original height for dpIo graph
        /// </summary>
        public const double DP_IO_GRAPH_ORIGINAL_HEIGHT = 295;

        /// <summary>
        /// original width for dpIo graph
        /// </summary>
        public const double DP_IO_GRAPH_ORIGINAL_WIDTH = 328;

        /// <summary>
        /// Dp io graph x axis caption setting key
        /// </summary>
        public const string DP_IO_GRAPH_XAXIS_CAPTION_SETTING_KEY = "DpIoGraphXAxisCaption";

        /// <summary>
        /// Dp io graph y axis caption setting key
        /// </summary>
        public const string DP_IO_GRAPH_YAXIS_CAPTION_SETTING_KEY = "DpIoGraphYAxisCaption";

        /// <summary>
        /// Dp io graph view mode setting key
        /// </summary>
        public const string DP_IO_GRAPH_VIEW_MODE_SETTING_KEY = "DpIoGraphViewMode";

        /// <summary>
        /// Dp io graph normative data selection setting key
        /// </summary>
        public const string DP_IO_GRAPH_NORMATIVE_DATA_SELECTION_SETTING_KEY = "NormativeDataSelection";

        /// <summary>
        /// Dp io curve1 color setting key
        /// </summary>
        public const string DP_IO_CURVE1_COLOR_SETTING_KEY = "DpIoCurve1Color";

        /// <summary>
        /// Dp io curve2 color setting key
        /// </summary>
        public const string DP_IO_CURVE2_COLOR_SETTING_KEY = "DpIoCurve2Color";

        /// <summary>
        /// Dp io curve3 color setting key
        /// </summary>
        public const string DP_IO_CURVE3_COLOR_SETTING_KEY = "DpIoCurve3Color";

        /// <summary>
        /// Dp io curve4 color setting key
        /// </summary>
        public const string DP_IO_CURVE4_COLOR_SETTING_KEY = "DpIoCurve4Color";

        /// <summary>
        /// Dp io curve5 color setting key
        /// </summary>
        public const string DP_IO_CURVE5_COLOR_SETTING_KEY = "DpIoCurve5Color";

        /// <summary>
        /// Dp io curve6 color setting key
        /// </summary>
        public const string DP_IO_CURVE6_COLOR_SETTING_KEY = "DpIoCurve6Color";

        /// <summary>
        /// Dp io curve ear visibility setting key
        /// </summary>
        public const string DP_IO_EAR_CURVE_VISIBILITY_SETTING_KEY = "DpIoEarCurveVisibility";

        /// <summary>
        /// Curve1 Visibility Setting Key
        /// </summary>
        public const string
            CURVE1_VISIBILITY_SETTING_KEY = "Curve1Visibility";

        /// <summary>
        /// Curve2 Visibility Setting Key
        /// </summary>
        public const string
            CURVE2_VISIBILITY_SETTING_KEY = "Curve2Visibility";

        /// <summary>
        /// Curve3 Visibility Setting Key
        /// </summary>
        public const string
            CURVE3_VISIBILITY_SETTING_KEY = "Curve3Visibility";

        /// <summary>
        /// Curve4 Visibility Setting Key
        /// </summary>
        public const string
            CURVE4_VISIBILITY_SETTING_KEY = "Curve4Visibility";

        /// <summary>
        /// Curve5 Visibility Setting Key
        /// </summary>
        public const string
            CURVE5_VISIBILITY_SETTING_KEY = "Curve5Visibility";

        /// <summary>
        /// Curve6 Visibility Setting Key
        /// </summary>
        public const string
            CURVE6_VISIBILITY_SETTING_KEY = "Curve6Visibility";

        /// <summary>
        /// Dp io graph normative data setting key
        /// </summary>
        public const string DP_IO_GRAPH_NORMATIVE_DATA_SETTING_KEY =
            "NormativeDataOverLaySelection";

        /// <summary>
        /// Dp io graph noise floor setting key
        /// </summary>
        public const string DP_IO_GRAPH_NOISE_FLOOR_SETTING_KEY =
            "NoiseFloorOverLaySelection";

        /// <summary>
        /// Dp io graph one standard deviation setting key
        /// </summary>
        public const string DP_IO_GRAPH_ONE_STANDARD_DEVIATION_SETTING_KEY =
            "OneStandardDeviationOverLaySelection";

        /// <summary>
        /// Dp io graph two standard deviation setting key
        /// </summary>
        public const string DP_IO_GRAPH_TWO_STANDARD_DEVIATION_SETTING_KEY =
            "TwoStandardDeviationOverLaySelection";

        /// <summary>
        /// Dp io graph internal noise level setting key
        /// </summary>
        public const string DP_IO_GRAPH_INTERNAL_NOISE_LEVEL_SETTING_KEY =
            "InternalNoiseLevelOverLaySelection";

        /// <summary>
        /// Dp io graph show historic data setting key
        /// </summary>
        public const string DP_IO_GRAPH_SHOW_HISTORIC_DATA_SETTING_KEY =
            "DpIoShowHistoricDataOverlay";

        /// <summary>
        /// Dp Io setting key
        /// </summary>
        public const string DP_IO_GRAPH_SETTINGS_KEY = "DpIoGraphSettings";

        /// <summary>
        /// Graph setting key for Dp output scale max setting
        /// </summary>
        public const string GRAPH_SETTINGS_DP_OUTPUT_SCALE_MAX = "DpOutputScaleMax";

        /// <summary>
        /// Graph setting key for Dp output scale min setting
        /// </summary>
        public const string GRAPH_SETTINGS_DP_OUTPUT_SCALE_MIN = "DpOutputScaleMin";

        /// <summary>
        /// Graph setting key for Input scale max setting
        /// </summary>
        public const string GRAPH_SETTINGS_INPUT_SCALE_MAX = "InputScaleMax";

        /// <summary>
        /// Graph setting key for Input scale min setting
        /// </summary>
        public const string GRAPH_SETTINGS_INPUT_SCALE_MIN = "InputScaleMin";

        /// <summary>
        /// dp types setting key
        /// </summary>
        public const string DP_IO_DISPLAYED_DP_TYPE_SETTING_KEY = "DisplayedDP";

        /// <summary>
        /// dp 1 type key for the settings
        /// </summary>
        public const string DP_IO_DISPLAYED_DP1_TYPE_KEY = "DPType1";

        /// <summary>
        /// dp 2 type key for the settings
        /// </summary>
        public const string DP_IO_DISPLAYED_DP2_TYPE_KEY = "DPType2";

        /// <summary>
        /// Size of the dp symbols.
        /// </summary>
        private const double _symbolSize = 8;

        /// <summary>
        /// pixel added on axes of the diagram to ensure not clipping the displayed data
        /// </summary>
        private const int _axesMargin = 3;

        /// <summary>
        /// instance of the current dp controller for ear: left
        /// </summary>
        private readonly ICurrentDpController<DpIoLId> _currentDpIoLeftController;

        /// <summary>
        /// instance of the current dp controller for ear: right
        /// </summary>
        private readonly ICurrentDpController<DpIoRId> _currentDpIoRightController;

        /// <summary>
        /// Instance of the symbol provider
        /// </summary>
        private readonly IDpSymbolProvider _symbolProvider;

        /// <summary>
        /// instance of the configuration manager 
        /// </summary>
        private readonly ValdaVan.Modules.Common.ConfigurationRepository.Interface.IConfigurationRepository<
            ValdaVan.Modules.Common.ConfigurationRepository.Interface.ViewSettingsCategory>
            _configurationRepository;

        /// <summary>
        /// instance of the logger
        /// </summary>
        private readonly ValdaVan.Modules.Common.Logger.Interface.ILogger _logger;

        /// <summary>
        /// instance of the normative data provider
        /// </summary>
        private readonly IDpIoNormativeDataProvider _normativeDataProvider;

        /// <summary>
        /// holds the configuration model
        /// </summary>
        private IDpIoConfigurationModel _configurationModel;

        /// <summary>
        /// holds the reference of curve colors
        /// </summary>
        private IDpIoCurveColors _curveColorsReference;

        /// <summary>
        /// holds the reference of curve visibility
        /// </summary>
        private IDpIoCurveVisibility _curveVisibilityReference;

        /// <summary>
        /// holds the reference of overlay configuration
        /// </summary>
        private IDpIoOverlayConfiguration _overlayConfigurationReference;

        /// <summary>
        /// holds the reference to graph settings
        /// </summary>
        private IDpIoGraphSettings _graphSettingsReference;

        /// <summary>
        /// holds the reference to dp setting
        /// </summary>
        private DisplayDp? _dpTypeReference;

        /// <summary>
        /// holds the normative data selection string
        /// </summary>
        private string _normativeDataSelection;

        /// <summary>
        /// holds the normativeData selection value
        /// </summary>
        private IDpIoNormativeData _normativeData;
        private ReportElementSettingsVO _settings;
        private DpPointSymbolType? _symbolType;

        private IDpRepository<DpIoLId> _repositoryL;
        private IDpRepository<DpIoRId> _repositoryR;

        /// <summary>
        /// updater for the selected left ear data model
        /// </summary>
        private ViewModelUpdater _viewModelUpdaterLeft;

        /// <summary>
        /// updater for the selected right ear data model
        /// </summary>
        private ViewModelUpdater _viewModelUpdaterRight;

        public DpIoGraphViewModel(ICurrentDpController<DpIoLId> currentDpIoLeftController,
            ICurrentDpController<DpIoRId> currentDpIoRightController, IGUIMessenger messenger,
            IDpSymbolProvider symbolProvider,
            ValdaVan.Modules.Common.ConfigurationRepository.Interface.IConfigurationRepository<
                ValdaVan.Modules.Common.ConfigurationRepository.Interface.ViewSettingsCategory>
                configurationRepository,
            ValdaVan.Modules.Common.Logger.Interface.ILogger logger,
            IDpIoNormativeDataProvider normativeDataProvider, IDpRepository<DpIoLId> repositoryL, IDpRepository<DpIoRId> repositoryR
            )
        {
            _currentDpIoLeftController = currentDpIoLeftController;
            _currentDpIoRightController = currentDpIoRightController;
            _symbolProvider = symbolProvider;
            _configurationRepository = configurationRepository;
            _logger = logger;
            _normativeDataProvider = normativeDataProvider;
            _repositoryL = repositoryL;
            _repositoryR = repositoryR;

            messenger.Register<DpIoCurveVisibilityChangedEvent>(this, DpIoCurveVisibilityChanged);
            messenger.Register<DpIoCurveColorUpdatedEvent>(this, DpIoCurveColorConfigurationChanged);
            messenger.Register<DpIoDisplayDpUpdatedEvent>(this, DpIoDisplayDpUpdated);
            messenger.Register<DpIoNormativeDataUpdatedEvent>(this, DpIoNormativeDataUpdated);
            messenger.Register<DpIoOverlayConfigurationUpdatedEvent>(this, DpIoOverlayDataUpdated);
            messenger.Register<DpIoSymbolTypeUpdatedEvent>(this, DpIoSymbolConfigurationUpdated);
            _viewModelUpdaterLeft = new ViewModelUpdater(messenger);
            // Each ear has its own updater, so a change to either ear's current data triggers a
            // redraw, even though only the ear in view is drawn.
            _viewModelUpdaterLeft?.RegisterUpdatesOnSelectedDataModel(CurrentDpLeftDataChanged,
                _currentDpIoLeftController);

            _viewModelUpdaterRight = new ViewModelUpdater(messenger);
            _viewModelUpdaterRight?.RegisterUpdatesOnSelectedDataModel(CurrentDpRightDataChanged,
                _currentDpIoRightController);

            // generate id
            InstanceId = Guid.NewGuid();

            // The collection is created once here. UpdateData only clears it, so bindings to
            // Series stay valid.
            Series = new ObservableCollection<IGraphLayer>();
            // A weak event subscription keeps the symbol provider from holding this view model
            // alive. When symbols change, the series is rebuilt.
            WeakEventManager<IDpSymbolProvider, EventArgs>.AddHandler(_symbolProvider, nameof(IDpSymbolProvider.SymbolsUpdated), _symbolProvider_SymbolsUpdated);
        }

        private void _symbolProvider_SymbolsUpdated(object sender, EventArgs e)
        {
            UpdateData();
        }

        #region IReportElement

        public string DisplayName => Lang.DpIoGraphTitle();

        #endregion

        #region IDpIoGraphViewModel

        private void DpIoSymbolConfigurationUpdated(DpIoSymbolTypeUpdatedEvent ev)
        {
            // In template-settings mode, live configuration events are ignored, so the report
            // shows only what the template settings define.
            if (!UseWyswygSetting)
            {
                return;
            }
            _symbolType = ev.SymbolType;
            UpdateData();
        }

        public void Initialize(
            ReportElementSettingsVO settings)
        {
            // The configuration model must be loaded before the settings are parsed, because every
            // Parse method reads from it.
            _configurationModel = _configurationRepository.GetConfigurationModel(DpIoConfigurationId.UniqueId) as IDpIoConfigurationModel;
            SettingsUpdated(settings);
        }

        public Guid InstanceId { get; private set; }

        public double MinHeight => DP_IO_GRAPH_MIN_HEIGHT;

        public double MinWidth => DP_IO_GRAPH_MIN_WIDTH;

        public double OriginalHeight => DP_IO_GRAPH_ORIGINAL_HEIGHT;

        public double OriginalWidth => DP_IO_GRAPH_ORIGINAL_WIDTH;

        public bool IsPrintMode
        {
            get { return GetValue<bool>(nameof(IsPrintMode)); }
            private set
            {
                SetValue(nameof(IsPrintMode), value);
                // Print mode changes whether the element is hidden, so this is re-evaluated
                // whenever the mode changes.
                VerifyConditionalDisplay();
            }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(nameof(ShowIfContent)); }
            set { SetValue(nameof(ShowIfContent), value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(nameof(HideElement)); }
            set { SetValue(nameof(HideElement), value); }
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void VerifyConditionalDisplay()
        {
            // The element is hidden only in print mode when "show if content" is set and there are
            // no tests. In design mode it is always shown.
            if (ShowIfContent && IsPrintMode)
            {
                if (Tests != null && Tests.Count > 0)
                {
                    HideElement = false;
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

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            // The print condition decides whether live configuration (WYSIWYG) or template
            // settings take effect. The settings are then parsed again so the choice applies at
            // once.
            UseWyswygSetting = !condition.UseTemplateDefinedSettings;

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
        /// Gets or sets x axis caption
        /// </summary>
        public string XAxisCaption
        {
            get { return GetValue<string>(nameof(XAxisCaption)); }
            private set { SetValue(nameof(XAxisCaption), value); }
        }

        /// <summary>
        /// Gets or sets y axis caption
        /// </summary>
        public string YAxisCaption
        {
            get { return GetValue<string>(nameof(YAxisCaption)); }
            private set { SetValue(nameof(YAxisCaption), value); }
        }

        /// <summary>
        /// Gets x axis minimum
        /// </summary>
        public double XAxisMin
        {
            get { return GetValue<double>(nameof(XAxisMin)); }
            private set { SetValue(nameof(XAxisMin), value); }
        }

        /// <summary>
        /// Gets x axis maximum
        /// </summary>
        public double XAxisMax
        {
            get { return GetValue<double>(nameof(XAxisMax)); }
            private set { SetValue(nameof(XAxisMax), value); }
        }

        /// <summary>
        /// Gets y axis minimum
        /// </summary>
        public double YAxisMin
        {
            get { return GetValue<double>(nameof(YAxisMin)); }
            private set { SetValue(nameof(YAxisMin), value); }
        }

        /// <summary>
        /// Gets y axis maximum
        /// </summary>
        public double YAxisMax
        {
            get { return GetValue<double>(nameof(YAxisMax)); }
            private set { SetValue(nameof(YAxisMax), value); }
        }

        /// <summary>
        /// Gets x axis minor ticks
        /// </summary>
        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>(nameof(XAxisMinorTicks)); }
            private set { SetValue(nameof(XAxisMinorTicks), value); }
        }

        /// <summary>
        /// Gets x axis major ticks
        /// </summary>
        public DoubleCollection XAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>(nameof(XAxisMajorTicks)); }
            private set { SetValue(nameof(XAxisMajorTicks), value); }
        }

        /// <summary>
        /// Gets y axis major ticks
        /// </summary>
        public DoubleCollection YAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>(nameof(YAxisMajorTicks)); }
            private set { SetValue(nameof(YAxisMajorTicks), value); }
        }

        /// <summary>
        /// Gets dp view mode
        /// </summary>
        public OaeViewMode DpIoGraphViewMode
        {
            get { return GetValue<OaeViewMode>(DP_IO_GRAPH_VIEW_MODE_SETTING_KEY); }
            private set { SetValue<OaeViewMode>(DP_IO_GRAPH_VIEW_MODE_SETTING_KEY, value); }
        }

        /// <summary>
        /// Gets tests
        /// </summary>
        public ReadOnlyCollection<DpTest> Tests
        {
            get { return GetValue<ReadOnlyCollection<DpTest>>(nameof(Tests)); }
            private set { SetValue(nameof(Tests), value); }
        }

        /// <summary>
        /// Gets chart series
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>(nameof(Series)); }
            private set { SetValue(nameof(Series), value); }
        }

        /// <summary>
        /// Gets ear caption
        /// </summary>
        public string EarCaption
        {
            get { return GetValue<string>(nameof(EarCaption)); }
            private set { SetValue(nameof(EarCaption), value); }
        }

        /// <summary>
        /// Gets or sets the use of Wysiwyg settings.
        /// </summary>
        public bool UseWyswygSetting
        {
            get { return GetValue<bool>(nameof(UseWyswygSetting)); }
            set { SetValue(nameof(UseWyswygSetting), value); }
        }

        #endregion IDpIoGraphViewModel

        /// <summary>
        /// parses settings.
        /// </summary>
        private void ParseSettings()
        {
            // The view mode is parsed before the curve visibility and the ear caption that depend
            // on it. The axes are updated last because they read the parsed graph settings.
            ParseShowIFContentSettings(_settings);
            ParseViewModeSetting();
            ParseDisplayedDpSetting();
            ParseAxisCaptions();
            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
            ParseGraphSettings();
            ParseOverlaySelectionSettings();
            ParseNormativeDataSetting();
            UpdateGraphAxes();
        }

        /// <summary>
        /// update the diagram data series
        /// </summary>
        private void UpdateData()
        {
            // The series is rebuilt completely on every change, so each update handler can simply
            // call this method without removing layers itself.
            Series.Clear();
            // Tests stays null when the selected ear has no current data, and
            // VerifyConditionalDisplay then treats the element as having no content.
            Tests = null;
            // Any view mode other than Left or Right leaves the graph empty.
            switch (DpIoGraphViewMode)
            {
                case OaeViewMode.Left:
                    if (_currentDpIoLeftController.CurrentDpData != null)
                    {
                        Tests = _currentDpIoLeftController.CurrentDpData.Tests;
                        AddOverlaysToSeries();
                    }
                    break;
                case OaeViewMode.Right:
                    if (_currentDpIoRightController.CurrentDpData != null)
                    {
                        Tests = _currentDpIoRightController.CurrentDpData.Tests;
                        AddOverlaysToSeries();
                    }
                    break;
            }

            VerifyConditionalDisplay();
        }

        /// <summary>
        /// on current dp right data changed
        /// </summary>
        /// <param name="ev">event args</param>
        private void CurrentDpRightDataChanged(EventBase<DpIoRId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// on current dp left data changed
        /// </summary>
        /// <param name="ev">event args</param>
        private void CurrentDpLeftDataChanged(EventBase<DpIoLId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// dp io overlay data updated
        /// </summary>
        /// <param name="ev">dpio overlay updated event</param>
        private void DpIoOverlayDataUpdated(DpIoOverlayConfigurationUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }
            _overlayConfigurationReference = ev.OverlayConfiguration;
            UpdateData();
        }

        /// <summary>
        /// dp io normative data changed
        /// </summary>
        /// <param name="ev">Dp Io normative data updated event</param>
        private void DpIoNormativeDataUpdated(DpIoNormativeDataUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }
            _normativeData = ev.NormativeData;
            UpdateData();
        }

        /// <summary>
        /// Dp io dp display event
        /// </summary>
        /// <param name="ev">Dp display updated event</param>
        private void DpIoDisplayDpUpdated(DpIoDisplayDpUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }
            _dpTypeReference = ev.DisplayDp;
            UpdateData();
        }

        /// <summary>
        /// on dp io curve color configuration changed.
        /// </summary>
        /// <param name="ev">dp io curve color upated event</param>
        private void DpIoCurveColorConfigurationChanged(DpIoCurveColorUpdatedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }
            _curveColorsReference = ev.CurveColors;
            UpdateData();
        }

        /// <summary>
        /// changes the display of curves visibility.
        /// </summary>
        /// <param name="ev">dp io curve visibility changed event</param>
        private void DpIoCurveVisibilityChanged(DpIoCurveVisibilityChangedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }
            // Only the visibility set for the ear currently shown is taken. Any mode other than
            // Left falls back to the right-ear visibility.
            if (DpIoGraphViewMode == OaeViewMode.Left)
            {
                _curveVisibilityReference = ev.CurveVisibilityLeft;
            }
            else
            {
                _curveVisibilityReference = ev.CurveVisibilityRight;
            }

            UpdateData();
        }

        /// <summary>
        /// initializes graph axes.
        /// </summary>
        private void UpdateGraphAxes()
        {
            // minmax
            Tuple<double, double, double, double> range = FrequencyRange();
            // If no graph settings were resolved, the previous axis limits are kept.
            if (range != null)
            {
                XAxisMin = range.Item1;
                XAxisMax = range.Item2;
                YAxisMin = range.Item3;
                YAxisMax = range.Item4;
            }

            // The tick positions are fixed and do not follow the configured scale range.
            XAxisMinorTicks = new DoubleCollection { 0, 10, 20, 30, 40, 50, 60, 70, 80 };
            YAxisMajorTicks = new DoubleCollection { -30, -20, -10, 0, 10, 20, 30, 40, 50, 60 };
        }

        /// <summary>
        /// picks up view mode setting
        /// </summary>
        private void ParseViewModeSetting()
        {
            var viewModeString = _settings.GetStringSetting(DP_IO_GRAPH_VIEW_MODE_SETTING_KEY);
            OaeViewMode viewMode;
            // A missing or unparsable view mode falls back to the left ear.
            DpIoGraphViewMode = Enum.TryParse(viewModeString, out viewMode)
                ? viewMode
                : OaeViewMode.Left;

            EarCaption = GetEarCaption(DpIoGraphViewMode);
        }


        /// <summary>
        /// picks up axis captions settings.
        /// </summary>
        private void ParseAxisCaptions()
        {
            YAxisCaption = _settings.GetTranslatableSetting(DP_IO_GRAPH_YAXIS_CAPTION_SETTING_KEY);
            XAxisCaption = _settings.GetTranslatableSetting(DP_IO_GRAPH_XAXIS_CAPTION_SETTING_KEY);
        }

        /// <summary>
        /// picks up curve color settings.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            // This may be null if no configuration model was loaded. GetPreferredValue is then
            // called on a null receiver, which only works because it is an extension method.
            IDpIoCurveColors curveColors = _configurationModel?.DpIoConfiguration?.CurveColors;
            var curveColorsSettings = new CurveColors
            {
                {DpIoCurve.Curve1, GetBrushFromHexValue(_settings.GetColorSetting(DP_IO_CURVE1_COLOR_SETTING_KEY))},
                {DpIoCurve.Curve2, GetBrushFromHexValue(_settings.GetColorSetting(DP_IO_CURVE2_COLOR_SETTING_KEY))},
                {DpIoCurve.Curve3, GetBrushFromHexValue(_settings.GetColorSetting(DP_IO_CURVE3_COLOR_SETTING_KEY))},
                {DpIoCurve.Curve4, GetBrushFromHexValue(_settings.GetColorSetting(DP_IO_CURVE4_COLOR_SETTING_KEY))},
                {DpIoCurve.Curve5, GetBrushFromHexValue(_settings.GetColorSetting(DP_IO_CURVE5_COLOR_SETTING_KEY))},
                {DpIoCurve.Curve6, GetBrushFromHexValue(_settings.GetColorSetting(DP_IO_CURVE6_COLOR_SETTING_KEY))}
            };

            // GetPreferredValue chooses between the live configuration value and the value built
            // from template settings, depending on UseWyswygSetting. Every Parse method below
            // follows the same pattern.
            _curveColorsReference = curveColors.GetPreferredValue(curveColorsSettings, UseWyswygSetting);
        }

        /// <summary>
        /// Parse curve visibility settings.
        /// </summary>
        private void ParseCurveVisibilitySettings()
        {
            IDpIoCurveVisibility curveVisibility = null;
            // The view mode must be parsed before this, because the ear chosen here depends on it.
            // ParseSettings keeps that order.
            curveVisibility = DpIoGraphViewMode == OaeViewMode.Left
                ? _configurationModel?.DpIoConfiguration?.CurveVisibilityLeft
                : _configurationModel?.DpIoConfiguration?.CurveVisibilityRight;

            var curveVisibilitySettings = new DpCurveVisibility
            {
                {
                    DpIoCurve.Curve1,
                    _settings.GetBooleanSetting(CURVE1_VISIBILITY_SETTING_KEY) != null
                        ? _settings.GetBooleanSetting(CURVE1_VISIBILITY_SETTING_KEY).Value
                        : false
                },

                {
                    DpIoCurve.Curve2,
                    _settings.GetBooleanSetting(CURVE2_VISIBILITY_SETTING_KEY) != null
                        ? _settings.GetBooleanSetting(CURVE2_VISIBILITY_SETTING_KEY).Value
                        : false
                },
                {
                    DpIoCurve.Curve3,
                    _settings.GetBooleanSetting(CURVE3_VISIBILITY_SETTING_KEY) != null
                         ? _settings.GetBooleanSetting(CURVE3_VISIBILITY_SETTING_KEY).Value
                        : false
                },
                {
                    DpIoCurve.Curve4,
                    _settings.GetBooleanSetting(CURVE4_VISIBILITY_SETTING_KEY) != null
                        ? _settings.GetBooleanSetting(CURVE4_VISIBILITY_SETTING_KEY).Value
                        : false
                },
                {
                    DpIoCurve.Curve5,
                    _settings.GetBooleanSetting(CURVE5_VISIBILITY_SETTING_KEY) != null
                        ? _settings.GetBooleanSetting(CURVE5_VISIBILITY_SETTING_KEY).Value
                        : false
                },
                {
                    DpIoCurve.Curve6,
                    _settings.GetBooleanSetting(CURVE6_VISIBILITY_SETTING_KEY) != null
                        ? _settings.GetBooleanSetting(CURVE6_VISIBILITY_SETTING_KEY).Value
                        : false
                }
            };

            _curveVisibilityReference = curveVisibility.GetPreferredValue(curveVisibilitySettings, UseWyswygSetting);
        }

        /// <summary>
        /// pick up graph settings.
        /// </summary>
        private void ParseGraphSettings()
        {
            IDpIoGraphSettings graphSettings = _configurationModel?.DpIoConfiguration?.GraphSettings;
            var graphSettingsValue = new DpIoGraphSettings
            {
                InputScaleMinimum = _settings.GetIntSetting(GRAPH_SETTINGS_INPUT_SCALE_MIN) != null
                    ? _settings.GetIntSetting(GRAPH_SETTINGS_INPUT_SCALE_MIN).Value
                    : 35,
                InputScaleMaximum = _settings.GetIntSetting(GRAPH_SETTINGS_INPUT_SCALE_MAX) != null
                    ? _settings.GetIntSetting(GRAPH_SETTINGS_INPUT_SCALE_MAX).Value
                    : 75,
                OutputScaleMinimum = _settings.GetIntSetting(GRAPH_SETTINGS_DP_OUTPUT_SCALE_MIN) != null
                    ? _settings.GetIntSetting(GRAPH_SETTINGS_DP_OUTPUT_SCALE_MIN).Value
                    : -30,
                OutputScaleMaximum = _settings.GetIntSetting(GRAPH_SETTINGS_DP_OUTPUT_SCALE_MAX) != null
                    ? _settings.GetIntSetting(GRAPH_SETTINGS_DP_OUTPUT_SCALE_MAX).Value
                    : 30,
            };

            _graphSettingsReference = graphSettings.GetPreferredValue<IDpIoGraphSettings>(graphSettingsValue, UseWyswygSetting);
        }

        /// <summary>
        /// parses overlay selection setings
        /// </summary>
        private void ParseOverlaySelectionSettings()
        {
            IDpIoOverlayConfiguration overlayConfiguration =
                _configurationModel?.DpIoConfiguration?.OverlayConfiguration;
            var overlayConfigurationSetting = new DpIoOverlayConfiguration
            {
                NormativeData = _settings.GetBooleanSetting(DP_IO_GRAPH_NORMATIVE_DATA_SETTING_KEY) != null
                    ? _settings.GetBooleanSetting(DP_IO_GRAPH_NORMATIVE_DATA_SETTING_KEY).Value
                    : false,
                NoiseFloor = _settings.GetBooleanSetting(DP_IO_GRAPH_NOISE_FLOOR_SETTING_KEY) != null
                    ? _settings.GetBooleanSetting(DP_IO_GRAPH_NOISE_FLOOR_SETTING_KEY).Value
                    : false,
                OneStandardDeviation =
                    _settings.GetBooleanSetting(DP_IO_GRAPH_ONE_STANDARD_DEVIATION_SETTING_KEY) != null
                        ? _settings.GetBooleanSetting(DP_IO_GRAPH_ONE_STANDARD_DEVIATION_SETTING_KEY).Value
                        : false,
                TwoStandardDeviation =
                    _settings.GetBooleanSetting(DP_IO_GRAPH_TWO_STANDARD_DEVIATION_SETTING_KEY) != null
                        ? _settings.GetBooleanSetting(DP_IO_GRAPH_TWO_STANDARD_DEVIATION_SETTING_KEY).Value
                        : false,
                InternalNoiseLevel =
                    _settings.GetBooleanSetting(DP_IO_GRAPH_INTERNAL_NOISE_LEVEL_SETTING_KEY) != null
                        ? _settings.GetBooleanSetting(DP_IO_GRAPH_INTERNAL_NOISE_LEVEL_SETTING_KEY).Value
                        : false,
                ShowHistoricData = _settings.GetBooleanSetting(DP_IO_GRAPH_SHOW_HISTORIC_DATA_SETTING_KEY) != null
                    ? _settings.GetBooleanSetting(DP_IO_GRAPH_SHOW_HISTORIC_DATA_SETTING_KEY).Value
                    : false,
            };
            _overlayConfigurationReference =
                overlayConfiguration.GetPreferredValue<IDpIoOverlayConfiguration>(overlayConfigurationSetting, UseWyswygSetting);
        }

        /// <summary>
        /// pick up normative data settings.
        /// </summary>
        private void ParseNormativeDataSetting()
        {
            IDpIoNormativeData dpNormativeData = _configurationModel?.DpIoConfiguration?.NormativeData;
            _normativeDataSelection = _settings.GetStringSetting(DP_IO_GRAPH_NORMATIVE_DATA_SELECTION_SETTING_KEY);
            IDpIoNormativeData normativeDataOverlay = null;

            normativeDataOverlay = _normativeDataProvider.GetNormativeDataByName(_normativeDataSelection);

            // The XML setting is used only when the provider has no entry by that name and no
            // normative data is held yet. The provider's result is kept only if that condition
            // fails.
            if (normativeDataOverlay == null && !string.IsNullOrEmpty(_normativeDataSelection) && _normativeData == null)
            {
                normativeDataOverlay = _settings.GetComplexXmlSetting<NormativeData>(DP_IO_GRAPH_NORMATIVE_DATA_SELECTION_SETTING_KEY);
            }
            _normativeData = dpNormativeData.GetPreferredValue(normativeDataOverlay, UseWyswygSetting);
        }

        /// <summary>
        /// pick up dp display settings.
        /// </summary>
        private void ParseDisplayedDpSetting()
        {
            DisplayDp? displayDp = _configurationModel?.DpIoConfiguration?.DisplayDp;
            // A missing or unknown displayed-DP setting falls back to Dp1.
            DisplayDp? displayDpSetting = Enum.TryParse(_settings.GetStringSetting(DP_IO_DISPLAYED_DP_TYPE_SETTING_KEY),
                out DisplayDp dpType)
                ? dpType
                : DisplayDp.Dp1;
            _dpTypeReference = displayDp.GetPreferredValue(displayDpSetting, UseWyswygSetting);
        }

        /// <summary>
        /// adds all overlays to the measurement series.
        /// </summary>
        private void AddOverlaysToSeries()
        {
            // With no tests there is nothing to draw, so all overlays, including historic curves,
            // are skipped.
            if (Tests == null || Tests.Count == 0)
            {
                return;
            }

            // The normative overlay is added first so it sits beneath the measured curves. The
            // noise polygons and historic curves are added after the measurement lines.
            AddNormativeDataOverlay();

            AddMeasurementOverlay();
            AddPolygonOverlaysToSeries();
            AddHistoricCurves();
        }

        /// <summary>
        /// adds measurement overlay to the view model series.
        /// </summary>
        private void AddMeasurementOverlay()
        {
            foreach (var test in Tests)
            {
                if (IsCurveVisible(test.CurveId))
                {
                    var colorBrush = GetColorForTest(test.CurveId);
                    var ear = DpIoGraphViewMode == OaeViewMode.Left ? Ear.Left : Ear.Right;

                    // create new collection with symbols.
                    AddLineSerieLayer(colorBrush, 2, _symbolSize,
                        test.DpPoints.Select(x =>
                            _symbolProvider.GetMeasurementSymbol(x.F2Level, x[DisplayTypeToDPTypeConverter(_dpTypeReference)].Dp, ear, test.CurveId, x.DpPointResult, _symbolType, colorBrush)));
                }
            }
        }

        public void AddHistoricCurves()
        {
            // draw last X curves in gray
            if (_overlayConfigurationReference.ShowHistoricData)
            {
                if (DpIoGraphViewMode == OaeViewMode.Left)
                {
                    var candidates = _repositoryL.GetDescriptors();
                    // Counts one fewer than the stored sessions so that the newest session, which
                    // is already drawn in colour as the current measurement, is never repeated as
                    // a grey curve. With 4 stored sessions, only the 3 oldest are drawn; with 0 or
                    // 1 sessions, nothing is drawn.
                    var count = candidates.Count() - 1; // -1 since last measurement will not be displayed as historic data
                    // Descriptors are walked in ascending key order, so the oldest sessions come
                    // first and the loop stops before reaching the last one. This relies on the
                    // key ordering matching session order.
                    foreach (var candidate in candidates.OrderBy(x => x.Key))
                    {
                        // The counter is decremented even when a read model or its data set is
                        // missing, so a missing session still uses up one of the slots and is not
                        // made up for by a newer one.
                        if (count <= 0) break;
                        var model = _repositoryL.GetReadModel(candidate.Value);
                        if (model != null && model.DataSet != null)
                        {
                            DrawHistoricCurve(model.DataSet.Tests, model.DataSet.SessionStartTime);
                        }
                        count--;
                    }
                }
                else
                {
                    // The right-ear branch sorts before counting, and the left-ear branch sorts
                    // inside the loop. Both give the same count and the same oldest-first order.
                    var candidates = _repositoryR.GetDescriptors().OrderBy(x => x.Key);
                    var count = candidates.Count() - 1; // -1 since last measurement will not be displayed as historic data
                    foreach (var candidate in candidates)
                    {
                        if (count <= 0) break;
                        var model = _repositoryR.GetReadModel(candidate.Value);
                        if (model != null && model.DataSet != null)
                        {
                            DrawHistoricCurve(model.DataSet.Tests, model.DataSet.SessionStartTime);
                        }
                        count--;
                    }
                }
            }
        }

        private void DrawHistoricCurve(ReadOnlyCollection<DpTest> histroicTests, DateTime curveSetId)
        {
            foreach (var test in histroicTests)
            {
                Ear ear = DpIoGraphViewMode == OaeViewMode.Left ? Ear.Left : Ear.Right;
                // Each historic test is drawn only if the configuration's curve selection asks for
                // that ear, curve id and session start time. The session start time is the
                // identifier of the curve set. This call needs the configuration model, so it must
                // have been loaded in Initialize.
                if (_configurationModel.DpIoConfiguration.CurveSelection.ShowCurve(ear, test.CurveId, curveSetId))
                {
                    bool isHighlighted = _configurationModel.DpIoConfiguration.CurveSelection.IsHighlightedCurve(ear, test.CurveId, curveSetId);

                    Brush colorBrush = Brushes.Gray;

                    var line = new LineShape();
                    // Highlighted historic curves use a line thickness of 2 and the rest use 1,
                    // while the colour stays gray. The measured curves use thickness 2 and the
                    // curve colour.
                    line.SetFormatting(colorBrush, isHighlighted ? 2 : 1, _symbolSize, null);
                    line.SetLine(test.DpPoints.Select(x => _symbolProvider.GetHistoricalMeasurement(x.F2Level, x[DisplayTypeToDPTypeConverter(_dpTypeReference)].Dp, ear, test.CurveId, x.DpPointResult, _symbolType, colorBrush, isHighlighted)));

                    Series.Add(line);
                }
            }
        }

        /// <summary>
        /// add polygon overlays to the view model series.
        /// </summary>
        private void AddPolygonOverlaysToSeries()
        {
            if (_overlayConfigurationReference == null || Tests == null || !Tests.Any())
            {
                return;
            }

            foreach (var test in Tests)
            {
                // Points are checked for being non-empty because AddPolygonSeriesLayer calls First
                // and Last on them, and those calls throw on an empty sequence.
                if (IsCurveVisible(test.CurveId) && test.DpPoints != null && test.DpPoints.Any())
                {
                    if (_overlayConfigurationReference.NoiseFloor)
                    {
                        var formattingBrush = GetColorForTest(test.CurveId);
                        // GetColorForTest returns a new brush on every call, so setting the
                        // opacity here affects only this polygon. The three noise bands use
                        // decreasing opacity (0.4, 0.3, 0.2) so that where they overlap, the wider
                        // band looks lighter.
                        formattingBrush.Opacity = 0.4;
                        AddPolygonSeriesLayer(formattingBrush,
                            test.DpPoints.Select(x =>
                                new DpSymbol(x.F2Level, x[DisplayTypeToDPTypeConverter(DisplayDp.Dp1)].Noise)));
                    }
                    if (_overlayConfigurationReference.OneStandardDeviation)
                    {
                        var formattingBrush = GetColorForTest(test.CurveId);
                        formattingBrush.Opacity = 0.3;
                        AddPolygonSeriesLayer(formattingBrush,
                            test.DpPoints.Select(x =>
                                new DpSymbol(x.F2Level, x[DisplayTypeToDPTypeConverter(DisplayDp.Dp1)].NoiseStdDeviation +
                                                           x[DisplayTypeToDPTypeConverter(DisplayDp.Dp1)].Noise)));
                    }
                    if (_overlayConfigurationReference.TwoStandardDeviation)
                    {
                        var formattingBrush = GetColorForTest(test.CurveId);
                        formattingBrush.Opacity = 0.2;
                        AddPolygonSeriesLayer(formattingBrush,
                            test.DpPoints.Select(x =>
                                new DpSymbol(x.F2Level, x[DisplayTypeToDPTypeConverter(DisplayDp.Dp1)].NoiseStdDeviation *
                                                           2 + x[
                                                               DisplayTypeToDPTypeConverter(
                                                                   DisplayDp.Dp1)].Noise)));
                    }
                    if (_overlayConfigurationReference.InternalNoiseLevel)
                    {
                        var formattingBrush = GetColorForTest(test.CurveId);
                        // The internal noise level is drawn as a thin line without symbols, not as
                        // a filled area, and it uses the point's own NoiseFloor value rather than
                        // the per-DP-type noise.
                        AddLineSerieLayer(formattingBrush, 1, 0,
                            test.DpPoints.Select(x => new DpSymbol(x.F2Level, x.NoiseFloor)));
                    }
                }
            }
        }

        /// <summary>
        /// add normative data to the measurement series
        /// </summary>
        private void AddNormativeDataOverlay()
        {
            if (_overlayConfigurationReference != null && _overlayConfigurationReference.NormativeData &&
                _normativeData != null && Tests.Count(a => IsCurveVisible(a.CurveId)) == 1)
            {
                var test = Tests.First(a => IsCurveVisible(a.CurveId));
                // A setup is returned only if every test shares the same L1 and L2 minimum.
                // Otherwise it is null and the overlay is left out.
                DpIoMeasurementSetup dpIoTestSetting = GetDpIoMeasurementSetup(test.CurveId);
                if (dpIoTestSetting != null &&
                    _normativeDataProvider.IsNormativeOverlayValidForMeasurement(_normativeData,
                        dpIoTestSetting))
                {
                    var colorBrush = new SolidColorBrush(Colors.LightGray);
                    colorBrush.Opacity = 0.5;
                    var normativeOverlayLine = new LineShape();
                    normativeOverlayLine.SetFormatting(colorBrush, 1, 0, colorBrush, null);
                    IEnumerable<ISymbol> line;
                    // In WYSIWYG mode the provider builds the overlay with its WYSIWYG variant. In
                    // template mode it uses the plain overlay.
                    if (UseWyswygSetting == true)
                    {
                        line = _normativeDataProvider.GetNormativeDataOverlayWithWYSIWYG(
                            _normativeData, dpIoTestSetting);
                    }
                    else
                    {
                        line = _normativeDataProvider.GetNormativeDataOverlay(
                           _normativeData, dpIoTestSetting);
                    }
                    normativeOverlayLine.SetLine(line);
                    Series.Add(normativeOverlayLine);
                }
            }
        }

        /// <summary>
        /// gets dpIo test settings.
        /// </summary>
        /// <param name="curveId">target curve Id</param>
        /// <returns>dpIo measurement setup</returns>
        private DpIoMeasurementSetup GetDpIoMeasurementSetup(int curveId)
        {
            if (Tests != null && Tests.Count > 0)
            {
                DpTest test = Tests.FirstOrDefault(x => x.CurveId.Equals(curveId));
                if (test == null)
                {
                    return null;
                }

                if (test.MeasurementSetup is DpIoMeasurementSetup)
                {
                    DpIoMeasurementSetup firstTestSetup = (DpIoMeasurementSetup)test.MeasurementSetup;
                    // The `as` casts give null for a test whose setup is not a
                    // DpIoMeasurementSetup, and reading L1Minimum on that null would throw. This
                    // check assumes every test carries a DpIo setup.
                    if (Tests.All(f =>
                        (f.MeasurementSetup as DpIoMeasurementSetup).L1Minimum == firstTestSetup.L1Minimum &&
                        (f.MeasurementSetup as DpIoMeasurementSetup).L2Minimum == firstTestSetup.L2Minimum))
                    {
                        return firstTestSetup;
                    }
                }
            }

            // not found return 
            return null;
        }

        /// <summary>
        /// adds polygon series layer.
        /// </summary>
        /// <param name="formattingBrush">brush</param>
        /// <param name="points">contains the defined points</param>
        private void AddPolygonSeriesLayer(Brush formattingBrush, IEnumerable<ISymbol> points)
        {
            // add ending signals
            ISymbol firstPoint = points.First();
            // The polygon is closed by dropping down from the last point to YAxisMin and then back
            // to the first point's X, so the area between the curve and the bottom of the axis is
            // filled. YAxisMin must already be set by UpdateGraphAxes. Example: points at X 40 and
            // 70 become 40..70, then (70, YAxisMin), then (40, YAxisMin).
            ISymbol lastPoint = points.Last();
            List<ISymbol> line = points.ToList();
            line.Add(new DpSymbol(lastPoint.X, YAxisMin));
            line.Add(new DpSymbol(firstPoint.X, YAxisMin));

            var polygonSerie = new LineShape();
            // The outline is transparent with zero thickness, so only the fill brush is visible.
            polygonSerie.SetFormatting(new SolidColorBrush(Colors.Transparent), 0, 0, formattingBrush, null);
            polygonSerie.SetLine(line);
            Series.Add(polygonSerie);
        }

        /// <summary>
        /// adds a line serie layer
        /// </summary>
        /// <param name="lineBrush">connection lines</param>
        /// <param name="lineThickness">line thickness</param>
        /// <param name="symbolSize">symbol size</param>
        /// <param name="points">the points</param>
        private void AddLineSerieLayer(Brush lineBrush, double lineThickness, double symbolSize,
            IEnumerable<ISymbol> points)
        {
            var lineSerie = new LineShape();
            lineSerie.SetFormatting(lineBrush, lineThickness, symbolSize, null);
            lineSerie.SetLine(points);
            Series.Add(lineSerie);
        }

        /// <summary>
        /// gets the ear caption.
        /// </summary>
        /// <returns>title bar caption for ear</returns>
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
        /// returns frequency range in a Tuple.<xminmax,yminmax>
        /// </summary>
        private Tuple<double, double, double, double> FrequencyRange()
        {
            if (_graphSettingsReference == null)
            {
                return null;
            }

            // A margin of 3 is added on each side so that symbols at the scale limits are not
            // clipped. With the defaults 35..75 and -30..30, the axes become 32..78 and -33..33.
            return new Tuple<double, double, double, double>(_graphSettingsReference.InputScaleMinimum - _axesMargin,
                _graphSettingsReference.InputScaleMaximum + _axesMargin,
                _graphSettingsReference.OutputScaleMinimum - _axesMargin,
                _graphSettingsReference.OutputScaleMaximum + _axesMargin);
        }

        /// <summary>
        /// gets color from the hex color string.
        /// </summary>
        /// <param name="hexString">color as hex string</param>
        /// <returns>a color in brush mode</returns>
        private Color GetBrushFromHexValue(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                return Colors.Transparent;
            }

            // ConvertFromString throws on text that is not a valid colour.
            return (Color)ColorConverter.ConvertFromString(hexString);
        }

        /// <summary>
        /// gets color for the test symbol.
        /// </summary>
        /// <param name="curveId">target curve Id</param>
        /// <returns>color to display symbol</returns>
        private Brush GetColorForTest(int curveId)
        {
            Color curveBrushColor;
            // Curve ids are cast directly to DpIoCurve. If an id has no colour entry, black is
            // used.
            var dpIoCurve = (DpIoCurve)curveId;
            if (!_curveColorsReference.TryGetValue(dpIoCurve, out curveBrushColor))
            {
                curveBrushColor = Colors.Black;
            }
            return new SolidColorBrush(curveBrushColor);
        }

        /// <summary>
        /// determines if the symbols are visible in the measurement.
        /// </summary>
        /// <param name="curveId">target curve Id</param>
        /// <returns>returns true if the symbol is visible</returns>
        private bool IsCurveVisible(int curveId)
        {
            // Without visibility settings, every curve is shown. Once settings exist, a curve with
            // no entry is hidden.
            if (_curveVisibilityReference == null)
            {
                return true;
            }

            bool visibility; // default false
            var dpIoCurve = (DpIoCurve)curveId;
            _curveVisibilityReference.TryGetValue(dpIoCurve, out visibility);
            return visibility;
        }

        /// <summary>
        /// display type to dp type converter.
        /// </summary>
        /// <param name="displayType">display type</param>
        /// <returns>dp type</returns>
        private DpType DisplayTypeToDPTypeConverter(DisplayDp? displayType)
        {
            if (displayType != null)
            {
                switch (displayType)
                {
                    case DisplayDp.Dp1:
                        return DpType.Dp1;
                    case DisplayDp.Dp2:
                        return DpType.Dp2;
                }
            }
            // A null or unknown display type throws. Because of this, _dpTypeReference must be set
            // before any curve is drawn.
            throw new NotSupportedException("Unknown display type.");
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _resourceManager = new ResourceManager(
                "IxbeVel.Oae.DpPresentation.ViewModel.DpIoGraph.DpIoGraphViewModel",
                typeof(DpIoGraphViewModel).Assembly);

            public static string DpIoGraphTitle()
            {
                return GetString("DpIoGraphTitle");
            }

            public static string LeftEarCaption()
            {
                return GetString("LeftEarCaption");
            }

            public static string RightEarCaption()
            {
                return GetString("RightEarCaption");
            }

            private static string GetString(string key)
            {
                string value = _resourceManager.GetString(key);
                if (value == null)
                {
                    // A missing resource key throws instead of showing an empty caption.
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return value;
            }
        }

        #region helper classes

        /// <summary>
        /// helper class to serialize and deserialize curve colors
        /// </summary>
        private class CurveColors : Dictionary<DpIoCurve, Color>, IDpIoCurveColors
        {
            /// <summary>
            /// The clone copies the entries into a new dictionary of the same type. The Color keys
            /// and values are value types.
            /// </summary>
            public object Clone()
            {
                var newObject = new CurveColors();
                foreach (var curve in this)
                {
                    newObject.Add(curve.Key, curve.Value);
                }
                return newObject;
            }
        }

        /// <summary>
        /// helper class to serialize and deserialize curve visibility
        /// </summary>
        private class DpCurveVisibility : Dictionary<DpIoCurve, bool>, IDpIoCurveVisibility
        {
            public object Clone()
            {
                var newObject = new DpCurveVisibility();
                foreach (var visibility in this)
                {
                    newObject.Add(visibility.Key, visibility.Value);
                }
                return newObject;
            }
        }

        /// <summary>
        /// helper class to serialize and deserialize Overlay configuration.
        /// </summary>
        private class DpIoOverlayConfiguration : IDpIoOverlayConfiguration
        {
            /// <summary>
            /// Gets or sets normative data
            /// </summary>
            public bool NormativeData { get; set; }

            /// <summary>
            /// Gets or sets noise floor
            /// </summary>
            public bool NoiseFloor { get; set; }

            /// <summary>
            ///  Gets or sets first standard deviation
            /// </summary>
            public bool OneStandardDeviation { get; set; }

            /// <summary>
            ///  Gets or sets second standard deviation
            /// </summary>
            public bool TwoStandardDeviation { get; set; }

            /// <summary>
            ///  Gets or sets internal noise level
            /// </summary>
            public bool InternalNoiseLevel { get; set; }

            /// <summary>
            ///  Gets or sets historic data
            /// </summary>
            public bool ShowHistoricData { get; set; }
        }

        /// <summary>
        /// Template-side graph scale values are used when the template settings take precedence.
        /// </summary>
        private class DpIoGraphSettings : IDpIoGraphSettings
        {
            /// <summary>
            /// Gets or sets output scale maximum.
            /// </summary>
            public double OutputScaleMaximum { get; set; }

            /// <summary>
            /// Gets or sets output scale minimum.
            /// </summary>
            public double OutputScaleMinimum { get; set; }

            /// <summary>
            /// Gets or sets input scale maximum.
            /// </summary>
            public double InputScaleMaximum { get; set; }

            /// <summary>
            /// Gets or sets input scale minimum.
            /// </summary>
            public double InputScaleMinimum { get; set; }
        }

        #endregion
    }
}
