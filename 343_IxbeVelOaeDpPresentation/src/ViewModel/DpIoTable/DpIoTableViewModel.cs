/*
 * Presents one ear's DP IO test data as a report table element that can span several pages. The
 * ear comes from the view-mode setting, and the data comes from the matching left or right
 * current-data controller. The constructor subscribes UpdateData to both controllers and to curve
 * colour and visibility events. Initialize reads the header background and configuration model,
 * then SettingsUpdated parses the settings into the shared _curveColors and _curveVisibility maps
 * before UpdateData rebuilds the table. UpdateData puts the first visible test into this element's
 * CurrentItem and wraps each further visible test in a child element of the same type, then sends
 * MultiPageDataUpdatedEvent so the report can lay out the pages again.
 */
namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoTable
{
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.WpfMvvm;
    using NorsaVel.DataModel;
    using IxbeVel.Oae.DpPresentation.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Resources;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using Jalvetro.Tools.CustomTool.Interface;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using IxbeVel.Common.GlobalConfigurationModel.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;
    using IxbeVel.Oae.DpIoConfigurationModel.Interface;
    using IxbeVel.Oae.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using System.Windows.Media;
    using IxbeVel.Oae.DpIoConfigurationModel.Interface.Events;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using IxbeVel.Oae.DpModel.Interface.DpIo;
    using IxbeVel.Oae.DpModel.Interface;
    using NorsaVel.DataModel.Interface;
    using IxbeVel.Oae.CommonOaePresentation.Helpers;

    /// <summary>
    /// Each key here is one that a Lang method below passes to GetText, paired with its text;
    /// GetText throws if the resource set lacks the key.
    /// </summary>
    [GenerateLangText("MeasurementResult_Pass", "Pass")]
    [GenerateLangText("MeasurementResult_Refer", "Refer")]
    [GenerateLangText("MeasurementResult_ProbeFitBad", "Probe Fit Bad")]
    [GenerateLangText("MeasurementResult_MeatalContamination", "Meatal Contamination")]

    [GenerateLangText("Name", "Dp Io Table")]
    [GenerateLangText("DpDataHeaderLeft", "IO Data Left")]
    [GenerateLangText("DpDataHeaderRight", "IO Data Right")]
    [GenerateLangText("Accepted", "Accepted")]
    [GenerateLangText("Rejected", "Rejected")]
    [GenerateLangText("Noisy", "Noisy")]
    [GenerateLangText("Unknown", "Unknown")]
    [RegisterResource("ViewModel\\DpIoTable\\Resources.xaml")]
    [RegisterType(typeof(IDpIoTableViewModel))]
    public class DpIoTableViewModel : ViewModelBase, IDpIoTableViewModel, IDependency, IMultipageReportElement, IReportElement, IHandleDesignModeReportElement, IEquatable<DpIoTableViewModel>, IHandlePrintConditionReportElement
    {
        /// <summary>
        /// The view-mode key is both the settings key read by ParseViewModeSetting and the
        /// property-bag name behind DpIoTableViewMode, so changing it affects both.
        /// </summary>
        public const string DPIO_TABLE_VIEW_MODE_SETTING_KEY = "DpIoTableViewMode";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        /// <summary>
        /// One colour key per curve; ParseCurveColorSettings reads each as a colour string and
        /// turns it into a Color with GetBrushFromHexValue.
        /// </summary>
        public const string DP_IO_CURVE1_COLOR_SETTING_KEY = "DpIoCurve1Color";
        public const string DP_IO_CURVE2_COLOR_SETTING_KEY = "DpIoCurve2Color";
        public const string DP_IO_CURVE3_COLOR_SETTING_KEY = "DpIoCurve3Color";
        public const string DP_IO_CURVE4_COLOR_SETTING_KEY = "DpIoCurve4Color";
        public const string DP_IO_CURVE5_COLOR_SETTING_KEY = "DpIoCurve5Color";
        public const string DP_IO_CURVE6_COLOR_SETTING_KEY = "DpIoCurve6Color";
        public const string DPIO_EAR_CURVE_VISIBILITY_SETTING_KEY = "DpIoEarCurveVisibility";
        /// <summary>
        /// One visibility key per curve, read as a nullable boolean by
        /// ParseCurveVisibilitySettings; a missing value counts as hidden there.
        /// </summary>
        public const string CURVE1_VISIBILITY_SETTING_KEY = "Curve1Visibility";
        public const string CURVE2_VISIBILITY_SETTING_KEY = "Curve2Visibility";
        public const string CURVE3_VISIBILITY_SETTING_KEY = "Curve3Visibility";
        public const string CURVE4_VISIBILITY_SETTING_KEY = "Curve4Visibility";
        public const string CURVE5_VISIBILITY_SETTING_KEY = "Curve5Visibility";
        public const string CURVE6_VISIBILITY_SETTING_KEY = "Curve6Visibility";

        /// <summary>
        /// Returned unchanged through MinHeight and MinWidth.
        /// </summary>
        private double MIN_HEIGHT = 200;
        private double MIN_WIDTH = 250;
        /// <summary>
        /// Last settings passed to SettingsUpdated, kept so PrintConditionChanged can parse them
        /// again; it stays null on child elements and until SettingsUpdated runs.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Sources of the current left and right test data; UpdateData reads only the one that
        /// matches DpIoTableViewMode.
        /// </summary>
        private readonly ICurrentDpController<DpIoLId> _currentDpIoLeftController;
        private readonly ICurrentDpController<DpIoRId> _currentDpIoRightController;
        private readonly IGUIMessenger _messenger;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private IDpIoConfigurationModel _configurationModel;
        /// <summary>
        /// Written by ParseCurveColorSettings and by DpIoCurveColorConfigurationChanged, and read
        /// when items are built, so whichever ran last decides the colours.
        /// </summary>
        private IDpIoCurveColors _curveColors;
        private ILogger _logger;
        /// <summary>
        /// Written by ParseCurveVisibilitySettings and by DpIoCurveVisibilityChanged; while null,
        /// IsCurveVisible treats every curve as visible.
        /// </summary>
        private IDpIoCurveVisibility _curveVisibility;
        /// <summary>
        /// One updater per ear, so each ear's data change is wired to its own handler.
        /// </summary>
        private ViewModelUpdater _viewModelUpdaterDpIoLeft;
        private ViewModelUpdater _viewModelUpdaterDpIoRight;

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoTableViewModel" /> class.
        /// </summary>
        /// <param name="currentDpGramLeftController">The current dp gram left controller.</param>
        /// <param name="currentDpGramRightController">The current dp gram right controller.</param>
        /// <param name="messenger">The messenger.</param>
        /// <param name="configurationRepository">The configuration repository.</param>
        /// <param name="logger">The logger.</param>
        public DpIoTableViewModel(ICurrentDpController<DpIoLId> currentDpGramLeftController, ICurrentDpController<DpIoRId> currentDpGramRightController,
            IGUIMessenger messenger, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            // Identifies this element in the MultiPageDataUpdatedEvent that UpdateData sends.
            this.InstanceId = Guid.NewGuid();
            // Creating Children here is what lets UpdateData and UpdateChildrenSettings run; child
            // elements built through the private constructor keep it null.
            this.Children = new ObservableCollection<IMultipageReportElement>();
            _currentDpIoLeftController = currentDpGramLeftController;
            _currentDpIoRightController = currentDpGramRightController;
            _messenger = messenger;
            _configurationRepository = configurationRepository;
            _viewModelUpdaterDpIoLeft = new ViewModelUpdater(messenger);
            // A change of the selected left data model runs CurrentDpLeftDataChanged, which
            // rebuilds the table through UpdateData.
            _viewModelUpdaterDpIoLeft?.RegisterUpdatesOnSelectedDataModel<DpIoLId>(this.CurrentDpLeftDataChanged, _currentDpIoLeftController);
            _viewModelUpdaterDpIoRight = new ViewModelUpdater(messenger);
            _viewModelUpdaterDpIoRight?.RegisterUpdatesOnSelectedDataModel<DpIoRId>(this.CurrentDpRightDataChanged, _currentDpIoRightController);
            // Both events are acted on only while UseWyswygSetting is true; see the handlers.
            this._messenger.Register<DpIoCurveVisibilityChangedEvent>(this, DpIoCurveVisibilityChanged);
            this._messenger.Register<DpIoCurveColorUpdatedEvent>(this, DpIoCurveColorConfigurationChanged);
            _logger = logger;
            // Gives the view an empty placeholder item before any settings or test data arrive.
            InitializeDesignData();
        }

        /// <summary>
        /// Used only by CreateChild: it sets no Children, subscribes to nothing and leaves
        /// InstanceId as Guid.Empty, so a child only shows the item it is given and is refreshed
        /// through its parent.
        /// </summary>
        private DpIoTableViewModel(SolidColorBrush headerBackground)
        {
            HeaderBackground = headerBackground;
        }

        /// <summary>
        /// Gets MinWidth.
        /// </summary>
        public double MinWidth
        {
            get { return this.MIN_WIDTH; }
        }

        /// <summary>
        /// Gets MinHeight.
        /// </summary>
        public double MinHeight
        {
            get { return this.MIN_HEIGHT; }
        }

        /// <summary>
        /// Gets OriginalHeight.
        /// </summary>
        public double OriginalHeight
        {
            // NaN rather than a number, so no fixed height is given, unlike the 270 of
            // OriginalWidth.
            get { return double.NaN; }
        }

        /// <summary>
        /// Gets OriginalWidth.
        /// </summary>
        public double OriginalWidth
        {
            get { return 270; }
        }

        /// <summary>
        /// Gets DisplayName.
        /// </summary>
        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        /// <summary>
        /// Gets or sets ActualHeight.
        /// </summary>
        public double ActualHeight
        {
            get { return GetValue<double>("ActualHeight"); }
            set { SetValue("ActualHeight", value); }
        }

        /// <summary>
        /// Gets Parent.
        /// </summary>
        public IMultipageReportElement Parent { get; private set; }

        /// <summary>
        /// Gets Children.
        /// </summary>
        public ICollection<IMultipageReportElement> Children
        {
            // Holds the extra elements for the second and later visible tests; the first test
            // lives in CurrentItem instead.
            get { return GetValue<ICollection<IMultipageReportElement>>("Children"); }
            private set { SetValue("Children", value); }
        }

        /// <summary>
        /// Gets InstanceId.
        /// </summary>
        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Initializes the element with the given settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void Initialize(ReportElementSettingsVO settings)
        {
            // The global configuration supplies only the header background; if it is missing, an
            // error is logged and the header background keeps its previous value.
            var globalConfigurationModel = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
            if (globalConfigurationModel is object)
            {
                HeaderBackground = new SolidColorBrush(globalConfigurationModel.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global Configuration is null.");
            }
            // This must come before SettingsUpdated, because parsing the colour and visibility
            // settings reads default values from _configurationModel.
            InitializeConfiguration(_configurationRepository.GetConfigurationModel(DpIoConfigurationId.UniqueId) as IDpIoConfigurationModel);
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Updates the settings.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            // Parsing comes first so that UpdateData filters and colours tests with the new view
            // mode, colours and visibility.
            ParseSettings(settings);
            UpdateData();

            // Update the view...
            UpdateAcceptanceCriteriaBrush();
        }

        /// <summary>
        /// Switches to design mode...
        /// </summary>
        public void SwitchToDesignMode()
        {
            this.IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            this.IsPrintMode = true;
        }

        public bool Equals(DpIoTableViewModel objToCompare)
        {
            // Two elements count as equal when they show the same ear and their current items are
            // equal; it calls Equals on this element's CurrentItem.
            return this.DpIoTableViewMode == objToCompare.DpIoTableViewMode && this.CurrentItem.Equals(objToCompare.CurrentItem);
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            // When the print condition asks for template-defined settings, the WYSIWYG values are
            // not used. Because the colour and visibility choices depend on this flag, the stored
            // settings are parsed again and the data rebuilt.
            this.UseWyswygSetting = !condition.UseTemplateDefinedSettings;
            ParseSettings(_settings);
            UpdateAcceptanceCriteriaBrush();
            UpdateData();
        }

        public string DpIoTableHeader
        {
            get { return this.GetValue<string>("DpIoTableHeader"); }
            private set { this.SetValue("DpIoTableHeader", value); }
        }

        public OaeViewMode DpIoTableViewMode
        {
            // Stored under the same string as its settings key.
            get { return this.GetValue<OaeViewMode>(DPIO_TABLE_VIEW_MODE_SETTING_KEY); }
            private set { this.SetValue(DPIO_TABLE_VIEW_MODE_SETTING_KEY, value); }
        }

        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>("HeaderBackground"); }
            private set { SetValue("HeaderBackground", value); }
        }

        public DpIoTableItem CurrentItem
        {
            get { return GetValue<DpIoTableItem>("CurrentItem"); }
            private set { SetValue("CurrentItem", value); }
        }

        public DpIoTableItem DesingDataItem
        {
            get { return GetValue<DpIoTableItem>("DesingDataItem"); }
            private set { SetValue("DesingDataItem", value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            private set { SetValue("IsPrintMode", value); }
        }

        public bool ShowIfContent
        {
            get { return this.GetValue<bool>("ShowIfContent"); }
            set { this.SetValue("ShowIfContent", value); }
        }

        public bool HideElement
        {
            get { return this.GetValue<bool>("HideElement"); }
            set { this.SetValue("HideElement", value); }
        }

        public bool UseWyswygSetting
        {
            get { return GetValue<bool>("UseWyswygSetting"); }
            set { SetValue("UseWyswygSetting", value); }
        }

        private void ParseSettings(ReportElementSettingsVO settings)
        {
            ParseViewModeSetting(settings);
            DpIoTableHeader = GetTableHeader();
            ParseCurveColorSettings(settings);
            ParseCurveVisibilitySettings(settings);
            UpdateChildrenSettings(settings);
        }

        private void UpdateData()
        {
            // Child elements have no Children collection, so this method does nothing on them.
            if (Children == null)
            {
                return;
            }

            // Cleared so that GetDpIoTableItemsFromTest can set it again from the first visible
            // test; the check below also reads it to detect a single visible test.
            CurrentItem = null;
            ICollection<IMultipageReportElement> oaeTableElements = null;
            // For view modes other than Left and Right, no tests are read and the table falls to
            // the placeholder branch below.
            switch (DpIoTableViewMode)
            {
                case OaeViewMode.Left:
                    if (_currentDpIoLeftController.CurrentDpData != null)
                    {
                        oaeTableElements = GetDpIoTableItemsFromTest(_currentDpIoLeftController.CurrentDpData.Tests);
                    }
                    break;
                case OaeViewMode.Right:
                    if (_currentDpIoRightController.CurrentDpData != null)
                    {
                        oaeTableElements = GetDpIoTableItemsFromTest(_currentDpIoRightController.CurrentDpData.Tests);
                    }
                    break;
            }

            // CurrentItem is tested because a single visible test gives a non-null CurrentItem but
            // zero children. For example, three visible tests give CurrentItem plus two children,
            // and one visible test gives CurrentItem plus zero children. Both cases enter this
            // branch.
            if (oaeTableElements != null && (oaeTableElements.Count > 0 || CurrentItem != null))
            {
                // Remove possible old CurrentItem from child
                foreach (var child in Children.OfType<DpIoTableViewModel>())
                {
                    child.CurrentItem = null;
                }

                Children.Clear();
                foreach (IMultipageReportElement item in oaeTableElements)
                {
                    Children.Add(item);
                }

                // Real data replaces the placeholder, so the design item is cleared.
                DesingDataItem = null;
                _messenger.Send(new MultiPageDataUpdatedEvent(this.InstanceId));
            }
            else if (DesingDataItem == null)
            {
                InitializeDesignData();
                Children.Clear();
                _messenger.Send(new MultiPageDataUpdatedEvent(this.InstanceId));
            }
        }

        private void CurrentDpRightDataChanged(EventBase<DpIoRId> ev)
        {
            UpdateData();
        }

        private void CurrentDpLeftDataChanged(EventBase<DpIoLId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// While the WYSIWYG setting is on, the visibility for this element's ear is taken straight
        /// from the event, replacing what ParseCurveVisibilitySettings set, until settings are
        /// parsed again.
        /// </summary>
        private void DpIoCurveVisibilityChanged(DpIoCurveVisibilityChangedEvent ev)
        {
            if (!this.UseWyswygSetting)
            {
                return;
            }

            if (this.DpIoTableViewMode == OaeViewMode.Left)
            {
                this._curveVisibility = ev.CurveVisibilityLeft;
            }
            else
            {
                this._curveVisibility = ev.CurveVisibilityRight;
            }

            UpdateData();
        }

        private void DpIoCurveColorConfigurationChanged(DpIoCurveColorUpdatedEvent ev)
        {
            if (!this.UseWyswygSetting)
            {
                return;
            }

            // Replaces the parsed colours for both ears until settings are parsed again.
            _curveColors = ev.CurveColors;
            UpdateData();
        }

        public void InitializeConfiguration(IDpIoConfigurationModel configurationModel)
        {
            _configurationModel = configurationModel;
        }

        /// <summary>
        /// Brings the current item's acceptance-criteria brush up to date with _curveColors without
        /// rebuilding the table.
        /// </summary>
        public void UpdateAcceptanceCriteriaBrush()
        {
            if (CurrentItem == null)
            {
                return;
            }

            CurrentItem.AcceptanceCriteriaBrush = GetAcceptanceCriteriaBrush(CurrentItem.CurveId);
        }

        private void ParseViewModeSetting(ReportElementSettingsVO settings)
        {
            string viewModeValue = settings.GetStringSetting(DPIO_TABLE_VIEW_MODE_SETTING_KEY);

            // A missing or unparseable value falls back to the left ear.
            DpIoTableViewMode = Enum.TryParse(viewModeValue, out OaeViewMode result) ? result : OaeViewMode.Left;
        }

        private void ParseCurveColorSettings(ReportElementSettingsVO settings)
        {
            IDpIoCurveColors defaultColors = _configurationModel?.DpIoConfiguration?.CurveColors;
            // Builds the WYSIWYG colour set from the settings. A curve whose colour setting is
            // empty gets Transparent.
            IDpIoCurveColors wyswygColors = new CurveColors
            {
                { DpIoCurve.DpCurve1, GetBrushFromHexValue(settings.GetColorSetting(DP_IO_CURVE1_COLOR_SETTING_KEY)) },
                { DpIoCurve.DpCurve2, GetBrushFromHexValue(settings.GetColorSetting(DP_IO_CURVE2_COLOR_SETTING_KEY)) },
                { DpIoCurve.DpCurve3, GetBrushFromHexValue(settings.GetColorSetting(DP_IO_CURVE3_COLOR_SETTING_KEY)) },
                { DpIoCurve.DpCurve4, GetBrushFromHexValue(settings.GetColorSetting(DP_IO_CURVE4_COLOR_SETTING_KEY)) },
                { DpIoCurve.DpCurve5, GetBrushFromHexValue(settings.GetColorSetting(DP_IO_CURVE5_COLOR_SETTING_KEY)) },
                { DpIoCurve.DpCurve6, GetBrushFromHexValue(settings.GetColorSetting(DP_IO_CURVE6_COLOR_SETTING_KEY)) }
            };

            // Passes both the configuration defaults and the WYSIWYG colours, with the flag, to
            // OaeConfiguration.GetPreferredValue, whose result becomes the colours used for every
            // item built afterwards.
            _curveColors = OaeConfiguration.GetPreferredValue(defaultColors, wyswygColors, this.UseWyswygSetting);
        }

        private void ParseCurveVisibilitySettings(ReportElementSettingsVO settings)
        {
            IDpIoCurveVisibility defaultCurveVisibility = null;
            // Only the default visibility for the current ear is used, so DpIoTableViewMode must
            // already be parsed, as ParseSettings makes sure.
            if (this.DpIoTableViewMode == OaeViewMode.Left)
            {
                defaultCurveVisibility = _configurationModel?.DpIoConfiguration?.CurveVisibilityLeft;
            }
            else
            {
                defaultCurveVisibility = _configurationModel?.DpIoConfiguration?.CurveVisibilityRight;
            }

            bool? curve1 = settings.GetBooleanSetting(CURVE1_VISIBILITY_SETTING_KEY);
            bool? curve2 = settings.GetBooleanSetting(CURVE2_VISIBILITY_SETTING_KEY);
            bool? curve3 = settings.GetBooleanSetting(CURVE3_VISIBILITY_SETTING_KEY);
            bool? curve4 = settings.GetBooleanSetting(CURVE4_VISIBILITY_SETTING_KEY);
            bool? curve5 = settings.GetBooleanSetting(CURVE5_VISIBILITY_SETTING_KEY);
            bool? curve6 = settings.GetBooleanSetting(CURVE6_VISIBILITY_SETTING_KEY);

            // A missing setting reads as false here; for example, with no Curve3Visibility entry,
            // curve 3 is hidden in the WYSIWYG visibility.
            IDpIoCurveVisibility wyswygCurveVisibility = new DpCurveVisibility
            {
                { DpIoCurve.DpCurve1, curve1.HasValue && curve1.Value },
                { DpIoCurve.DpCurve2, curve2.HasValue && curve2.Value },
                { DpIoCurve.DpCurve3, curve3.HasValue && curve3.Value },
                { DpIoCurve.DpCurve4, curve4.HasValue && curve4.Value },
                { DpIoCurve.DpCurve5, curve5.HasValue && curve5.Value },
                { DpIoCurve.DpCurve6, curve6.HasValue && curve6.Value }
            };

            _curveVisibility = OaeConfiguration.GetPreferredValue(defaultCurveVisibility, wyswygCurveVisibility, UseWyswygSetting);
        }

        private ObservableCollection<IMultipageReportElement> GetDpIoTableItemsFromTest(IEnumerable<DpTest> tests)
        {
            // Despite its name, the flag marks that the first visible test has already been taken;
            // the tests are handled in the order the enumeration yields them.
            bool isFirstInstance = false;
            var returnValues = new ObservableCollection<IMultipageReportElement>();
            foreach (var test in tests)
            {
                if (IsCurveVisible(test.CurveId))
                {
                    var dpPoints = CreateDpIoTableTestPoints(test);
                    var item = CreateDpIoTableItem(test, dpPoints);

                    // A child is created for every visible test, but the one for the first test is
                    // thrown away because that test goes into this element's CurrentItem.
                    var childItem = CreateChild(item);
                    if (!isFirstInstance)
                    {
                        this.CurrentItem = item;
                        isFirstInstance = true;
                    }
                    else
                    {
                        returnValues.Add(childItem);
                    }
                }
            }

            // Returns the child elements for the second and later visible tests; it is empty but
            // never null when zero or one test is visible.
            return returnValues;
        }

        private DpIoTableViewModel CreateChild(DpIoTableItem item)
        {
            // The child copies the header and header background and gets the parent as its Parent;
            // it shares the configuration model so it has the same defaults when its own settings
            // are parsed.
            var ret = new DpIoTableViewModel(this.HeaderBackground)
            {
                DpIoTableHeader = DpIoTableHeader,
                Parent = this,
                CurrentItem = item,
            };

            ret.InitializeConfiguration(_configurationModel);
            return ret;
        }

        private ObservableCollection<DpIoTableTestPoint> CreateDpIoTableTestPoints(DpTest dpTest)
        {
            // A test with no points yields null, so the item's Points is null rather than an empty
            // list.
            if (dpTest == null || dpTest.DpPoints == null || !dpTest.DpPoints.Any())
            {
                return null;
            }

            var dpTestPoints = new ObservableCollection<DpIoTableTestPoint>();

            foreach (var dpPoint in dpTest.DpPoints)
            {
                dpTestPoints.Add(new DpIoTableTestPoint
                {
                    Frequency = Math.Round(dpPoint.F2, 0),
                    GM = Math.Round(Math.Sqrt(dpPoint.F1 * dpPoint.F2), 0),
                    L1 = Math.Round(dpPoint.F1Level, 0),
                    L2 = Math.Round(dpPoint.F2Level, 0),
                    DP1 = Math.Round(dpPoint[DpType.Dp1].Dp, 0),
                    DP2 = Math.Round(dpPoint[DpType.Dp2].Dp, 0),
                    NoiseFloor = Math.Round(dpPoint[DpType.Dp1].Noise, 0),
                    SNR = Math.Round(dpPoint[DpType.Dp1].Snr, 0),
                    Result = dpPoint.DpPointResult,
                    ResultText = ResultToText(dpPoint.DpPointResult),
                });
            }

            return dpTestPoints;
        }

        /// <summary>
        /// Unknown and any value not listed share the Unknown text.
        /// </summary>
        private static string ResultToText(DpPointResult dpPointResult)
        {
            switch (dpPointResult)
            {
                case DpPointResult.Accepted:
                    return Lang.Accepted();
                case DpPointResult.Rejected:
                    return Lang.Rejected();
                case DpPointResult.Noisy:
                    return Lang.Noisy();
                case DpPointResult.Unknown:
                default:
                    return Lang.Unknown();
            }
        }

        private DpIoTableItem CreateDpIoTableItem(DpTest dpTest, ObservableCollection<DpIoTableTestPoint> dpPoints)
        {
            var ret = new DpIoTableItem();

            ret.CurveId = dpTest.CurveId;
            // The "g" format gives the short date and short time in the current culture.
            ret.TimeStampString = dpTest.Timestamp.ToString("g");
            ret.DpTableHeader = DpIoTableHeader;
            ret.OverallPass = GetDpIoResultString(dpTest.DpResult);
            // Uses the colours in _curveColors at the moment the item is built.
            ret.AcceptanceCriteriaBrush = GetAcceptanceCriteriaBrush(ret.CurveId);

            // This throws NotSupportedException when the points of the test do not share one
            // frequency and one GM, and the exception leaves UpdateData.
            SetFrequecyAndGmValue(dpTest, ret);

            // The setup fields are filled only when the measurement setup is a DpMeasurementSetup;
            // otherwise they keep their default values.
            if (dpTest.MeasurementSetup is DpMeasurementSetup measurementSetup)
            {
                ret.Title = measurementSetup.Title;
                ret.CalibrationDateString = measurementSetup.CalibrationDate.ToString("g");
                ret.DeviceSerialNo = measurementSetup.DeviceSerialNo;
                ret.SNR = measurementSetup.SNRatio;
                ret.DPAmplitude = measurementSetup.AbsoluteDpAmplitude;
            }

            if (dpTest.MeatalResponse != null)
            {
                // If TimeSpectrumEndLive is null, the lifted comparison is false, so no
                // correlation is computed and Correlation keeps its default. It is also skipped
                // when the array has fewer than 255 entries.
                if (dpTest.MeatalResponse.TimeSpectrumEndLive?.Length >= 255)
                {
                    var correlation = ProbeFitCorrelationCalculator.GetCorrelation(dpTest.MeatalResponse.TimeSpectrum, dpTest.MeatalResponse.TimeSpectrumEndLive, 0, 255);
                    // The correlation is rounded to two decimals.
                    ret.Correlation = Math.Round(correlation, 2);
                }
            }

            ret.Points = dpPoints;
            return ret;
        }

        private static void SetFrequecyAndGmValue(DpTest dpTest, DpIoTableItem item)
        {
            if (dpTest.DpPoints == null || !dpTest.DpPoints.Any())
            {
                return;
            }

            // Frequency and GM are compared after rounding to whole numbers. For example, F2
            // values of 2000.2 and 1999.8 both round to 2000 and count as one frequency, while
            // 2000 and 2001 would cause the throw below.
            bool onlyOneFrequency = dpTest.DpPoints.Select(a => Math.Round(a.F2, 0)).Distinct().Count() < 2;
            bool onlyOneGm = dpTest.DpPoints.Select(a => Math.Round(Math.Sqrt(a.F1 * a.F2), 0)).Distinct().Count() < 2;
            if (!onlyOneFrequency || !onlyOneGm)
            {
                throw new NotSupportedException("Invalid data found, frequency and Gm value not valid.");
            }

            // All points share the rounded values once the check has passed, so the first point is
            // enough.
            var aPoint = dpTest.DpPoints.First();

            item.Frequency = Math.Round(aPoint.F2, 0);
            item.GM = Math.Round(Math.Sqrt(aPoint.F1 * aPoint.F2), 0);
        }

        private string GetDpIoResultString(MeasurementResult dpResult)
        {
            switch (dpResult)
            {
                case MeasurementResult.Pass:
                    return Lang.MeasurementResult_Pass();
                case MeasurementResult.Refer:
                    return Lang.MeasurementResult_Refer();
                case MeasurementResult.ProbeFitBad:
                    return Lang.MeasurementResult_ProbeFitBad();
                case MeasurementResult.MeatalContamination:
                    return Lang.MeasurementResult_MeatalContamination();
                default:
                    // An unlisted result shows as an empty string rather than the Unknown text.
                    return string.Empty;
            }
        }

        private void UpdateChildrenSettings(ReportElementSettingsVO settings)
        {
            if (Children == null)
            {
                return;
            }

            // Children get the parent's header and settings. Each child parses the settings
            // itself, so its ear, colours and visibility follow the same keys as the parent.
            foreach (var child in Children.OfType<DpIoTableViewModel>())
            {
                child.DpIoTableHeader = this.DpIoTableHeader;
                child.ParseSettings(settings);
                child.UpdateAcceptanceCriteriaBrush();
            }
        }

        private Brush GetAcceptanceCriteriaBrush(int curveId)
        {
            // White remains when curveId matches none of the six curves.
            Color color = Colors.White;
            switch (curveId)
            {
                case (int)DpIoCurve.DpCurve1:
                    _curveColors.TryGetValue(DpIoCurve.DpCurve1, out color);
                    break;
                case (int)DpIoCurve.DpCurve2:
                    _curveColors.TryGetValue(DpIoCurve.DpCurve2, out color);
                    break;
                case (int)DpIoCurve.DpCurve3:
                    _curveColors.TryGetValue(DpIoCurve.DpCurve3, out color);
                    break;
                case (int)DpIoCurve.DpCurve4:
                    _curveColors.TryGetValue(DpIoCurve.DpCurve4, out color);
                    break;
                case (int)DpIoCurve.DpCurve5:
                    _curveColors.TryGetValue(DpIoCurve.DpCurve5, out color);
                    break;
                case (int)DpIoCurve.DpCurve6:
                    _curveColors.TryGetValue(DpIoCurve.DpCurve6, out color);
                    break;
            }

            return new SolidColorBrush(color);
        }

        /// <summary>
        /// Returns a Color, not a brush; an empty setting or a null conversion gives Transparent.
        /// </summary>
        private Color GetBrushFromHexValue(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                return Colors.Transparent;
            }

            var color = ColorConverter.ConvertFromString(hexString);
            if (color == null)
            {
                return Colors.Transparent;
            }

            return (Color)color;
        }

        private void InitializeDesignData()
        {
            // The placeholder always uses the left header text, whatever ear is selected.
            DesingDataItem = new DpIoTableItem()
            {
                DpTableHeader = Lang.DpDataHeaderLeft(),
                Points = new ObservableCollection<DpIoTableTestPoint>(),
            };
        }

        private bool IsCurveVisible(int curveId)
        {
            // Without a visibility map, no test is filtered out.
            if (_curveVisibility == null)
            {
                return true;
            }

            // A curveId outside the six known curves stays visible.
            bool visible = true;
            switch (curveId)
            {
                case (int)DpIoCurve.DpCurve1:
                    _curveVisibility.TryGetValue(DpIoCurve.DpCurve1, out visible);
                    break;
                case (int)DpIoCurve.DpCurve2:
                    _curveVisibility.TryGetValue(DpIoCurve.DpCurve2, out visible);
                    break;
                case (int)DpIoCurve.DpCurve3:
                    _curveVisibility.TryGetValue(DpIoCurve.DpCurve3, out visible);
                    break;
                case (int)DpIoCurve.DpCurve4:
                    _curveVisibility.TryGetValue(DpIoCurve.DpCurve4, out visible);
                    break;
                case (int)DpIoCurve.DpCurve5:
                    _curveVisibility.TryGetValue(DpIoCurve.DpCurve5, out visible);
                    break;
                case (int)DpIoCurve.DpCurve6:
                    _curveVisibility.TryGetValue(DpIoCurve.DpCurve6, out visible);
                    break;
            }

            return visible;
        }

        private string GetTableHeader()
        {
            // Any view mode other than Right gets the left header.
            switch (DpIoTableViewMode)
            {
                case OaeViewMode.Left:
                    return Lang.DpDataHeaderLeft();
                case OaeViewMode.Right:
                    return Lang.DpDataHeaderRight();
                default:
                    return Lang.DpDataHeaderLeft();
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the class's full name, so the .resources file must be embedded
            /// under that name in the same assembly.
            /// </summary>
            private static readonly ResourceManager ResourceManager = new ResourceManager("IxbeVel.Oae.DpPresentation.ViewModel.DpIoTable.DpIoTableViewModel", typeof(DpIoTableViewModel).Assembly);

            public static string MeasurementResult_Pass()
            {
                return GetText("MeasurementResult_Pass");
            }

            public static string MeasurementResult_Refer()
            {
                return GetText("MeasurementResult_Refer");
            }

            public static string MeasurementResult_ProbeFitBad()
            {
                return GetText("MeasurementResult_ProbeFitBad");
            }

            public static string MeasurementResult_MeatalContamination()
            {
                return GetText("MeasurementResult_MeatalContamination");
            }

            public static string Name()
            {
                return GetText("Name");
            }

            public static string DpDataHeaderLeft()
            {
                return GetText("DpDataHeaderLeft");
            }

            public static string DpDataHeaderRight()
            {
                return GetText("DpDataHeaderRight");
            }

            public static string Accepted()
            {
                return GetText("Accepted");
            }

            public static string Rejected()
            {
                return GetText("Rejected");
            }

            public static string Noisy()
            {
                return GetText("Noisy");
            }

            public static string Unknown()
            {
                return GetText("Unknown");
            }

            private static string GetText(string key)
            {
                string text = ResourceManager.GetString(key);
                // A missing key raises InvalidOperationException instead of returning null, so a
                // missing resource fails at the point the text is first needed.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }

                return text;
            }
        }
    }
}
