/*
 * Builds a report table of TE test results for one ear side, left or right, picked by a stored
 * view-mode setting. The constructor subscribes to data changes from both side controllers and to
 * curve colour and visibility events, and each of these calls UpdateData. UpdateData turns every
 * visible test of the chosen side into a TeTableItem: the first becomes CurrentItem, and each
 * later one is wrapped in a clone of this view model and stored in Children, after which
 * MultiPageDataUpdatedEvent is sent. Curve colours and visibility come from the shared TE
 * configuration model when UseWyswygSetting is true and that model is complete; otherwise they
 * come from the element's own settings keys. ParseSettings must build those colour and visibility
 * lists before UpdateData or UpdateSettings reads them, so Initialize (through SettingsUpdated)
 * has to run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.TeConfigurationModel.Interface;
using IxbeVel.Oae.TeConfigurationModel.Interface.Events;
using IxbeVel.Oae.TePresentation.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.TeOae;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Oae.CommonOaePresentation.Helpers;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeTable
{
    /// <summary>
    /// Report element for one ear's TE table. Instances made by the public constructor own Children
    /// and listen to events; clones made by Clone only carry a header, a Parent and one
    /// CurrentItem.
    /// </summary>
    [GenerateLangText("Name", "Te Table")]
    [GenerateLangText("TeDataHeaderLeft", "TE Data Left")]
    [GenerateLangText("TeDataHeaderRight", "TE Data Right")]
    [GenerateLangText("MeasurementModeLinear", "Linear")]
    [GenerateLangText("MeasurementModeNonLinear", "Non Linear")]
    [RegisterResource("ViewModel\\TeTable\\Resources.xaml")]
    [RegisterType(typeof(ITeTableViewModel))]
    public class TeTableViewModel : ViewModelBase, ITeTableViewModel
    {
        /// <summary>
        /// ParseSettings reads this setting as an OaeViewMode name; a missing or unparseable value
        /// falls back to Left.
        /// </summary>
        public const string TE_TABLE_VIEW_MODE_SETTING_KEY = "TeTableViewMode";

        /// <summary>
        /// Colour strings under these keys feed StaticSettingCurveColorList and are used only when
        /// the WYSIWYG configuration is not in effect; an empty value gives a Transparent brush.
        /// </summary>
        public const string TE_TABLE_COLOR_CURVE1_SETTING_KEY = "ColorCurve1";
        public const string TE_TABLE_COLOR_CURVE2_SETTING_KEY = "ColorCurve2";
        public const string TE_TABLE_COLOR_CURVE3_SETTING_KEY = "ColorCurve3";
        public const string TE_TABLE_COLOR_CURVE4_SETTING_KEY = "ColorCurve4";
        public const string TE_TABLE_COLOR_CURVE5_SETTING_KEY = "ColorCurve5";
        public const string TE_TABLE_COLOR_CURVE6_SETTING_KEY = "ColorCurve6";

        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// Visibility flags for the static path; a curve whose flag is false is left out of the
        /// table entirely.
        /// </summary>
        public const string CURVE1_VISIBILITY_SETTING_KEY = "Curve1Visibility";
        public const string CURVE2_VISIBILITY_SETTING_KEY = "Curve2Visibility";
        public const string CURVE3_VISIBILITY_SETTING_KEY = "Curve3Visibility";
        public const string CURVE4_VISIBILITY_SETTING_KEY = "Curve4Visibility";
        public const string CURVE5_VISIBILITY_SETTING_KEY = "Curve5Visibility";
        public const string CURVE6_VISIBILITY_SETTING_KEY = "Curve6Visibility";

        /// <summary>
        /// Set by SettingsUpdated and read by ParseSettings and the static Configure methods, so it
        /// must be assigned before PrintConditionChanged is called.
        /// </summary>
        private ReportElementSettingsVO _settings;

        private readonly ICurrentTeController<TeOaeLId> _currentTeOaeLeftController;
        private readonly ICurrentTeController<TeOaeRId> _currentTeOaeRightController;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private IGUIMessenger _messenger;
        /// <summary>
        /// Curve colours from the configuration model, replaced by SettingsUpdated and
        /// TeCurveColorUpdated; a null value here makes GetAcceptanceCriteriaBrush return null when
        /// the configuration model is complete.
        /// </summary>
        private TeCurveColors _colorConfiguration;
        private ITeConfigurationModel _configurationModel;

        /// <summary>
        /// Both colour lists are rebuilt from scratch on every ParseSettings call; only the one
        /// matching the current WYSIWYG state is rebuilt each time.
        /// </summary>
        private Dictionary<TeCurve, SolidColorBrush> WysWygSettingCurveColorList { get; set; }
        private Dictionary<TeCurve, SolidColorBrush> StaticSettingCurveColorList { get; set; }
        private Dictionary<TeCurve, bool> StaticSettingCurveVisibilityList { get; set; }
        /// <summary>
        /// Visibility map for the current side, used only on the WYSIWYG path; it is chosen by
        /// TeTableViewMode in ParseSettings and in TeCurveVisibilityChanged.
        /// </summary>
        private TeCurveVisibility _curveVisibility;

        private double _minHeight = 200;
        private double _minWidth = 260;

        private ILogger _logger;
        /// <summary>
        /// One updater per side, each wiring its controller's selected-data change to the matching
        /// handler.
        /// </summary>
        private ViewModelUpdater _viewModelUpdaterLeft;
        private ViewModelUpdater _viewModelUpdaterRight;

        public TeTableViewModel(
            ICurrentTeController<TeOaeLId> currentTeOaeLeftController,
            ICurrentTeController<TeOaeRId> currentTeOaeRightController,
            IGUIMessenger messenger,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            ILogger logger)
        {
            // Identifies this element in the MultiPageDataUpdatedEvent messages it sends.
            InstanceId = Guid.NewGuid();
            Children = new Collection<IMultipageReportElement>();
            _currentTeOaeLeftController = currentTeOaeLeftController;
            _currentTeOaeRightController = currentTeOaeRightController;
            _configurationRepository = configurationRepository;
            _messenger = messenger;
            _viewModelUpdaterLeft = new ViewModelUpdater(messenger);
            // The handlers go live here, before Initialize has supplied settings, so any change
            // notice that comes in early runs UpdateData without parsed colour or visibility
            // lists.
            _viewModelUpdaterLeft?.RegisterUpdatesOnSelectedDataModel<TeOaeLId>(CurrentTeLeftDataChanged, currentTeOaeLeftController);
            _viewModelUpdaterRight = new ViewModelUpdater(messenger);
            _viewModelUpdaterRight?.RegisterUpdatesOnSelectedDataModel<TeOaeRId>(CurrentTeRightDataChanged, currentTeOaeRightController);

            // Curve colour and visibility events are delivered to this instance through the
            // messenger.
            _messenger.Register<TeCurveColorUpdatedEvent>(this, TeCurveColorUpdated);
            _messenger.Register<TeCurveVisibilityChangedEvent>(this, TeCurveVisibilityChanged);

            _logger = logger;
            // Gives the table a placeholder row with the left-side header until real test data
            // arrives.
            InitializeDesignData();
        }

        public Guid InstanceId { get; private set; }

        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        public double MinHeight
        {
            get { return _minHeight; }
        }

        public double MinWidth
        {
            get { return _minWidth; }
        }

        public double OriginalHeight
        {
            get { return Double.NaN; }
        }

        public double OriginalWidth
        {
            get { return 260; }
        }

        public double ActualHeight
        {
            get { return GetValue<double>(); }
            set { SetValue<double>(value); }
        }

        public string TeTableHeader
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        public OaeViewMode TeTableViewMode
        {
            get { return GetValue<OaeViewMode>(); }
            private set { SetValue<OaeViewMode>(value); }
        }

        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>(); }
            private set { SetValue<SolidColorBrush>(value); }
        }

        public TeTableItem CurrentItem
        {
            get { return GetValue<TeTableItem>(); }
            private set { SetValue<TeTableItem>(value); }
        }

        /// <summary>
        /// Placeholder row shown while there is no data; UpdateData sets it to null once real items
        /// exist and rebuilds it when data disappears.
        /// </summary>
        public TeTableItem DesingDataItem
        {
            get { return GetValue<TeTableItem>(); }
            private set { SetValue<TeTableItem>(value); }
        }

        public Guid Id { get; private set; }

        public IMultipageReportElement Parent { get; private set; }

        /// <summary>
        /// Set by PrintConditionChanged as the inverse of the condition's
        /// UseTemplateDefinedSettings; when true and the configuration model is complete, colours
        /// and visibility follow the shared configuration.
        /// </summary>
        public bool UseWyswygSetting
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        public ICollection<IMultipageReportElement> Children
        {
            // Holds one clone view model per visible test after the first, so the report can lay
            // out further rows as separate elements.
            get { return GetValue<ICollection<IMultipageReportElement>>(); }
            private set { SetValue<ICollection<IMultipageReportElement>>(value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            private set { SetValue<bool>(value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        /// <summary>
        /// Used only by Clone; it sets no InstanceId, controllers, messenger or Children, so
        /// UpdateData on a clone returns immediately because Children is null.
        /// </summary>
        private TeTableViewModel(SolidColorBrush headerBackground)
        {
            HeaderBackground = headerBackground;
        }

        /// <summary>
        /// Initializes this instance with needed info like minimum element size 
        /// and print/design mode settings from the passed settings object.
        /// </summary>
        /// <param name="settings"></param>
        public void Initialize(ReportElementSettingsVO settings)
        {
            // The TE configuration model is fetched once here and kept for the WYSIWYG path;
            // SettingsUpdated fetches it again separately for the colours.
            var globalConfiguration = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
            _configurationModel = _configurationRepository.GetConfigurationModel(TeConfigurationId.UniqueId) as ITeConfigurationModel;
            if (globalConfiguration != null)
            {
                HeaderBackground = new SolidColorBrush(globalConfiguration.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global Configuration is null.");
            }

            // Runs the full settings pipeline so that the view mode, header, lists and data are
            // ready after initialization.
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;

            // _colorConfiguration is replaced only when colour and both visibility maps are all
            // present; otherwise the previous colours are kept.
            var curveConfigurations = _configurationRepository.GetConfigurationModel(TeConfigurationId.UniqueId) as ITeConfigurationModel;

            if (curveConfigurations != null &&
                curveConfigurations.Configuration != null &&
                curveConfigurations.Configuration.CurveColor != null &&
                curveConfigurations.Configuration.CurveVisibilityLeft != null &&
                curveConfigurations.Configuration.CurveVisibilityRight != null)
            {
                _colorConfiguration = curveConfigurations.Configuration.CurveColor;
            }

            // Order matters: ParseSettings sets the view mode and builds the colour and visibility
            // lists that UpdateData filters with and UpdateSettings colours with.
            ParseSettings();
            UpdateData();
            UpdateSettings();
        }

        /// <summary>
        /// Switch the visibilty of the Design mode controls to Visible.
        /// </summary>
        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        /// <summary>
        /// Switch the visibilty of the Design mode controls to hidden.
        /// </summary>
        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        private void InitializeDesignData()
        {
            // A new placeholder is created each time, with the left-side header whatever the
            // current view mode is.
            DesingDataItem = new TeTableItem();
            DesingDataItem.TeTableHeader = Lang.TeDataHeaderLeft();
        }

        private void CurrentTeRightDataChanged(EventBase<TeOaeRId> obj)
        {
            UpdateData();
        }

        private void CurrentTeLeftDataChanged(EventBase<TeOaeLId> obj)
        {
            UpdateData();
        }

        private void TeCurveVisibilityChanged(TeCurveVisibilityChangedEvent obj)
        {
            // Only the map for the side this table shows is kept; it affects filtering only on the
            // WYSIWYG path.
            if (TeTableViewMode == OaeViewMode.Left)
            {
                _curveVisibility = obj.CurveVisibilityLeft;
            }
            else
            {
                _curveVisibility = obj.CurveVisibilityRight;
            }

            UpdateData();
        }

        private void TeCurveColorUpdated(TeCurveColorUpdatedEvent obj)
        {
            // Brushes are read from WysWygSettingCurveColorList, which is built from
            // _colorConfiguration only in ParseSettings, so the new colours reach item brushes
            // once ParseSettings runs again.
            _colorConfiguration = obj.CurveColors;

            UpdateData();
        }

        private void ParseSettings()
        {
            string viewModeString = _settings.GetStringSetting(TE_TABLE_VIEW_MODE_SETTING_KEY);
            OaeViewMode viewMode;
            // Enum.TryParse also accepts numeric strings, so a stored value like "1" maps to the
            // enum member with that value.
            TeTableViewMode = Enum.TryParse<OaeViewMode>(viewModeString, out viewMode) ? viewMode : OaeViewMode.Left;
            TeTableHeader = GetTableHeader();
            // Clones have no event subscriptions of their own, so the header is pushed down to
            // them here.
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    var childTeTable = child as TeTableViewModel;
                    if (childTeTable != null)
                    {
                        childTeTable.TeTableHeader = TeTableHeader;
                    }
                }
            }

            // The WYSIWYG path needs every configuration part present; if any part is missing the
            // element falls back to its own stored colours and visibility even when
            // UseWyswygSetting is true.
            if (UseWyswygSetting && IsConfigurationModelPropertiesNotNull())
            {
                ConfigureWysWygCurveColor();
                _curveVisibility = TeTableViewMode == OaeViewMode.Left
                    ? _configurationModel.Configuration.CurveVisibilityLeft
                    : _configurationModel.Configuration.CurveVisibilityRight;
            }
            else
            {
                ConfigureStaticCurveColor();
                ConfigureStaticCurveVisibility();
            }
        }

        /// <summary>
        /// Returns true only when the model, its Configuration, CurveColor and both side visibility
        /// maps are all non-null; every WYSIWYG decision in the class depends on this check.
        /// </summary>
        private bool IsConfigurationModelPropertiesNotNull()
        {
            if (_configurationModel != null &&
                _configurationModel.Configuration != null &&
                _configurationModel.Configuration.CurveColor != null &&
                _configurationModel.Configuration.CurveVisibilityLeft != null &&
                _configurationModel.Configuration.CurveVisibilityRight != null)
            {
                return true;
            }
            return false;
        }

        private string GetTableHeader()
        {
            switch (TeTableViewMode)
            {
                case OaeViewMode.Left:
                    return Lang.TeDataHeaderLeft();
                case OaeViewMode.Right:
                    return Lang.TeDataHeaderRight();


                // Any mode other than Left or Right gets the left header.
                default:
                    return Lang.TeDataHeaderLeft();
            }
        }

        private void UpdateData()
        {
            // Clones return here because Children is null for them.
            if (Children == null) return;

            // Cleared first so that GetTeTableItemsFromTest can set it to the first visible test;
            // if the side has no data it stays null.
            CurrentItem = null;
            ICollection<IMultipageReportElement> al = null;

            switch (TeTableViewMode)
            {
                case OaeViewMode.Left:
                    if (_currentTeOaeLeftController.CurrentTeSeData != null)
                    {
                        TeTableHeader = Lang.TeDataHeaderLeft();
                        al = GetTeTableItemsFromTest(_currentTeOaeLeftController.CurrentTeSeData.Tests);
                    }

                    break;
                case OaeViewMode.Right:
                    if (_currentTeOaeRightController.CurrentTeSeData != null)
                    {
                        TeTableHeader = Lang.TeDataHeaderRight();
                        al = GetTeTableItemsFromTest(_currentTeOaeRightController.CurrentTeSeData.Tests);
                    }

                    break;
            }

            // Rebuilds only when at least one test is visible. Example: three visible tests give
            // CurrentItem = test 1 and al = clones of tests 2 and 3; a single visible test gives
            // an empty al but a non-null CurrentItem, which still counts.
            if (al != null && ((al.Count > 0) || (CurrentItem != null)))
            {
                // Every child is cast to TeTableViewModel, which holds because only Clone fills
                // Children; the old children's items are cleared before they are removed.
                foreach (IMultipageReportElement child in Children)
                {
                    ((TeTableViewModel) child).CurrentItem = null;
                }

                Children.Clear();

                foreach (var item in al)
                {
                    Children.Add(item);
                }

                DesingDataItem = null;
                _messenger.Send<MultiPageDataUpdatedEvent>(new MultiPageDataUpdatedEvent(InstanceId));
            }
            else
            {
                // With no visible data the placeholder and the empty Children are restored and the
                // event is sent once; if the placeholder already exists nothing further changes.
                if (DesingDataItem == null)
                {
                    InitializeDesignData();
                    Children.Clear();
                    _messenger.Send<MultiPageDataUpdatedEvent>(new MultiPageDataUpdatedEvent(InstanceId));
                }
            }
        }

        /// <summary>
        /// Walks the tests in order and skips hidden curves. The first visible test is assigned to
        /// CurrentItem as a side effect, and only later tests are returned, so the result never
        /// contains the first one.
        /// </summary>
        private ObservableCollection<IMultipageReportElement> GetTeTableItemsFromTest(IEnumerable<TeSeTest> tests)
        {
            bool first = false;
            ObservableCollection<IMultipageReportElement> list = new ObservableCollection<IMultipageReportElement>();

            foreach (TeSeTest teSeTest in tests)
            {
                if (IsCurveVisible(teSeTest.CurveId))
                {
                    TeTableItem newItem = CreateTeTableItem(teSeTest);
                    // A clone is built for every visible test, including the first, but the first
                    // clone is not added to the list.
                    TeTableViewModel viewModelNewItem = Clone(newItem);

                    if (!first)
                    {
                        CurrentItem = newItem;
                        first = true;
                    }
                    else
                    {
                        list.Add(viewModelNewItem);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Two elements match only when their view modes are equal and CurrentItem.Validate accepts
        /// the other's item.
        /// </summary>
        private bool Validate(TeTableViewModel newElement)
        {
            if (TeTableViewMode == newElement.TeTableViewMode)
            {
                if (CurrentItem.Validate(newElement.CurrentItem) == true)
                {
                    return true;
                }
            }

            return false;
        }

        private TeTableViewModel Clone(TeTableItem item)
        {
            // A clone shares this element's header brush and header text and points back to this
            // element as Parent.
            return new TeTableViewModel(HeaderBackground)
            {
                TeTableHeader = TeTableHeader,
                Parent = this,
                CurrentItem = item
            };
        }

        private TeTableItem CreateTeTableItem(TeSeTest teSeTest)
        {
            TeTableItem item = new TeTableItem();

            item.CurveId = teSeTest.CurveId;
            // "g" is the general short date and short time pattern of the current culture.
            item.TimeStampString = teSeTest.Timestamp.ToString("g");
            item.TeTableHeader = TeTableHeader;
            item.Result = teSeTest.TeSeResult.ToString();
            item.AcceptanceCriteriaBrush = GetAcceptanceCriteriaBrush(item.CurveId);

            // The measurement fields are filled only when the setup is a TeMeasurementSetup;
            // otherwise they keep their defaults.
            TeMeasurementSetup teSeMeasurementSetup = teSeTest.MeasurementSetup as TeMeasurementSetup;

            if (teSeMeasurementSetup != null)
            {
                item.Title = teSeMeasurementSetup.Title;
                item.CalibrationDateString = teSeMeasurementSetup.CalibrationDate.ToString("g");
                item.DeviceSerialNo = teSeMeasurementSetup.DeviceSerialNo;
                item.Level = teSeMeasurementSetup.StimulusLevel;
                item.Mode = teSeMeasurementSetup.NonLinearStimulus ? Lang.MeasurementModeNonLinear() : Lang.MeasurementModeLinear();
            }

            if (teSeTest.MeatalResponse != null)
            {
                // The probe-fit correlation needs at least 255 live samples; a null
                // TimeSpectrumEndLive makes the comparison false, so the correlation is left
                // unset. The result is rounded to two decimals, for example 0.8765 becomes 0.88.
                if (teSeTest.MeatalResponse.TimeSpectrumEndLive?.Length >= 255)
                {
                    var probeFit = ProbeFitCorrelationCalculator.GetCorrelation(
                    teSeTest.MeatalResponse.TimeSpectrum,
                    teSeTest.MeatalResponse.TimeSpectrumEndLive, 
                    0,
                    255);

                    item.ProbeFitCorrelation = Math.Round(probeFit, 2);
                }
            }

            // One point per fixed band plus the overall band; for TeSeBand.All there are no
            // per-band criteria, so its minimum values stay unset.
            item.TePointF1000 = CreateTeTableTestPoints(teSeTest, TeSeBand.Band1000);
            item.TePointF1500 = CreateTeTableTestPoints(teSeTest, TeSeBand.Band1500);
            item.TePointF2000 = CreateTeTableTestPoints(teSeTest, TeSeBand.Band2000);
            item.TePointF3000 = CreateTeTableTestPoints(teSeTest, TeSeBand.Band3000);
            item.TePointF4000 = CreateTeTableTestPoints(teSeTest, TeSeBand.Band4000);
            item.TePointFAll = CreateTeTableTestPoints(teSeTest, TeSeBand.All);

            return item;
        }

        private TeTablePoint CreateTeTableTestPoints(TeSeTest teSeTest, TeSeBand teSeBand)
        {
            // None of the calls in CreateTeTableItem pass Wideband, so this branch is reached only
            // through other callers.
            if (teSeBand == TeSeBand.Wideband)
            {
                // There is no widebandPoint defined, we use the teSeTest.Statistics
                return null;
            }

            TeTablePoint point = new TeTablePoint();

            // Correlation is turned into a percentage, for example 0.873 becomes 87.3, and is not
            // rounded.
            point.Correlation = teSeTest.Statistics[teSeBand].Correlation * 100;
            // Rounds half away from zero: 12.125 becomes 12.13, where the default banker's
            // rounding would give 12.12.
            point.Emission = Math.Round(teSeTest.Statistics[teSeBand].EmissionStrength, 2, MidpointRounding.AwayFromZero);
            point.SNR = Math.Round(teSeTest.Statistics[teSeBand].SNRatio, 2, MidpointRounding.AwayFromZero);
            point.Accepted = GetAcceptanceCriteriaResult(teSeTest.Statistics[teSeBand].Accepted);

            // The minimum correlation and SNR come from the measurement setup's criteria for this
            // band and stay unset when no setup or band entry exists.
            var teAcceptanceCriteria = GetTeAcceptanceCriteriaBand(teSeTest, teSeBand);

            if (teAcceptanceCriteria != null)
            {
                point.MinimumCorrelation = teAcceptanceCriteria.MinimumCrossCorrelation;
                point.MinimumSnr= teAcceptanceCriteria.SNRatio;
            }

            return point;
        }

        private System.Windows.Media.Brush GetAcceptanceCriteriaBrush(int curveId)
        {
            // A complete configuration model with no colours yet gives no brush at all.
            if (_colorConfiguration == null && IsConfigurationModelPropertiesNotNull())
            {
                return null;
            }

            if (UseWyswygSetting && IsConfigurationModelPropertiesNotNull())
            {
                // The curve id is cast to TeCurve; an id with no entry among the six curves makes
                // the dictionary indexer throw KeyNotFoundException.
                return WysWygSettingCurveColorList[(TeCurve)curveId];
            }
            else
            {
                return StaticSettingCurveColorList[(TeCurve)curveId];
            }
        }

        /// <summary>
        /// Recolours only CurrentItem, using the current lists; clones keep the brushes they got
        /// when they were created.
        /// </summary>
        public void UpdateSettings()
        {
            if (CurrentItem != null)
            {
                CurrentItem.AcceptanceCriteriaBrush = GetAcceptanceCriteriaBrush(CurrentItem.CurveId);
            }
        }

        /// <summary>
        /// Builds all six entries from _colorConfiguration; any curve missing there gets a
        /// Transparent brush.
        /// </summary>
        private void ConfigureWysWygCurveColor()
        {
            WysWygSettingCurveColorList = new Dictionary<TeCurve, SolidColorBrush>();

            WysWygSettingCurveColorList.Add(TeCurve.Curve1, GetBrushFromWysywygConfiguration(TeCurve.Curve1));
            WysWygSettingCurveColorList.Add(TeCurve.Curve2, GetBrushFromWysywygConfiguration(TeCurve.Curve2));
            WysWygSettingCurveColorList.Add(TeCurve.Curve3, GetBrushFromWysywygConfiguration(TeCurve.Curve3));
            WysWygSettingCurveColorList.Add(TeCurve.Curve4, GetBrushFromWysywygConfiguration(TeCurve.Curve4));
            WysWygSettingCurveColorList.Add(TeCurve.Curve5, GetBrushFromWysywygConfiguration(TeCurve.Curve5));
            WysWygSettingCurveColorList.Add(TeCurve.Curve6, GetBrushFromWysywygConfiguration(TeCurve.Curve6));
        }

        /// <summary>
        /// All six colours come from the element settings; an empty value gives Transparent, and
        /// any other value must be a string BrushConverter can parse.
        /// </summary>
        private void ConfigureStaticCurveColor()
        {
            StaticSettingCurveColorList = new Dictionary<TeCurve, SolidColorBrush>()
            {
                {
                    TeCurve.Curve1, 
                    GetSolidColorBrush(_settings.GetColorSetting(TE_TABLE_COLOR_CURVE1_SETTING_KEY)) 
                },
                {
                    TeCurve.Curve2,
                    GetSolidColorBrush(_settings.GetColorSetting(TE_TABLE_COLOR_CURVE2_SETTING_KEY))
                },
                {
                    TeCurve.Curve3, 
                    GetSolidColorBrush(_settings.GetColorSetting(TE_TABLE_COLOR_CURVE3_SETTING_KEY)) 
                },
                {
                    TeCurve.Curve4, 
                    GetSolidColorBrush(_settings.GetColorSetting(TE_TABLE_COLOR_CURVE4_SETTING_KEY)) 
                },
                {
                    TeCurve.Curve5, 
                    GetSolidColorBrush(_settings.GetColorSetting(TE_TABLE_COLOR_CURVE5_SETTING_KEY))
                },
                {
                    TeCurve.Curve6, 
                    GetSolidColorBrush(_settings.GetColorSetting(TE_TABLE_COLOR_CURVE6_SETTING_KEY))
                }
            };
        }

        private void ConfigureStaticCurveVisibility()
        {
            StaticSettingCurveVisibilityList = new Dictionary<TeCurve, bool>()
            {
                {
                    TeCurve.Curve1,
                    Convert.ToBoolean(_settings.GetBooleanSetting(CURVE1_VISIBILITY_SETTING_KEY))
                },
                {
                    TeCurve.Curve2,
                    Convert.ToBoolean(_settings.GetBooleanSetting(CURVE2_VISIBILITY_SETTING_KEY))
                },
                {
                    TeCurve.Curve3,
                    Convert.ToBoolean(_settings.GetBooleanSetting(CURVE3_VISIBILITY_SETTING_KEY))
                },
                {
                    TeCurve.Curve4,
                    Convert.ToBoolean(_settings.GetBooleanSetting(CURVE4_VISIBILITY_SETTING_KEY))
                },
                {
                    TeCurve.Curve5,
                    Convert.ToBoolean(_settings.GetBooleanSetting(CURVE5_VISIBILITY_SETTING_KEY))
                },
                {
                    TeCurve.Curve6,
                    Convert.ToBoolean(_settings.GetBooleanSetting(CURVE6_VISIBILITY_SETTING_KEY))
                }
            };
        }

        /// <summary>
        /// Falls back to Transparent when the configuration has no colour for this curve.
        /// </summary>
        private SolidColorBrush GetBrushFromWysywygConfiguration(TeCurve curve)
        {
            Color color = System.Windows.Media.Colors.Transparent;
            if (_colorConfiguration.TryGetValue(curve, out color))
            {
                return new SolidColorBrush(color);
            }
            else
            {
                return new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }

        private bool GetCurveVisibilityFromWysywygConfiguration(TeCurve curve)
        {
            // Defaults to visible when no visibility map has been received yet.
            bool show = true;
            if (_curveVisibility != null)
            {
                _curveVisibility.TryGetValue(curve, out show);
            }

            return show;
        }

        /// <summary>
        /// Maps the result to a tri-state value: Undefined gives null, Passed gives true, and every
        /// other value gives false.
        /// </summary>
        private bool? GetAcceptanceCriteriaResult(AcceptanceCriteriaResult accepted)
        {
            if (accepted == AcceptanceCriteriaResult.Undefined)
            {
                return null;
            }

            return accepted == AcceptanceCriteriaResult.Passed ? true : false;
        }

        /// <summary>
        /// Only the five fixed bands have criteria; All, Wideband and setups that are not
        /// TeMeasurementSetup give null.
        /// </summary>
        private TeAcceptanceCriteriaPerBand GetTeAcceptanceCriteriaBand(TeSeTest teSeTest, TeSeBand teSeBand)
        {
            TeAcceptanceCriteriaPerBand teAcceptanceCriteriaPerBand = null;
            TeMeasurementSetup teMeasurementSetup = teSeTest.MeasurementSetup as TeMeasurementSetup;

            if (teMeasurementSetup != null)
            {
                TeSeAcceptanceCriteria accChanged = teMeasurementSetup.AcceptanceCriteria;

                switch (teSeBand)
                {
                    case TeSeBand.Band1000:
                        teAcceptanceCriteriaPerBand = accChanged.Band1000;
                        break;
                    case TeSeBand.Band1500:
                        teAcceptanceCriteriaPerBand = accChanged.Band1500;
                        break;
                    case TeSeBand.Band2000:
                        teAcceptanceCriteriaPerBand = accChanged.Band2000;
                        break;
                    case TeSeBand.Band3000:
                        teAcceptanceCriteriaPerBand = accChanged.Band3000;
                        break;
                    case TeSeBand.Band4000:
                        teAcceptanceCriteriaPerBand = accChanged.Band4000;
                        break;
                }
            }

            return teAcceptanceCriteriaPerBand;
        }

        private bool IsCurveVisible(int curveId)
        {
            if (UseWyswygSetting && IsConfigurationModelPropertiesNotNull())
            {
                return GetCurveVisibilityFromWysywygConfiguration((TeCurve)curveId);
            }
            else
            {
                // Before ParseSettings has built the static list, every curve counts as hidden,
                // and so does a curve with no entry in it.
                if (StaticSettingCurveVisibilityList == null)
                {
                    return false;
                }

                bool visibility;
                return StaticSettingCurveVisibilityList.TryGetValue((TeCurve)curveId, out visibility) && visibility;
            }
        }

        /// <summary>
        /// Turns a stored colour string into a brush, with Transparent for null or empty input.
        /// </summary>
        private SolidColorBrush GetSolidColorBrush(string colorValue)
        {
            if (string.IsNullOrEmpty(colorValue))
            {
                return new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }

            // BrushConverter parses named colours and hex forms; the cast assumes the result is a
            // solid-colour brush.
            return (SolidColorBrush)new BrushConverter().ConvertFrom(colorValue);
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            // The condition may be null, if the user opens the report config page, but does not select any condition
            if (condition == null)
            {
                return;
            }

            // A condition that uses template-defined settings turns the WYSIWYG path off, so this
            // element's own stored colours and visibility apply.
            UseWyswygSetting = !condition.UseTemplateDefinedSettings;

            // Lists are rebuilt first; UpdateSettings then recolours the existing CurrentItem, and
            // UpdateData rebuilds all items with the new filter and colours.
            ParseSettings();
            UpdateSettings();
            UpdateData();
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Looks up the strings under this base name in the assembly that holds
            /// TeTableViewModel.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Oae.TePresentation.ViewModel.TeTable.TeTableViewModel", typeof(TeTableViewModel).Assembly);

            public static string Name()
            {
                return GetText("Name");
            }

            public static string TeDataHeaderLeft()
            {
                return GetText("TeDataHeaderLeft");
            }

            public static string TeDataHeaderRight()
            {
                return GetText("TeDataHeaderRight");
            }

            public static string MeasurementModeLinear()
            {
                return GetText("MeasurementModeLinear");
            }

            public static string MeasurementModeNonLinear()
            {
                return GetText("MeasurementModeNonLinear");
            }

            /// <summary>
            /// A missing resource key throws InvalidOperationException rather than returning null,
            /// so each header and mode label is always a real string.
            /// </summary>
            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }

                return text;
            }
        }
    }
}
