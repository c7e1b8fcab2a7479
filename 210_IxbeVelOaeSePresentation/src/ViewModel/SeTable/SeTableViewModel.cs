/*
 * Builds the SOAE table report element for one ear, turning the current left or right TeSe tests
 * into SeTableItem rows spread over pages. Data-change callbacks from both current-test
 * controllers and messenger events for curve color, visibility and SOAE criteria all lead to
 * UpdateData, which rebuilds the rows from scratch. Colors, visibility and criteria come from the
 * report template settings or, when UseWyswygSetting is on and the SE configuration model is
 * complete, from that model. The first visible test becomes this element's CurrentItem, each
 * further one goes into a cloned child element in Children, and a MultiPageDataUpdatedEvent then
 * announces the new layout. ParseSettings reads _settings, which Initialize stores through
 * SettingsUpdated, so Initialize has to come before PrintConditionChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Media;

using Jalvetro.Framework.DI.Interface.Register;

using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;

using IxbeVel.Common.GlobalConfigurationModel.Interface;

using IxbeVel.Oae.CommonOaePresentation;
using IxbeVel.Oae.CommonOaePresentation.Helpers;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.SeConfigurationModel.Interface;
using IxbeVel.Oae.SeConfigurationModel.Interface.Events;
using IxbeVel.Oae.SePresentation.ViewModel.SeTable;
using IxbeVel.Oae.TePresentation.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.SePresentation.ViewModel.SeTable {
  /// <summary>
  /// The keys given in these attributes are the same keys the nested Lang class looks up in the
  /// resource manager.
  /// </summary>
  [GenerateLangText("Name", "SOAE Table")]
  [GenerateLangText("SeDataHeaderLeft", "SOAE Data Left")]
  [GenerateLangText("SeDataHeaderRight", "SOAE Data Right")]
  [GenerateLangText("NoPeaksInfo", "No SOAE peaks detected.")]
  [RegisterType(typeof(ISeTableViewModel))]
  [RegisterResource("ViewModel\\SeTable\\Resources.xaml")]
  public class SeTableViewModel : ViewModelBase, ISeTableViewModel {
    /// <summary>
    /// Size limits reported through MinHeight, MinWidth and OriginalWidth below.
    /// </summary>
    private double MIN_HEIGHT = 50;
    private double MIN_WIDTH = 320;
    private double ORIGINAL_WIDTH = 325;

    private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
    private readonly ILogger _logger;

    public Guid InstanceId { get; }

    private readonly ICurrentTeController<SeOaeRId> _currentSeOaeRightController;
    private readonly ICurrentTeController<SeOaeLId> _currentSeOaeLeftController;
    private ReportElementSettingsVO _settings;
    private ISeCurveColors _colorConfiguration;
    private ISeCurveVisibility _curveVisibility;
    private readonly IGUIMessenger _messenger;
    private ISeConfigurationModel _configurationModel;
    /// <summary>
    /// SOAE criteria passed to the peak calculator and copied into each item; set from the template
    /// (default 10) or from the configuration model and its update event.
    /// </summary>
    private double? _seOaeCriteria;
    /// <summary>
    /// Brushes per curve for the WYSIWYG path, built in ConfigureWysWygSettings and rebuilt when a
    /// curve color event arrives.
    /// </summary>
    private Dictionary<SeCurve, SolidColorBrush> WysWygSettingCurveColorList { get; set; }
    /// <summary>
    /// Brushes and visibility per curve read from the template settings in
    /// ConfigureStaticCurveColor and ConfigureStaticCurveVisibility.
    /// </summary>
    private Dictionary<SeCurve, SolidColorBrush> StaticSettingCurveColorList { get; set; }
    private Dictionary<SeCurve, bool> StaticSettingCurveVisibilityList { get; set; }
    /// <summary>
    /// One updater per ear, so that a change to either the left or the right selected data calls
    /// its own callback.
    /// </summary>
    private readonly ViewModelUpdater _viewModelUpdaterLeft;
    private readonly ViewModelUpdater _viewModelUpdaterRight;

    #region Constructors

    /// <summary>
    /// Used for the top-level element only; clones go through the private constructor and get no
    /// controllers, messenger or event registrations.
    /// </summary>
    public SeTableViewModel(ICurrentTeController<SeOaeLId> currentSeOaeLeftController,
                            ICurrentTeController<SeOaeRId> currentSeOaeRightController,
                            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                            IGUIMessenger messenger,
                            ILogger logger) {
      InstanceId = Guid.NewGuid();
      // A non-null Children marks the top-level element; UpdateData on a clone returns at once
      // because its Children stays null.
      Children = new ObservableCollection<IMultipageReportElement>();
      _messenger = messenger;
      _currentSeOaeLeftController = currentSeOaeLeftController;
      _currentSeOaeRightController = currentSeOaeRightController;
      _configurationRepository = configurationRepository;
      _logger = logger;
      _viewModelUpdaterLeft = new ViewModelUpdater(messenger);
      _viewModelUpdaterLeft?.RegisterUpdatesOnSelectedDataModel<SeOaeLId>(CurrentSeLeftDataChanged, currentSeOaeLeftController);

      _viewModelUpdaterRight = new ViewModelUpdater(messenger);
      _viewModelUpdaterRight?.RegisterUpdatesOnSelectedDataModel<SeOaeRId>(CurrentSeRightDataChanged, currentSeOaeRightController);

      // Each of these events changes how rows look or which rows exist, so each handler ends in a
      // rebuild.
      _messenger.Register<SeCurveColorUpdatedEvent>(this, SeCurveColorChanged);
      _messenger.Register<SeCurveVisibilityUpdatedEvent>(this, SeCurveVisibilityChanged);
      _messenger.Register<SeOaeCriteriaUpdatedEvent>(this, HandleSeOaeCriteriaChangedEvent);

      // Until real data arrives the element shows a placeholder item.
      InitializeDesignData();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Placeholder with the left header and no peaks; UpdateData clears it when data exists and
    /// recreates it when the data disappears.
    /// </summary>
    private void InitializeDesignData() {
      DesingDataItem = new SeTableItem();
      DesingDataItem.SeTableHeader = Lang.SeDataHeaderLeft();
      DesingDataItem.SoaePeaks = new ObservableCollection<SoaePeak>();
    }

    private void CurrentSeLeftDataChanged(EventBase<SeOaeLId> ev) {
      UpdateData();
    }

    /// <summary>
    /// Only the WYSIWYG path follows live visibility changes; template visibility stays as set in
    /// the settings.
    /// </summary>
    private void SeCurveVisibilityChanged(SeCurveVisibilityUpdatedEvent obj) {
      if (UseWyswygSetting == false) { return; }
      if (SeTableViewMode == OaeViewMode.Left) {
        _curveVisibility = _configurationModel.SeConfiguration.CurveVisibilityLeft;
      }
      else {
        _curveVisibility = _configurationModel.SeConfiguration.CurveVisibilityRight;
      }
      UpdateData();
    }

    /// <summary>
    /// The stored colors are replaced in both modes, but only the WYSIWYG brush list is rebuilt
    /// from them.
    /// </summary>
    private void SeCurveColorChanged(SeCurveColorUpdatedEvent ev) {
      _colorConfiguration = ev.CurveColors;
      if (WysWygSettingCurveColorList != null) {
        // Copying the keys first lets the loop assign values without enumerating the dictionary it
        // changes.
        foreach (var curve in new List<SeCurve>(WysWygSettingCurveColorList.Keys)) {
          WysWygSettingCurveColorList[curve] = GetBrushFromWysywygConfiguration(curve);
        }
      }
      UpdateData();
      // UpdateSettings comes after UpdateData so the newly created CurrentItem gets its color from
      // the rebuilt brushes.
      UpdateSettings();
    }

    private void CurrentSeRightDataChanged(EventBase<SeOaeRId> ev) {
      UpdateData();
    }

    #endregion

    #region IReportElement

    public string DisplayName => Lang.Name();

    /// <summary>
    /// Loads both configuration models before SettingsUpdated, since ParseSettings relies on
    /// _configurationModel to choose between WYSIWYG and template settings.
    /// </summary>
    public void Initialize(ReportElementSettingsVO settings) {
      var globalConfigurationModels =
        _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
      _configurationModel = _configurationRepository.GetConfigurationModel(SeConfigurationId.UniqueId) as ISeConfigurationModel;

      // Without the global configuration the header background stays unset and only an error is
      // logged.
      if (globalConfigurationModels != null) {
        HeaderBackground = new SolidColorBrush(globalConfigurationModels.GlobalConfiguration.ReportElement.HeaderBackground);
      }
      else {
        _logger.WriteError("Global Configuration is null.");
      }

      SettingsUpdated(settings);
    }

    /// <summary>
    /// Order matters: ParseSettings picks the view mode and fills the brush, visibility and
    /// criteria values that UpdateData and UpdateSettings then read.
    /// </summary>
    public void SettingsUpdated(ReportElementSettingsVO settings) {
      _settings = settings;
      var configuration = _configurationRepository.GetConfigurationModel(SeConfigurationId.UniqueId)
                          as ISeConfigurationModel;

      // If the configuration or its colors are missing, the earlier _colorConfiguration is kept.
      if (configuration != null && configuration.SeConfiguration.CurveColors != null) {
        _colorConfiguration = configuration.SeConfiguration.CurveColors;
      }
      else {
        _logger.WriteError("Se Configuration is null");
      }

      ParseSettings();
      UpdateData();
      UpdateSettings();
    }

    /// <summary>
    /// Refreshes only this element's own row color; rows held by child clones keep the brush they
    /// were created with.
    /// </summary>
    private void UpdateSettings() {
      if (CurrentItem != null) {
        CurrentItem.CurveColor = GetCurveColorBrush(CurrentItem.CurveId);
      }
    }

    /// <summary>
    /// Rebuilds all rows from the controller of the selected ear; a view mode other than Left or
    /// Right leaves seItems null and takes the placeholder branch.
    /// </summary>
    private void UpdateData() {
      if (Children == null) {
        return;
      }

      // Cleared first so that GetSeTableItemsFromTest can set it to the first visible test, or
      // leave it null when none is visible.
      CurrentItem = null;

      ICollection<IMultipageReportElement> seItems = null;

      switch (SeTableViewMode) {
      case OaeViewMode.Left:
        if (_currentSeOaeLeftController.CurrentTeSeData != null) {
          seItems = GetSeTableItemsFromTest(_currentSeOaeLeftController.CurrentTeSeData.Tests);
        }
        break;
      case OaeViewMode.Right:
        if (_currentSeOaeRightController.CurrentTeSeData != null) {
          seItems = GetSeTableItemsFromTest(_currentSeOaeRightController.CurrentTeSeData.Tests);
        }
        break;
      }

      // With one visible test the returned list is empty but CurrentItem is set, so the data
      // branch still runs and Children ends up empty.
      if (seItems != null && (seItems.Count > 0 || CurrentItem != null)) {
        // Old clones lose their row before being dropped from Children.
        foreach (var seTableViewModel in Children) {
          ((SeTableViewModel)seTableViewModel).CurrentItem = null;
        }

        Children.Clear();
        foreach (var child in seItems) {
          Children.Add(child);
        }

        // Clearing the placeholder here is what lets the else branch detect a later change back to
        // no data.
        DesingDataItem = null;

        _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
      }
      else {
        // The placeholder is recreated and the update event sent only on the change from data to
        // no data, not on every empty rebuild.
        if (DesingDataItem == null) {
          InitializeDesignData();
          Children.Clear();
          _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
        }
      }
    }

    /// <summary>
    /// Skips hidden curves, keeps the first visible test's item as CurrentItem, and returns clones
    /// for the rest; for visible tests A, B, C the result holds clones for B and C.
    /// </summary>
    private ObservableCollection<IMultipageReportElement> GetSeTableItemsFromTest(IEnumerable<TeSeTest> tests) {
      bool currentItemSet = false;
      var tableList = new ObservableCollection<IMultipageReportElement>();
      foreach (var seTest in tests) {
        if (IsCurveVisible(seTest.CurveId) == false) { continue; }
        var soaePeaks = GetSoaePeaks(seTest, _seOaeCriteria);
        var itemViewModel = CreateSeTableItem(seTest, soaePeaks);
        var clonedSeTableViewModel = Clone(itemViewModel);
        // The clone made for the first visible test is not added; that test is shown directly by
        // this element.
        if (currentItemSet == false) {
          CurrentItem = itemViewModel;
          currentItemSet = true;
        }
        else {
          tableList.Add(clonedSeTableViewModel);
        }

      }
      return tableList;
    }

    /// <summary>
    /// Builds a clone for the extra rows; InstanceId stays Guid.Empty and Children stays null, so a
    /// clone never rebuilds itself.
    /// </summary>
    private SeTableViewModel(SolidColorBrush headerBackground) {
      HeaderBackground = headerBackground;
    }

    /// <summary>
    /// The clone shares the header and header background, points back to this element as Parent,
    /// and gets the same settings and configuration model.
    /// </summary>
    private SeTableViewModel Clone(SeTableItem item) {
      var seTableViewModel = new SeTableViewModel(HeaderBackground) {
        SeTableHeader = SeTableHeader,
        Parent = this,
        CurrentItem = item
      };

      seTableViewModel.IntializeChildSettings(_settings);
      seTableViewModel.InitializeConfiguration(_configurationModel);
      return seTableViewModel;
    }

    private void IntializeChildSettings(ReportElementSettingsVO settings) {
      _settings = settings;
    }

    /// <summary>
    /// Add configuration model to data model
    /// </summary>
    /// <param name="configurationModel">SE configuration model</param>
    public void InitializeConfiguration(ISeConfigurationModel configurationModel) {
      _configurationModel = configurationModel;
    }

    /// <summary>
    /// The WYSIWYG map is used only when the configuration model is complete; otherwise the
    /// template map decides, where a missing map or curve counts as hidden.
    /// </summary>
    private bool IsCurveVisible(int curveId) {
      if (UseWyswygSetting && IsConfigurationModelPropertiesNotNull()) {
        return GetCurveVisibilityFromWysywygConfiguration((SeCurve)curveId);
      }

      return StaticSettingCurveVisibilityList != null
             && StaticSettingCurveVisibilityList.TryGetValue((SeCurve)curveId, out var visibility)
             && visibility;
    }

    /// <summary>
    /// When _curveVisibility is null the lookup is skipped and the curve counts as visible.
    /// </summary>
    private bool GetCurveVisibilityFromWysywygConfiguration(SeCurve curve) {
      var isCurveVisible = true;
      _curveVisibility?.TryGetValue(curve, out isCurveVisible);
      return isCurveVisible;
    }

    /// <summary>
    /// Returns an empty collection rather than null when the calculator finds nothing, so
    /// SoaePeaks.Count can be read safely.
    /// </summary>
    private ObservableCollection<SoaePeak> GetSoaePeaks(TeSeTest seTest, double? soaeCriteria) {
      var soaePeaks = new ObservableCollection<SoaePeak>();
      var soaePeaksList = SoaePeaksCalculator.GetSoaePeaks(seTest, soaeCriteria);
      if(soaePeaksList != null && soaePeaksList.Count > 0) {
        soaePeaks = new ObservableCollection<SoaePeak>(soaePeaksList);
      }
      return soaePeaks;
    }

    /// <summary>
    /// Fills one row from a test: header, color and criteria from this element, setup details when
    /// the setup is an SeMeasurementSetup, and a probe-fit correlation.
    /// </summary>
    private SeTableItem CreateSeTableItem(TeSeTest seTest, ObservableCollection<SoaePeak> soaePeaks) {
      var seTableItem = new SeTableItem {
        CurveId = seTest.CurveId,
        TimeStampString = seTest.Timestamp.ToString("g"),
        SeTableHeader = SeTableHeader,
        CurveColor = GetCurveColorBrush(seTest.CurveId),
        SOAECriteria = _seOaeCriteria
      };

      if (seTest.MeasurementSetup is SeMeasurementSetup measurementSetup) {
        seTableItem.Title = measurementSetup.Title;
        seTableItem.CalibrationDateString = measurementSetup.CalibrationDate.ToString("g");
        seTableItem.DeviceSerialNo = measurementSetup.DeviceSerialNo;
      }
      if(seTest.MeatalResponse != null) {
        // Correlation is computed only when the live end spectrum has at least 255 values, and
        // then over the range given by 0 and 255.
        if (seTest.MeatalResponse.TimeSpectrumEndLive?.Length >= 255) {
          var corr = ProbeFitCorrelationCalculator.GetCorrelation(seTest.MeatalResponse.TimeSpectrum, seTest.MeatalResponse.TimeSpectrumEndLive,
                                         0, 255);
          // Rounded to two decimals, for example 0.8731 becomes 0.87.
          seTableItem.Correlation = Math.Round(corr, 2);
        }
      }

      seTableItem.SoaePeaks = soaePeaks;
      // An empty peak list shows the localized no-peaks text instead.
      seTableItem.MessageOnNoPeaks = seTableItem.SoaePeaks.Count == 0 ? Lang.NoPeaksInfo() : string.Empty;

      return seTableItem;
    }

    /// <summary>
    /// Reads the view mode, pushes the matching header to every child clone, and then loads colors,
    /// visibility and criteria from the WYSIWYG or the template source.
    /// </summary>
    private void ParseSettings() {
      string tableMode = _settings.GetStringSetting("SeTableViewMode");
      // A missing or unrecognized setting falls back to the left ear.
      SeTableViewMode = Enum.TryParse<OaeViewMode>(tableMode, out var mode) ? mode : OaeViewMode.Left;
      SeTableHeader = GetTableHeader();

      if (Children != null) {
        foreach (var child in Children) {
          if (child is SeTableViewModel seTableView) {
            seTableView.SeTableHeader = SeTableHeader;
          }
        }
      }
      // The WYSIWYG source is used only when it is complete; otherwise the template settings are
      // used even with UseWyswygSetting on.
      if (UseWyswygSetting && IsConfigurationModelPropertiesNotNull()) {
        ConfigureWysWygSettings();
        return;
      }
      ConfigureTemplateSettings();
    }

    /// <summary>
    /// True only when the configuration model, its SeConfiguration, curve colors, SOAE criteria and
    /// both visibility maps are all present.
    /// </summary>
    private bool IsConfigurationModelPropertiesNotNull() {
      if (_configurationModel != null) {
        if (_configurationModel.SeConfiguration != null) {
          if (_configurationModel.SeConfiguration.CurveColors != null) {
            if (_configurationModel.SeConfiguration.SeOaeCriteria != null
                && _configurationModel.SeConfiguration.CurveVisibilityLeft != null
                && _configurationModel.SeConfiguration.CurveVisibilityRight != null) {
              return true;
            }
          }
        }
      }
      return false;
    }

    private void ConfigureTemplateSettings() {
      ConfigureStaticCurveColor();
      ConfigureStaticCurveVisibility();
      // A missing template criteria setting falls back to 10.
      _seOaeCriteria = _settings.GetDoubleSetting("SOaeCriteria") ?? 10;
    }

    /// <summary>
    /// Brushes for the six curves come from _colorConfiguration, so that field should already be
    /// filled by SettingsUpdated or a color event.
    /// </summary>
    private void ConfigureWysWygSettings() {
      WysWygSettingCurveColorList = new Dictionary<SeCurve, SolidColorBrush>() {
        { SeCurve.Curve1, GetBrushFromWysywygConfiguration(SeCurve.Curve1) },
        { SeCurve.Curve2, GetBrushFromWysywygConfiguration(SeCurve.Curve2) },
        { SeCurve.Curve3, GetBrushFromWysywygConfiguration(SeCurve.Curve3) },
        { SeCurve.Curve4, GetBrushFromWysywygConfiguration(SeCurve.Curve4) },
        { SeCurve.Curve5, GetBrushFromWysywygConfiguration(SeCurve.Curve5) },
        { SeCurve.Curve6, GetBrushFromWysywygConfiguration(SeCurve.Curve6) },
      };
      // Each ear has its own visibility map in the configuration.
      _curveVisibility = SeTableViewMode == OaeViewMode.Left
                           ? _configurationModel.SeConfiguration.CurveVisibilityLeft
                           : _configurationModel.SeConfiguration.CurveVisibilityRight;
      _seOaeCriteria = _configurationModel.SeConfiguration.SeOaeCriteria;
    }

    private void ConfigureStaticCurveColor() {
      StaticSettingCurveColorList = new Dictionary<SeCurve, SolidColorBrush>() {
        { SeCurve.Curve1, GetSolidColorBrush(_settings.GetColorSetting("SeOaeCurve1Color")) },
        { SeCurve.Curve2, GetSolidColorBrush(_settings.GetColorSetting("SeOaeCurve2Color")) },
        { SeCurve.Curve3, GetSolidColorBrush(_settings.GetColorSetting("SeOaeCurve3Color")) },
        { SeCurve.Curve4, GetSolidColorBrush(_settings.GetColorSetting("SeOaeCurve4Color")) },
        { SeCurve.Curve5, GetSolidColorBrush(_settings.GetColorSetting("SeOaeCurve5Color")) },
        { SeCurve.Curve6, GetSolidColorBrush(_settings.GetColorSetting("SeOaeCurve6Color")) }
      };
    }

    private void ConfigureStaticCurveVisibility() {
      StaticSettingCurveVisibilityList = new Dictionary<SeCurve, bool>() {
        { SeCurve.Curve1, Convert.ToBoolean(_settings.GetBooleanSetting("Curve1Visibility")) },
        { SeCurve.Curve2, Convert.ToBoolean(_settings.GetBooleanSetting("Curve2Visibility")) },
        { SeCurve.Curve3, Convert.ToBoolean(_settings.GetBooleanSetting("Curve3Visibility")) },
        { SeCurve.Curve4, Convert.ToBoolean(_settings.GetBooleanSetting("Curve4Visibility")) },
        { SeCurve.Curve5, Convert.ToBoolean(_settings.GetBooleanSetting("Curve5Visibility")) },
        { SeCurve.Curve6, Convert.ToBoolean(_settings.GetBooleanSetting("Curve6Visibility")) }
      };
    }
    /// <summary>
    /// An empty or null setting gives a transparent brush; otherwise BrushConverter parses the
    /// string, for example "#FF0000" or "Red".
    /// </summary>
    private SolidColorBrush GetSolidColorBrush(string colorValue) {
      if (string.IsNullOrEmpty(colorValue)) {
        return new SolidColorBrush(Colors.Transparent);
      }
      return (SolidColorBrush)new BrushConverter().ConvertFrom(colorValue);
    }

    /// <summary>
    /// A curve without a configured color, or no color configuration at all, gets a transparent
    /// brush.
    /// </summary>
    private SolidColorBrush GetBrushFromWysywygConfiguration(SeCurve curve) {
      var colorTransparent = Colors.Transparent;
      if (_colorConfiguration != null && _colorConfiguration.TryGetValue(curve, out colorTransparent)) {
        return new SolidColorBrush(colorTransparent);
      }
      return new SolidColorBrush(Colors.Transparent);
    }

    /// <summary>
    /// Any view mode other than Right uses the left header.
    /// </summary>
    private string GetTableHeader() {
      switch (SeTableViewMode) {
      case OaeViewMode.Left:
        return Lang.SeDataHeaderLeft();
      case OaeViewMode.Right:
        return Lang.SeDataHeaderRight();
      }
      return Lang.SeDataHeaderLeft();
    }

    public void SwitchToDesignMode() {
      IsPrintMode = false;
    }

    public void SwitchToPrintMode() {
      IsPrintMode = true;
    }

    /// <summary>
    /// A null condition changes nothing.
    /// </summary>
    public void PrintConditionChanged(IReportPrintCondition condition) {
      if (condition == null) {
        return;
      }
      // Template-defined settings off means WYSIWYG on, and the reverse.
      UseWyswygSetting = condition.UseTemplateDefinedSettings == false;
      ParseSettings();
      UpdateSettings();
      UpdateData();
    }
    /// <summary>
    /// The curve id must be one of the six curves filled into the brush dictionary of the active
    /// mode.
    /// </summary>
    private Brush GetCurveColorBrush(int curveId) {
      // With a complete configuration model but no colors stored yet, the row gets no brush.
      if (_colorConfiguration == null && IsConfigurationModelPropertiesNotNull()) {
        return null;
      }
      if (UseWyswygSetting && IsConfigurationModelPropertiesNotNull()) {
        return WysWygSettingCurveColorList[(SeCurve)curveId];
      }
      return StaticSettingCurveColorList[(SeCurve)curveId];
    }

    /// <summary>
    /// Template criteria are left as they are; only the WYSIWYG path takes the new value.
    /// </summary>
    private void HandleSeOaeCriteriaChangedEvent(SeOaeCriteriaUpdatedEvent ev) {
      if (UseWyswygSetting == false) { return; }
      _seOaeCriteria = ev.SeOaeCriteria;
      UpdateData();
      UpdateSettings();
    }

    #endregion

    #region IMultipageReportElement
    public double MinWidth => MIN_WIDTH;

    public double MinHeight => MIN_HEIGHT;
    public double OriginalWidth => ORIGINAL_WIDTH;
    /// <summary>
    /// NaN instead of a fixed height.
    /// </summary>
    public double OriginalHeight => double.NaN;

    public double ActualHeight {
      get {
        return GetValue<double>();
      }
      set {
        SetValue(value);
      }
    }

    public IMultipageReportElement Parent { get; private set; }

    /// <summary>
    /// Holds the cloned elements for rows after the first; null on the clones themselves.
    /// </summary>
    public ICollection<IMultipageReportElement> Children {
      get {
        return GetValue<ICollection<IMultipageReportElement>>();
      }
      private set {
        SetValue(value);
      }
    }

    public SolidColorBrush HeaderBackground {
      get {
        return GetValue<SolidColorBrush>();
      }
      private set {
        SetValue(value);
      }
    }

    /// <summary>
    /// Header of the Table.
    /// </summary>
    public string SeTableHeader {
      get {
        return GetValue<string>();
      }
      set {
        SetValue(value);
      }
    }

    /// <summary>
    /// View mode of the table. Left or Right.
    /// </summary>
    public OaeViewMode SeTableViewMode {
      get {
        return GetValue<OaeViewMode>();
      }
      private set {
        SetValue(value);
      }
    }

    /// <summary>
    /// In print mode
    /// </summary>
    public bool IsPrintMode {
      get {
        return GetValue<bool>();
      }
      private set {
        SetValue(value);
      }
    }

    /// <summary>
    /// Hide element on print view
    /// </summary>
    public bool HideElement {
      get {
        return GetValue<bool>();
      }
      set {
        SetValue(value);
      }
    }
    /// <summary>
    /// Switch between report and WYSIWYG settings
    /// </summary>
    public bool UseWyswygSetting {
      get { return GetValue<bool>(); }
      set { SetValue(value); }
    }

    /// <summary>
    /// Current displayed data item.
    /// </summary>
    public SeTableItem CurrentItem {
      get { return GetValue<SeTableItem>(); }
      private set { SetValue(value); }
    }

    /// <summary>
    /// Data item for designing template.
    /// </summary>
    public SeTableItem DesingDataItem {
      get { return GetValue<SeTableItem>(); }
      private set { SetValue(value); }
    }

    #endregion

    /// <summary>
    /// Resource lookups for the texts keyed in the class attributes.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private static class Lang {
      private static readonly ResourceManager _rm =
        new ResourceManager("IxbeVel.Oae.SePresentation.ViewModel.SeTable.SeTableViewModel", typeof(SeTableViewModel).Assembly);

      public static string Name() {
        return GetText("Name");
      }

      public static string SeDataHeaderLeft() {
        return GetText("SeDataHeaderLeft");
      }

      public static string SeDataHeaderRight() {
        return GetText("SeDataHeaderRight");
      }

      public static string NoPeaksInfo() {
        return GetText("NoPeaksInfo");
      }

      /// <summary>
      /// A missing key throws instead of returning null, so a missing resource is reported at the
      /// first lookup.
      /// </summary>
      private static string GetText(string key) {
        var text = _rm.GetString(key);
        if (text == null) {
          throw new InvalidOperationException("Could not find string resource with key: " + key);
        }
        return text;
      }
    }
  }
}
