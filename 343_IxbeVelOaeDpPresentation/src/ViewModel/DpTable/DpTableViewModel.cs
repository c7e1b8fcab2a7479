/*
 * Builds a report element that shows measured Dp test points as tables, one table per visible
 * test, for the left or right side chosen in the element settings. Data comes from the current
 * left or right Dp controller and goes through GetDpTableItemsFromTest. The first visible test
 * becomes this instance's CurrentItem, and each further test is wrapped in a child
 * DpTableViewModel in Children as an extra report page. Curve colors and visibility come from the
 * template's element settings, or from the live DpGram configuration model when UseWyswygSetting
 * is true. Initialize is expected to run before data arrives, because it stores the settings and
 * builds the color and visibility maps that UpdateData and UpdateSettings read. After that, data,
 * color, visibility and print condition changes rebuild the tables and send
 * MultiPageDataUpdatedEvent.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Oae.CommonOaePresentation.Helpers;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.DpGram;
using IxbeVel.Oae.DpPresentation.Interface;
using IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph;
using IxbeVel.Oae.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Media;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpTable
{
    /// <summary>
    /// Report element view model for the Dp table. Each GenerateLangText attribute pairs a resource
    /// key used by the nested Lang class with its default English text, and RegisterType registers
    /// the class under IDpTableViewModel.
    /// </summary>
    [GenerateLangText("MeasurementResult_Pass", "Pass")]
    [GenerateLangText("MeasurementResult_Refer", "Refer")]
    [GenerateLangText("MeasurementResult_ProbeFitBad", "Probe Fit Bad")]
    [GenerateLangText("MeasurementResult_MeatalContamination", "Meatal Contamination")]
    [GenerateLangText("Name", "Dp Table")]
    [GenerateLangText("DpDataHeaderLeft", "DP Data Left")]
    [GenerateLangText("DpDataHeaderRight", "DP Data Right")]
    [GenerateLangText("Accepted", "Accepted")]
    [GenerateLangText("Rejected", "Rejected")]
    [GenerateLangText("Noisy", "Noisy")]
    [GenerateLangText("Unknown", "Unknown")]
    [RegisterResource(@"ViewModel\DpTable\Resources.xaml")]
    [RegisterType(typeof(IDpTableViewModel))]
    public class DpTableViewModel : ViewModelBase, IDpTableViewModel, IEquatable<DpTableViewModel>, IHandlePrintConditionReportElement
    {
        /// <summary>
        /// ParseSettings reads the view mode from this settings key, and the DpTableViewMode
        /// property stores its value under the same key.
        /// </summary>
        public const string DP_TABLE_VIEW_MODE_SETTING_KEY = "DpTableViewMode";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        /// <summary>
        /// Template setting keys for the six curve colors, read by ParseCurveColorSettings when
        /// template settings apply.
        /// </summary>
        public const string DP_OAE_CURVE1_COLOR_SETTING_KEY = "DpOaeCurve1Color";
        public const string DP_OAE_CURVE2_COLOR_SETTING_KEY = "DpOaeCurve2Color";
        public const string DP_OAE_CURVE3_COLOR_SETTING_KEY = "DpOaeCurve3Color";
        public const string DP_OAE_CURVE4_COLOR_SETTING_KEY = "DpOaeCurve4Color";
        public const string DP_OAE_CURVE5_COLOR_SETTING_KEY = "DpOaeCurve5Color";
        public const string DP_OAE_CURVE6_COLOR_SETTING_KEY = "DpOaeCurve6Color";

        /// <summary>
        /// Template setting keys for the six curves' visibility; SettingKeyToCurve maps each key
        /// back to its DpCurve.
        /// </summary>
        public const string CURVE1_VISIBILITY_SETTING_KEY = "Curve1Visibility";
        public const string CURVE2_VISIBILITY_SETTING_KEY = "Curve2Visibility";
        public const string CURVE3_VISIBILITY_SETTING_KEY = "Curve3Visibility";
        public const string CURVE4_VISIBILITY_SETTING_KEY = "Curve4Visibility";
        public const string CURVE5_VISIBILITY_SETTING_KEY = "Curve5Visibility";
        public const string CURVE6_VISIBILITY_SETTING_KEY = "Curve6Visibility";

        /// <summary>
        /// Size hints returned by MinHeight, MinWidth and OriginalWidth.
        /// </summary>
        private double MIN_HEIGHT = 50;
        private double MIN_WIDTH = 240;
        private double ORIGINAL_WIDTH = 260;
        /// <summary>
        /// Element settings from the last SettingsUpdated call, or handed down from the parent for
        /// a child page. Every Parse method reads from it, so it must be set before any parsing.
        /// </summary>
        private ReportElementSettingsVO _settings;

        /// <summary>
        /// Sources of the currently selected left and right Dp data. UpdateData reads only the one
        /// that matches DpTableViewMode. Child pages leave both null.
        /// </summary>
        private readonly ICurrentDpController<DpGramLId> _currentDpGramLeftController;
        private readonly ICurrentDpController<DpGramRId> _currentDpGramRightController;
        private readonly IGUIMessenger _messenger;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private IDpGramConfigurationModel _configurationModel;
        /// <summary>
        /// Active color and visibility maps, replaced as a whole by either the template parse or
        /// the WYSIWYG parse. A null visibility map means every curve is shown.
        /// </summary>
        private IDpCurveColors _curveColors;
        private ILogger _logger;
        private IDpCurveVisibility _curveVisibility;
        /// <summary>
        /// Hold the subscriptions that call CurrentDpLeftDataChanged and CurrentDpRightDataChanged
        /// when the selected data changes.
        /// </summary>
        private ViewModelUpdater _viewModelUpdaterDpTableLeft;
        private ViewModelUpdater _viewModelUpdaterDpTableRight;
        /// <summary>
        /// Random id created per instance; it identifies this element in MultiPageDataUpdatedEvent.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public string DisplayName => Lang.Name();
        public double MinHeight => MIN_HEIGHT;
        public double MinWidth => MIN_WIDTH;
        /// <summary>
        /// NaN gives no fixed original height; only the width has a fixed value.
        /// </summary>
        public double OriginalHeight => Double.NaN;

        public double OriginalWidth => ORIGINAL_WIDTH;
        public double ActualHeight { get => GetValue<double>(); set => SetValue(value); }

        public string DpTableHeader { get => GetValue<string>(); private set => SetValue(value); }
        public OaeViewMode DpTableViewMode { get => GetValue<OaeViewMode>(DP_TABLE_VIEW_MODE_SETTING_KEY); private set => SetValue(DP_TABLE_VIEW_MODE_SETTING_KEY, value); }
        public SolidColorBrush HeaderBackground { get => GetValue<SolidColorBrush>(); private set => SetValue(value); }

        /// <summary>
        /// Table shown on this instance's own page: the first visible test after UpdateData, or the
        /// single test of a child page.
        /// </summary>
        public DpTableItem CurrentItem { get => GetValue<DpTableItem>(); private set => SetValue(value); }

        /// <summary>
        /// Placeholder table with the left header and no points, shown while no real data is
        /// loaded. UpdateData sets it to null once real tables exist and recreates it when the data
        /// goes away.
        /// </summary>
        public DpTableItem DesingDataItem { get => GetValue<DpTableItem>(); private set => SetValue(value); }

        public Guid Id { get; private set; }

        /// <summary>
        /// Set only on child pages made by CreateChild; null on the top-level element.
        /// </summary>
        public IMultipageReportElement Parent { get; private set; }

        /// <summary>
        /// Further pages, one child DpTableViewModel per visible test after the first. Only the
        /// public constructor creates this collection; the private constructor does not assign it.
        /// </summary>
        public ICollection<IMultipageReportElement> Children { get => GetValue<ICollection<IMultipageReportElement>>(); private set => SetValue(value); }

        public bool IsPrintMode { get => GetValue<bool>(); private set => SetValue(value); }

        public bool HideElement { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// When true, colors and visibility follow the live DpGram configuration and its change
        /// events instead of the template settings. PrintConditionChanged sets it from the print
        /// condition.
        /// </summary>
        public bool UseWyswygSetting { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// Subscribes to left and right data changes and to curve color and visibility events, then
        /// shows the placeholder table. Building items reads _curveColors, which only the Parse
        /// methods fill, so Initialize has to run before real data is processed.
        /// </summary>
        public DpTableViewModel(ICurrentDpController<DpGramLId> currentDpGramLeftController,
                                ICurrentDpController<DpGramRId> currentDpGramRightController,
                                IGUIMessenger messenger,
                                IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                                ILogger logger)
        {
            InstanceId = Guid.NewGuid();
            Children = new ObservableCollection<IMultipageReportElement>();

            _currentDpGramLeftController = currentDpGramLeftController;
            _currentDpGramRightController = currentDpGramRightController;
            _messenger = messenger;
            _configurationRepository = configurationRepository;
            _viewModelUpdaterDpTableLeft = new ViewModelUpdater(messenger);
            _viewModelUpdaterDpTableLeft?.RegisterUpdatesOnSelectedDataModel<DpGramLId>(CurrentDpLeftDataChanged, _currentDpGramLeftController);
            _viewModelUpdaterDpTableRight = new ViewModelUpdater(messenger);
            _viewModelUpdaterDpTableRight?.RegisterUpdatesOnSelectedDataModel<DpGramRId>(CurrentDpRightDataChanged, _currentDpGramRightController);
            _messenger.Register<IxbeVel.Oae.DpGramConfigurationModel.Interface.Events.DpCurveColorChangedEvent>(this, DpCurveColorChanged);
            _messenger.Register<IxbeVel.Oae.DpGramConfigurationModel.Interface.Events.DpCurveVisibilityChangedEvent>(this, DpCurveVisibilityChanged);
            _logger = logger;

            InitializeDesignData();
        }
        private void InitializeDesignData()
        {

            DesingDataItem = new DpTableItem();
            DesingDataItem.DpTableHeader = Lang.DpDataHeaderLeft();
            DesingDataItem.Points = new ObservableCollection <DpTableTestPoint>();

        }

        /// <summary>
        /// Used only for child pages. It copies the header background and nothing else, so a child
        /// has no controllers, messenger or Children and never subscribes to events; CreateChild
        /// fills in the rest.
        /// </summary>
        private DpTableViewModel(SolidColorBrush headerBackground)
        {
            HeaderBackground = headerBackground;
        }

        /// <summary>
        /// Takes the report header color from the global configuration. When that model is missing
        /// it logs an error and leaves HeaderBackground unset. The DpGram configuration is stored
        /// before SettingsUpdated so the WYSIWYG parse can see it.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            var globalConfig = _configurationRepository
                .GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
            if (globalConfig != null)
            {
                HeaderBackground = new SolidColorBrush(globalConfig.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global Configuration is null.");
            }
            InitializeConfiguration(_configurationRepository.GetConfigurationModel(DpGramConfigurationId.UniqueId) as IDpGramConfigurationModel);
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Gives a child page the parent's settings without parsing them or rebuilding data.
        /// </summary>
        private void IntializeChildSettings(ReportElementSettingsVO settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// CreateChild also calls this to pass the parent's model to each page.
        /// </summary>
        public void InitializeConfiguration(IDpGramConfigurationModel configurationModel)
        {
            _configurationModel = configurationModel;
        }

        /// <summary>
        /// Order matters. ParseSettings fixes the view mode and the color and visibility maps that
        /// UpdateData uses to pick the side and filter curves. UpdateSettings then recolors the
        /// CurrentItem that UpdateData just chose.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData();
            UpdateSettings();
        }

        /// <summary>
        /// Both data handlers rebuild from whichever side DpTableViewMode selects. A change on the
        /// other side therefore causes a rebuild with the same content.
        /// </summary>
        public void CurrentDpLeftDataChanged(EventBase<DpGramLId> ev)
        {
            UpdateData();
        }

        public void CurrentDpRightDataChanged(EventBase<DpGramRId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Ignored in template mode, where colors come from the template. Otherwise the event's
        /// colors replace the map, the tables are rebuilt with them, and CurrentItem is recolored.
        /// </summary>
        private void DpCurveColorChanged(IxbeVel.Oae.DpGramConfigurationModel.Interface.Events.DpCurveColorChangedEvent ev)
        {
            if (!UseWyswygSetting)
            {
                return;
            }
            _curveColors = ev.CurveColors;
            UpdateData();
            UpdateSettings();
        }

        /// <summary>
        /// The event payload is not read. Visibility is taken again from the configuration model
        /// for the current side, then the tables are rebuilt so hidden curves drop out.
        /// </summary>
        private void DpCurveVisibilityChanged(IxbeVel.Oae.DpGramConfigurationModel.Interface.Events.DpCurveVisibilityChangedEvent obj)
        {
            if (!UseWyswygSetting)
            {
                return;
            }
            if (DpTableViewMode == OaeViewMode.Left)
            {
                _curveVisibility = _configurationModel.DpGramConfiguration.CurveVisibilityLeft;
            }
            else
            {
                _curveVisibility = _configurationModel.DpGramConfiguration.CurveVisibilityRight;
            }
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
        /// A null condition changes nothing. Otherwise the condition chooses between template and
        /// WYSIWYG sources, and everything is reparsed, recolored and rebuilt.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }
            UseWyswygSetting = !condition.UseTemplateDefinedSettings;
            ParseSettings();
            UpdateSettings();
            UpdateData();
        }

        private void ParseSettings()
        {
            var viewModeString = _settings.GetStringSetting(DP_TABLE_VIEW_MODE_SETTING_KEY);
            // A missing or unparsable value falls back to Left; for example "Right" yields Right
            // and an empty string yields Left.
            DpTableViewMode = Enum.TryParse(viewModeString, out OaeViewMode viewMode) ? viewMode : OaeViewMode.Left;
            DpTableHeader = GetTableHeader();
            // Child pages get the same header as the parent, so every page shows the side label.
            if (Children != null)
            {
                foreach (var child in Children.OfType<DpTableViewModel>())
                {
                    child.DpTableHeader = DpTableHeader;
                }
            }
            // WYSIWYG needs the colors plus at least one side's visibility map. Without them,
            // template settings are used even in WYSIWYG mode.
            if (UseWyswygSetting && IsConfigurationModelPropertiesNotNull())
            {
                ParseWysiwygElementSettings();
            }
            else
            {
                ParseTemplateSettings();
            }
        }

        /// <summary>
        /// Only CurrentItem is recolored here. Child pages are recolored by their own
        /// UpdateSettings call from ParseWysiwygElementSettings.
        /// </summary>
        public void UpdateSettings()
        {
            if (CurrentItem != null)
                CurrentItem.AcceptanceCriteriaBrush = GetAcceptanceCriteriaBrush(CurrentItem.CurveId);
        }

        private void ParseTemplateSettings()
        {
            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
        }

        /// <summary>
        /// True when colors exist and either side's visibility exists. If only one side has a map
        /// and the other side is selected, _curveVisibility later becomes null and every curve is
        /// shown.
        /// </summary>
        private bool IsConfigurationModelPropertiesNotNull()
        {
            return _configurationModel?.DpGramConfiguration?.CurveColors != null &&
                (_configurationModel?.DpGramConfiguration?.CurveVisibilityLeft != null ||
                 _configurationModel?.DpGramConfiguration?.CurveVisibilityRight != null);
        }

        private void ParseWysiwygElementSettings()
        {
            // Checks the model again so that a direct call with a missing model falls back to
            // template settings.
            if (_configurationModel != null && _configurationModel.DpGramConfiguration != null)
            {
                _curveColors = _configurationModel.DpGramConfiguration.CurveColors;
                if (DpTableViewMode == OaeViewMode.Left)
                {
                    _curveVisibility = _configurationModel.DpGramConfiguration.CurveVisibilityLeft;
                }
                else
                {
                    _curveVisibility = _configurationModel.DpGramConfiguration.CurveVisibilityRight;
                }
                if (Children != null)
                {
                    // Each page reparses with its own flag and stored settings, then recolors its
                    // own table.
                    foreach (var child in Children)
                    {
                        var childTable = child as DpTableViewModel;
                        if (childTable != null)
                        {
                            childTable.ParseSettings();
                            childTable.UpdateSettings();
                        }
                    }
                }
            }
            else
            {
                ParseTemplateSettings();
            }
        }

        /// <summary>
        /// Builds the color map from six template settings. An empty or missing value gives
        /// Transparent for that curve, through GetBrushFromHexValue.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            var colorHexValueCurve1 = _settings.GetColorSetting(DP_OAE_CURVE1_COLOR_SETTING_KEY);
            var colorHexValueCurve2 = _settings.GetColorSetting(DP_OAE_CURVE2_COLOR_SETTING_KEY);
            var colorHexValueCurve3 = _settings.GetColorSetting(DP_OAE_CURVE3_COLOR_SETTING_KEY);
            var colorHexValueCurve4 = _settings.GetColorSetting(DP_OAE_CURVE4_COLOR_SETTING_KEY);
            var colorHexValueCurve5 = _settings.GetColorSetting(DP_OAE_CURVE5_COLOR_SETTING_KEY);
            var colorHexValueCurve6 = _settings.GetColorSetting(DP_OAE_CURVE6_COLOR_SETTING_KEY);

            // A new map replaces the current one instead of adding into it, because the current
            // one may be the configuration model's own CurveColors object assigned by the WYSIWYG
            // parse.
            _curveColors = new CurveColors();
            _curveColors.Add(DpCurve.Curve1, GetBrushFromHexValue(colorHexValueCurve1));
            _curveColors.Add(DpCurve.Curve2, GetBrushFromHexValue(colorHexValueCurve2));
            _curveColors.Add(DpCurve.Curve3, GetBrushFromHexValue(colorHexValueCurve3));
            _curveColors.Add(DpCurve.Curve4, GetBrushFromHexValue(colorHexValueCurve4));
            _curveColors.Add(DpCurve.Curve5, GetBrushFromHexValue(colorHexValueCurve5));
            _curveColors.Add(DpCurve.Curve6, GetBrushFromHexValue(colorHexValueCurve6));
        }

        private void ParseCurveVisibilitySettings()
        {
            // Same as for colors: a new map, so the configuration model's visibility map is never
            // added into.
            _curveVisibility = new DpCurveVisibility();
            GetAndAnddVisiblity(CURVE1_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE2_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE3_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE4_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE5_VISIBILITY_SETTING_KEY);
            GetAndAnddVisiblity(CURVE6_VISIBILITY_SETTING_KEY);
        }

        /// <summary>
        /// Reads one boolean visibility setting and stores it under the curve that its key names.
        /// </summary>
        private void GetAndAnddVisiblity(string key)
        {
            var visibility = Convert.ToBoolean(_settings.GetBooleanSetting(key));
            _curveVisibility.Add(SettingKeyToCurve(key), visibility);
        }

        /// <summary>
        /// Returns a Color, not a brush, parsed by WPF's ColorConverter, which accepts forms such
        /// as "#FF0000" or "#80FF0000". A null or empty string yields Transparent, and a string the
        /// converter cannot parse throws.
        /// </summary>
        private Color GetBrushFromHexValue(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                return Colors.Transparent;
            }
            var convertFromString = System.Windows.Media.ColorConverter.ConvertFromString(hexString);
            return (System.Windows.Media.Color)convertFromString;
        }

        /// <summary>
        /// Any key that is not matched falls to the Curve6 case along with the Curve6 key itself.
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
                default:
                    return DpCurve.Curve6;
            }
        }
        private void UpdateData()
        {
            // Children is null on child pages, so only the top-level element rebuilds.
            if (Children == null)
            {
                return;
            }
            // Cleared first so that a side with no data leaves no stale table behind.
            CurrentItem = null;
            ICollection<IMultipageReportElement> items = null;
            // items stays null when the selected side has no current data or the mode is neither
            // Left nor Right.
            switch (DpTableViewMode)
            {
                case OaeViewMode.Left:
                    if (_currentDpGramLeftController.CurrentDpData != null)
                        items = GetDpTableItemsFromTest(_currentDpGramLeftController.CurrentDpData.Tests);
                    break;
                case OaeViewMode.Right:
                    if (_currentDpGramRightController.CurrentDpData != null)
                        items = GetDpTableItemsFromTest(_currentDpGramRightController.CurrentDpData.Tests);
                    break;
                default:
                    break;
            }
            if (items != null)
            {
                // A single visible test gives an empty items list but a set CurrentItem, so both
                // are checked. For example, tests for curves 0, 1 and 2, all visible, give
                // CurrentItem for curve 0 and two children.
                if (items.Count > 0 || CurrentItem != null)
                {
                    // Old pages lose their CurrentItem before they are removed, and the new pages
                    // then replace them.
                    foreach (DpTableViewModel child in Children)
                    {
                        child.CurrentItem = null;
                    }
                    Children.Clear();
                    foreach (var item in items)
                    {
                        Children.Add(item);

                    }
                    // Real data is present, so the placeholder is dropped and listeners are told
                    // that the page set changed.
                    DesingDataItem = null;
                    _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
                    return;
                }
            }
            // No real data: the placeholder is restored and the pages are cleared once. If the
            // placeholder is already shown, nothing is sent.
            if (DesingDataItem == null)
            {
                InitializeDesignData();
                Children.Clear();
                _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
            }
        }

        /// <summary>
        /// Any mode other than Right uses the left header.
        /// </summary>
        private string GetTableHeader()
        {
            switch (DpTableViewMode)
            {
                case OaeViewMode.Left:
                    return Lang.DpDataHeaderLeft();
                case OaeViewMode.Right:
                    return Lang.DpDataHeaderRight();
                default:
                    return Lang.DpDataHeaderLeft();

            }
        }

        /// <summary>
        /// Walks the tests in order and skips hidden curves. The first visible test becomes this
        /// element's CurrentItem and is not added to the result, because its child is built but
        /// dropped. Each later visible test becomes a child page.
        /// </summary>
        private ObservableCollection<IMultipageReportElement> GetDpTableItemsFromTest(IEnumerable<DpTest> tests)
        {
            bool firstElementFound = false;
            var result = new ObservableCollection<IMultipageReportElement>();
            foreach (var dpTest in tests)
            {
                if (!IsCurveVisible(dpTest.CurveId))
                {
                    continue;
                }

                var points = CreateDpTableTestPoints(dpTest);
                var item = CreateDpTableItem(dpTest, points);
                var newChild = CreateChild(item);
                if (!firstElementFound)
                {
                    CurrentItem = item;
                    firstElementFound = true;
                }
                else
                {
                    result.Add(newChild);
                }
            }
            return result;
        }

        /// <summary>
        /// The page takes its header, background, settings and configuration model from the parent;
        /// its Parent points back to this element.
        /// </summary>
        private DpTableViewModel CreateChild(DpTableItem item)
        {
            DpTableViewModel newChild = new DpTableViewModel(HeaderBackground)
            {
                DpTableHeader = DpTableHeader,
                Parent = this,
                CurrentItem = item
            };
            newChild.IntializeChildSettings(_settings);
            newChild.InitializeConfiguration(_configurationModel);
            return newChild;
        }

        /// <summary>
        /// Timestamps use the "g" format, which is the current culture's short date plus short
        /// time. Setup fields are filled only when the setup is a DpMeasurementSetup.
        /// </summary>
        private DpTableItem CreateDpTableItem(DpTest dpTest, ObservableCollection<DpTableTestPoint> dpPoints)
        {
            var result = new DpTableItem();
            result.CurveId = dpTest.CurveId;
            result.TimeStampString = dpTest.Timestamp.ToString("g");
            result.DpTableHeader = DpTableHeader;
            result.OverallPass = GetDpResultString(dpTest.DpResult);
            result.AcceptanceCriteriaBrush = GetAcceptanceCriteriaBrush(result.CurveId);
            if (dpTest.MeasurementSetup is DpMeasurementSetup setup)
            {
                result.Title = setup.Title;
                result.CalibrationDateString = setup.CalibrationDate.ToString("g");
                result.DeviceSerialNo = setup.DeviceSerialNo;
                result.SNR = setup.SNRatio;
                result.DPAmplitude = setup.AbsoluteDpAmplitude;
            }
            if (dpTest.MeatalResponse != null)
            {
                // A null TimeSpectrumEndLive makes the lifted comparison false, so Correlation
                // stays unset unless at least 255 end samples exist. The result is rounded to two
                // places; for example, 0.8763 becomes 0.88.
                if (dpTest.MeatalResponse.TimeSpectrumEndLive?.Length >= 255)
                {
                    var test = ProbeFitCorrelationCalculator.GetCorrelation(dpTest.MeatalResponse.TimeSpectrum, dpTest.MeatalResponse.TimeSpectrumEndLive, 0, 255);
                    result.Correlation = Math.Round(test, 2);
                }
            }
            result.Points = dpPoints;
            return result;
        }

        /// <summary>
        /// Each row is rounded to whole numbers. Frequency is F2, and GM is the geometric mean of
        /// F1 and F2: F1 1000 and F2 1220 give the square root of 1,220,000, about 1104.5, which
        /// rounds to 1105. Noise floor and SNR come from the Dp1 entry only.
        /// </summary>
        private static ObservableCollection<DpTableTestPoint> CreateDpTableTestPoints(DpTest dpTest)
        {
            var points = new ObservableCollection<DpTableTestPoint>();

            foreach (var dpPoint in dpTest.DpPoints)
            {
                points.Add(new DpTableTestPoint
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
                    ResultText = ResultToText(dpPoint.DpPointResult)
                });
            }
            return points;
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

        /// <summary>
        /// Curve ids 0 to 5 map to Curve1 to Curve6, and any other id keeps White. For mapped ids
        /// the result is whatever TryGetValue writes to its out parameter, so a missing entry does
        /// not fall back to White. _curveColors must already be set by a Parse method.
        /// </summary>
        private Brush GetAcceptanceCriteriaBrush(int curveId)
        {
            var color = System.Windows.Media.Colors.White;
            switch (curveId)
            {
                case 0:
                    _curveColors.TryGetValue(DpCurve.Curve1, out color);
                    break;
                case 1:
                    _curveColors.TryGetValue(DpCurve.Curve2, out color);
                    break;
                case 2:
                    _curveColors.TryGetValue(DpCurve.Curve3, out color);
                    break;
                case 3:
                    _curveColors.TryGetValue(DpCurve.Curve4, out color);
                    break;
                case 4:
                    _curveColors.TryGetValue(DpCurve.Curve5, out color);
                    break;
                case 5:
                    _curveColors.TryGetValue(DpCurve.Curve6, out color);
                    break;
            }
            return new SolidColorBrush(color);
        }

        /// <summary>
        /// Results not listed give an empty string.
        /// </summary>
        private string GetDpResultString(MeasurementResult dpResult)
        {
            switch (dpResult)
            {
                case MeasurementResult.Pass:
                    return Lang.MeasurementResult_Pass();
                case MeasurementResult.Refer:
                    return Lang.MeasurementResult_Refer();
                case MeasurementResult.ProbeFitBad:
                    return Lang.MeasurementResult_ProbeFitBad();
                case MeasurementResult.MetalContamination:
                    return Lang.MeasurementResult_MeatalContamination();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Equality compares only the view mode and CurrentItem; ids, pages and colors are not
        /// considered.
        /// </summary>
        public bool Equals(DpTableViewModel newElement)
        {
            if (DpTableViewMode == newElement.DpTableViewMode &&
                CurrentItem.Equals(newElement.CurrentItem))
                return true;
            return false;
        }
        /// <summary>
        /// A null map shows every curve. Ids 0 to 5 map to Curve1 to Curve6 as in
        /// GetAcceptanceCriteriaBrush, and other ids stay visible. For mapped ids, the value
        /// written by TryGetValue decides.
        /// </summary>
        private bool IsCurveVisible(int curveId)
        {
            if (_curveVisibility == null)
            {
                return true;
            }
            var result = true;
            switch (curveId)
            {
                case 0:
                    _curveVisibility.TryGetValue(DpCurve.Curve1, out result);
                    break;
                case 1:
                    _curveVisibility.TryGetValue(DpCurve.Curve2, out result);
                    break;
                case 2:
                    _curveVisibility.TryGetValue(DpCurve.Curve3, out result);
                    break;
                case 3:
                    _curveVisibility.TryGetValue(DpCurve.Curve4, out result);
                    break;
                case 4:
                    _curveVisibility.TryGetValue(DpCurve.Curve5, out result);
                    break;
                case 5:
                    _curveVisibility.TryGetValue(DpCurve.Curve6, out result);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Looks texts up by key in the resource set named after this class, using the current UI
        /// culture. GetText throws InvalidOperationException when a key is missing, so an absent
        /// text fails at lookup instead of showing null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Oae.DpPresentation.ViewModel.DpTable.DpTableViewModel", typeof(DpTableViewModel).Assembly);

            public static string MeasurementResult_Pass() => GetText("MeasurementResult_Pass");
            public static string MeasurementResult_Refer() => GetText("MeasurementResult_Refer");
            public static string MeasurementResult_ProbeFitBad() => GetText("MeasurementResult_ProbeFitBad");
            public static string MeasurementResult_MeatalContamination() => GetText("MeasurementResult_MeatalContamination");
            public static string Name() => GetText("Name");
            public static string DpDataHeaderLeft() => GetText("DpDataHeaderLeft");
            public static string DpDataHeaderRight() => GetText("DpDataHeaderRight");
            public static string Accepted() => GetText("Accepted");
            public static string Rejected() => GetText("Rejected");
            public static string Noisy() => GetText("Noisy");
            public static string Unknown() => GetText("Unknown");

            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }

    }
}
