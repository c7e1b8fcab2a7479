/*
 * Builds the speech audiogram graph for a report element from the element's settings, the speech
 * configuration and the current speech audiogram. UpdateData is the single rebuild path. Settings
 * parsing, print-condition changes, symbol events, audiogram changes and colour-mode switches all
 * end in it, as do normative-data events in WYSIWYG mode. Each rebuild refills three observable
 * layer collections: the main series for curves and normative lines, the out-of-bound layers for
 * the left ear, and the extended layers for right and bone. Axis ranges and default sizes are
 * reset on every rebuild, and OverrideGraphSize then fits the graph to the element's actual size
 * at a fixed aspect ratio. In print mode with ShowIfContent set, the element is hidden when the
 * selected view mode has no tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.GraphLibrary.WpfHelpers;
using NorsaVel.Utilities;
using IxbeVel.Audiometry.Calculations;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using IxbeVel.Audiometry.SpeechModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using NorsaVel.WpfMvvm;

// ReSharper disable ArrangeThisQualifier

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph {
  /// <summary>
  /// The keys declared here match the string lookups in the nested Lang class; a key missing from
  /// the resources at run time makes the matching Lang accessor throw.
  /// </summary>
  [GenerateLangText("Name", "Speech Graph")]
  [GenerateLangText("VerticalName", "Speech Graph (Vertical)")]
  [GenerateLangText("SpeechTestType_SDT", "SDT")]
  [GenerateLangText("SpeechTestType_SRT", "SRT")]
  [GenerateLangText("SpeechTestType_SRT_R", "SRT-R")]
  [GenerateLangText("SpeechTestType_SRT_L", "SRT-L")]
  [GenerateLangText("SpeechTestType_SRT_Q", "SRT(Q)")]
  [GenerateLangText("SpeechTestType_SRT_N", "SRT(N)")]
  [GenerateLangText("SpeechTestType_SRT_Q_R", "SRT(Q)-R")]
  [GenerateLangText("SpeechTestType_SRT_Q_L", "SRT(Q)-L")]
  [GenerateLangText("SpeechTestType_SRT_N_R", "SRT(N)-R")]
  [GenerateLangText("SpeechTestType_SRT_N_L", "SRT(N)-L")]
  [GenerateLangText("SpeechTestType_MCL", "MCL")]
  [GenerateLangText("SpeechTestType_UCL", "UCL")]
  [GenerateLangText("BW_LEFT", "-L")]
  [GenerateLangText("BW_Right", "-R")]
  [GenerateLangText("SpeechTestSRT_UNIT_DB", "dB")]
  [GenerateLangText("Vertical", "Vertical")]
  [GenerateLangText("Horizontal", "Horizontal")]

  [RegisterResource("ViewModel\\SpeechAudiogramGraph\\Resources.xaml")]
  [RegisterType(typeof(ISpeechAudiogramGraphViewModel))]
  public class SpeechAudiogramGraphViewModel : ViewModelBase, ISpeechAudiogramGraphViewModel {

    /// <summary>
    /// Keys into ReportElementSettingsVO read by Initialize, ParseSettings and ParseNormSettings;
    /// they must match the keys the element settings were stored under.
    /// </summary>
    public const string SPEECH_GRAPH_VIEW_MODE_SETTING_KEY = "SpeechGraphViewMode";
    public const string SPEECH_GRAPH_ORIENTATION_KEY = "SpeechGraphOrientation";
    public const string SPEECH_GRAPH_XAXIS_CAPTION_SETTING_KEY = "SpeechGraphXAxisCaption";
    public const string SPEECH_GRAPH_YAXIS_CAPTION_SETTING_KEY = "SpeechGraphYAxisCaption";
    public const string SPEECH_GRAPH_SYMBOL_SIZE_SETTING_KEY = "SpeechGraphSymbolsSize";
    public const string SPEECH_GRAPH_TESTNAME_SIZE_SETTING_KEY = "SpeechGraphTestNameSize";
    public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

    /// <summary>
    /// A selected norm curve name equal to this value never matches a provider option in
    /// ParseNormSettings, so the XML-stored points for that slot are kept.
    /// </summary>
    private const string DefaultEntry = "None";
    public const string SPEECHGRAPH_SHOWNORMAXISKEY = "ShowNormGraphAxis";
    public const string SPEECHGRAPH_NORM_DATA1 = "SpeechGraphNormData1";
    public const string SPEECHGRAPH_NORM_DATA2 = "SpeechGraphNormData2";

    /// <summary>
    /// Minimum and original graph dimensions, set by UpdateGraphAxes according to IsVertical and
    /// exposed through MinHeight, MinWidth, OriginalHeight and OriginalWidth; GRAPH_HEIGHT and
    /// GRAPH_WIDTH are also the fallback size in OverrideGraphSize.
    /// </summary>
    private double MIN_HEIGHT;

    private double MIN_WIDTH;

    private double GRAPH_HEIGHT;

    private double GRAPH_WIDTH;

    /// <summary>
    /// Graph size captured by SwitchToPrintMode and restored by SwitchToDesignMode; both stay 0
    /// until the first switch to print mode.
    /// </summary>
    private double _graphHeight;

    private double _graphWidth;

    /// <summary>
    /// Symbol size and test-name font size; the constructor sets 16 and 10, and ParseSettings
    /// replaces each only when its setting is present.
    /// </summary>
    private double _symbolSize;
    private double _testNameFontSize;

    /// <summary>
    /// Margin reserved for the axes (20 on the left, 20 at the bottom) that
    /// GetSizeForFixedAspectRatio removes before applying the aspect ratio and adds back
    /// afterwards.
    /// </summary>
    private System.Windows.Thickness _axisThickness = new System.Windows.Thickness( 20, 0, 0, 20);
    private ReportElementSettingsVO _settings;
    private readonly ICurrentSpeechController _currentSpeechController;
    private readonly ILogger _loggger;
    private readonly ISpeechAudiogramSymbolProvider _symbolProvider;
    private readonly ISpeechNormativeDataProvider _normativeDataProvider;
    private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
    /// <summary>
    /// Normative curves and the normalized-axis flag consumed by UpdateData; ParseNormSettings
    /// fills them from settings and configuration, and SpeechNormativeDataUpdated overwrites them
    /// in WYSIWYG mode.
    /// </summary>
    private SpeechNormativeData _speechNormDataCurve1;
    private SpeechNormativeData _speechNormDataCurve2;
    private bool? _showNormalizedGraphAxis;
    /// <summary>
    /// Which ears are drawn and checked; ShowEar and CheckIfDataExists both switch on it.
    /// </summary>
    private SpeechGraphViewMode _selectedEar;
    private ISpeechConfiguration _speechConfiguration;
    private IGUIMessenger _messenger;
    /// <summary>
    /// Calls CurrentAudiogramChanged whenever the messenger reports a change of the selected speech
    /// audiogram.
    /// </summary>
    private readonly ViewModelUpdater _viewModelUpdater;

    public Guid InstanceId { get; private set; }

    /// <summary>
    /// Changing the mode re-evaluates HideElement at once, because hiding only applies in print
    /// mode.
    /// </summary>
    public bool IsPrintMode {
      get { return GetValue<bool>(); }
      private set {
        SetValue(value);
        VerifyConditionalDisplay();
      }
    }

    public bool ShowIfContent {
      get { return GetValue<bool>(); }
      set { SetValue(value); }
    }

    public bool HideElement {
      get { return GetValue<bool>(); }
      set { SetValue(value); }
    }

    public bool IsVertical {
      get { return GetValue<bool>(); }
      set { SetValue(value); }
    }

    /// <summary>
    /// Option names read from the norm keys in ParseNormSettings and compared with the names of the
    /// provider's normative-data options.
    /// </summary>
    public string SelectedNormCurve1 { get; set; }

    public string SelectedNormCurve2 { get; set; }

    public bool IsMonochrome {
      get { return GetValue<bool>(); }
      private set { SetValue(value); }
    }

    public bool UseWyswygSetting {
      get { return GetValue<bool>(); }
      set { SetValue(value); }
    }

    public bool IsYAxisInversed {
      get { return GetValue<bool>(); }
      set { SetValue(value); }
    }

    /// <summary>
    /// Both colour-mode switches rebuild the layers, because SRT headlines and test-name labels
    /// carry ear suffixes only in monochrome mode.
    /// </summary>
    public void SwitchToMonochromeMode() {
      IsMonochrome = true;
      UpdateData();
    }

    public void SwitchToColorMode() {
      IsMonochrome = false;
      UpdateData();
    }

    /// <summary>
    /// The name follows IsVertical, which Initialize sets from the orientation setting.
    /// </summary>
    public string DisplayName {
      get {
        if (!IsVertical) {
          return Lang.Name();
        }
        return Lang.VerticalName();
      }
    }

    public double MinHeight { get { return MIN_HEIGHT; } }

    public double MinWidth { get { return MIN_WIDTH; } }

    public double OriginalHeight { get { return GRAPH_HEIGHT; } }

    public double OriginalWidth { get { return GRAPH_WIDTH; } }

    public double GraphHeight { get { return GetValue<double>(); } private set { SetValue(value); } }

    public double GraphWidth { get { return GetValue<double>(); } private set { SetValue(value); } }

    /// <summary>
    /// Setting either actual dimension refits the graph immediately through OverrideGraphSize.
    /// </summary>
    public double ElementActualHeight { get { return GetValue<double>(); } set { SetValue(value); OverrideGraphSize(); } }

    public double ElementActualWidth { get { return GetValue<double>(); } set { SetValue(value); OverrideGraphSize(); } }

    public double XAxisMin { get { return GetValue<double>(); } private set { SetValue(value); } }

    public double XAxisMax { get { return GetValue<double>(); } set { SetValue(value); } }

    public double YAxisMin { get { return GetValue<double>(); } private set { SetValue(value); } }

    public double YAxisMax { get { return GetValue<double>(); } private set { SetValue(value); } }

    public DoubleCollection XAxisMinorTicks { get { return GetValue<DoubleCollection>(); } private set { SetValue(value); } }

    public DoubleCollection XAxisMajorTicks { get { return GetValue<DoubleCollection>(); } private set { SetValue(value); } }

    public DoubleCollection YAxisMajorTicks {
     get { return GetValue<DoubleCollection>(); }
     private set { SetValue(value); }
    }

    public String XAxisUnits {
      get { return GetValue<string>(); }
      private set { SetValue(value); }
    }

    public String YAxisUnits {
      get { return GetValue<string>(); }
      private set { SetValue(value); }
    }

    public string YAxisCaption {
      get { return GetValue<string>(); }
      private set { SetValue(value); }
    }

    public string XAxisCaption {
      get { return GetValue<string>(); }
      private set { SetValue(value); }
    }

    /// <summary>
    /// Series holds curves, normative lines and the normalized axis; OutBoundSeries receives
    /// left-ear line and label layers; OutBoundExtendedSeries receives those for right and bone.
    /// </summary>
    public ObservableCollection<IGraphLayer> Series { get; private set; }

    public ObservableCollection<IGraphLayer> OutBoundSeries { get;  private set; }

    public ObservableCollection<IGraphLayer> OutBoundExtendedSeries { get; private set; }

    /// <summary>
    /// The configuration must be loaded before any settings are parsed, because ParseNormSettings
    /// reads _speechConfiguration, and the collections must exist before UpdateData clears them.
    /// Only the axes are set up here; no layer is built until settings or an event trigger
    /// UpdateData.
    /// </summary>
    public SpeechAudiogramGraphViewModel(ICurrentSpeechController audiogramController, IGUIMessenger messenger, ILogger loggger, ISpeechAudiogramSymbolProvider symbolProvider, ISpeechNormativeDataProvider normativeDataProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository) {
      InstanceId = Guid.NewGuid();
      _currentSpeechController = audiogramController;
      _loggger = loggger;
      _symbolProvider = symbolProvider;
      _normativeDataProvider = normativeDataProvider;
      _configurationRepository = configurationRepository;
      _messenger = messenger;
      // Normative-data events are acted on only in WYSIWYG mode; see SpeechNormativeDataUpdated.
      _messenger.Register<SpeechGraphNormativeDataUpdatedEvent>(this, SpeechNormativeDataUpdated);

      _viewModelUpdater = new ViewModelUpdater(messenger);
      _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel(CurrentAudiogramChanged, _currentSpeechController);

      GetConfiguration();
      Series = new ObservableCollection<IGraphLayer>();
      OutBoundSeries = new ObservableCollection<IGraphLayer>();
      OutBoundExtendedSeries = new ObservableCollection<IGraphLayer>();
      _symbolSize = 16;
      _testNameFontSize = 10;
      UpdateGraphAxes();

      _messenger.Register<SpeechSymbolsUpdatedEvent>(this, SymbolsUpdated);
    }

    private void SymbolsUpdated(SpeechSymbolsUpdatedEvent e) {
      UpdateData();
    }

    /// <summary>
    /// When the model is missing or of another type, _speechConfiguration stays null, and the
    /// predefined norm values read in ParseNormSettings become null.
    /// </summary>
    private void GetConfiguration() {
      var configurationModel =_configurationRepository.GetConfigurationModel(SpeechConfigurationId.UniqueId) as ISpeechConfigurationModel;
      if (configurationModel != null) {
        _speechConfiguration = configurationModel.SpeechConfiguration;
      } else {
        _loggger.WriteWarning("No Configuration Found with this id");
      }
    }

    /// <summary>
    /// Outside WYSIWYG mode the event is ignored and the template settings stay in force. Inside
    /// it, the event's values replace whatever ParseNormSettings chose until settings are parsed
    /// again.
    /// </summary>
    private void SpeechNormativeDataUpdated(SpeechGraphNormativeDataUpdatedEvent ev) {
      if (!UseWyswygSetting) {
        return;
      }

      _showNormalizedGraphAxis = ev.ShowNormalizedGraphAxis;
      _speechNormDataCurve1 = ev.NormDataCurve1;
      _speechNormDataCurve2 = ev.NormDataCurve2;
      UpdateData();
    }

    /// <summary>
    /// Orientation is read only here, not in SettingsUpdated, so later settings updates keep the
    /// current orientation; a missing key leaves IsVertical unchanged.
    /// </summary>
    public void Initialize(ReportElementSettingsVO settings) {
      //Get Orientation
      var verticalOrientation = settings.GetBooleanSetting(SPEECH_GRAPH_ORIENTATION_KEY);
      if (verticalOrientation != null) {
        IsVertical = verticalOrientation.Value;
      }
      SettingsUpdated(settings);

    }

    public void SettingsUpdated(ReportElementSettingsVO settings) {
      _settings = settings;
      ParseSettings();
    }

    /// <summary>
    /// Any change of the selected speech audiogram rebuilds every layer.
    /// </summary>
    public void CurrentAudiogramChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<SpeechId> ev) {
      UpdateData();
    }

    /// <summary>
    /// Captions are read before UpdateData so that OverrideGraphSize knows whether to reserve
    /// caption space. The view mode changes only when its key is present; text that does not parse
    /// as a SpeechGraphViewMode falls back to Both.
    /// </summary>
    private void ParseSettings() {
      ParseShowIFContentSettings(_settings);
      XAxisCaption = _settings.GetTranslatableSetting(SPEECH_GRAPH_XAXIS_CAPTION_SETTING_KEY);
      YAxisCaption = _settings.GetTranslatableSetting(SPEECH_GRAPH_YAXIS_CAPTION_SETTING_KEY);

      var symbolSize = _settings.GetDoubleSetting(SPEECH_GRAPH_SYMBOL_SIZE_SETTING_KEY);
      if (symbolSize != null) {
        _symbolSize = symbolSize.Value;
      }

      var testNameFontSize = _settings.GetDoubleSetting(SPEECH_GRAPH_TESTNAME_SIZE_SETTING_KEY);
      if (testNameFontSize != null) {
        _testNameFontSize = testNameFontSize.Value;
      }

      var selectedEartext = _settings.GetStringSetting(SPEECH_GRAPH_VIEW_MODE_SETTING_KEY);
      if (selectedEartext != null) {
        _selectedEar = Enum.TryParse(selectedEartext, out SpeechGraphViewMode temp) ? temp : SpeechGraphViewMode.Both;
      }

      ParseNormSettings();
      UpdateData();
    }

    /// <summary>
    /// Each curve has two template sources: a point list stored as XML under the norm key, and a
    /// named provider option, which replaces the XML points when its name matches the stored
    /// selection. The flag and both curves are then resolved against the speech configuration's
    /// predefined values.
    /// </summary>
    private void ParseNormSettings() {
      ResetNormData();
      bool? showNormGraphAxis = null;
      SpeechNormativeData normData1 = null;
      SpeechNormativeData normData2 = null;
      var preDefinedShowNormAxis = _speechConfiguration?.ShowNormalizedGraphAxis;
      var preDefinedNormData1 = _speechConfiguration?.NormDataCurve1;
      var preDefinedNormData2 = _speechConfiguration?.NormDataCurve2;

      var normAxis = _settings.GetBooleanSetting(SPEECHGRAPH_SHOWNORMAXISKEY);
      if (normAxis != null) {
        showNormGraphAxis = normAxis.Value;
      }
      // The same keys hold both the selected option name, read as a string, and the point list,
      // read as XML.
      SelectedNormCurve1 = _settings.GetStringSetting(SPEECHGRAPH_NORM_DATA1);
      SelectedNormCurve2 = _settings.GetStringSetting(SPEECHGRAPH_NORM_DATA2);

      var data1 = _settings.GetComplexXmlSetting<List<SpeechNormPoint>>(SPEECHGRAPH_NORM_DATA1);

      var data2 = _settings.GetComplexXmlSetting<List<SpeechNormPoint>>(SPEECHGRAPH_NORM_DATA2);

      normData1 = ConvertToINormData(data1);
      normData2 = ConvertToINormData(data2);

      // A null option list leaves the XML-derived curves in place.
      var normativeData = _normativeDataProvider.GetNormDataOptions();

      if (normativeData != null) {
        //Find Data for selected options.
        var graphNormData1 = normativeData.FirstOrDefault(f => f.Name == SelectedNormCurve1 && SelectedNormCurve1 != DefaultEntry);
        if (graphNormData1 != null) {
          normData1 = ConvertToINormData(graphNormData1.SpeechNormPoints);
        }

        var graphNormData2 = normativeData.FirstOrDefault(f => f.Name == SelectedNormCurve2 && SelectedNormCurve2 != DefaultEntry);
        if (graphNormData2 != null) {
          normData2 = ConvertToINormData(graphNormData2.SpeechNormPoints);
        }
      }

      // Each final value comes from GetPreferredValue, given the configuration value, the template
      // value and UseWyswygSetting.
      _showNormalizedGraphAxis = AudConfiguration.GetPreferredValue(preDefinedShowNormAxis, showNormGraphAxis, UseWyswygSetting);
      _speechNormDataCurve1 = AudConfiguration.GetPreferredValue(preDefinedNormData1, normData1, UseWyswygSetting);
      _speechNormDataCurve2 = AudConfiguration.GetPreferredValue(preDefinedNormData2, normData2, UseWyswygSetting);
    }

    private SpeechNormativeData ConvertToINormData(IEnumerable<SpeechNormPoint> norm1) {
      // Each point is rescaled, with intensity divided by 10 and score divided by 100; a null
      // input passes null on as the point list, which GetAndAddNormativeDataLayer then skips.
      return new SpeechNormativeData(string.Empty, norm1?.Select(x => { return new SpeechNormPoint(x.Intensity / 10, x.Score / 100); }).ToList());
    }

    private void ResetNormData() {
      _showNormalizedGraphAxis = null;
      _speechNormDataCurve1 = null;
      _speechNormDataCurve2 = null;
    }

    private void ParseShowIFContentSettings(ReportElementSettingsVO settings) {
      // A missing setting boxes to null, which Convert.ToBoolean turns into false.
      ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
    }

    /// <summary>
    /// Resets fixed axis ranges, ticks and the default size for the current orientation; vertical
    /// swaps the horizontal dimensions. Within UpdateData, GraphHeight and GraphWidth set here are
    /// provisional, since OverrideGraphSize recomputes them at the end.
    /// </summary>
    private void UpdateGraphAxes() {
      IsYAxisInversed = false;
      YAxisUnits = "%";
      XAxisUnits = "dB";
      // The x range of -12 to 122 dB and the y range of -2 to 102 % extend slightly past the outer
      // ticks; XAxisMax also bounds the normalized-axis loop in GetNormGraphAxis.
      XAxisMin = -12.0;
      XAxisMax = 122;
      YAxisMajorTicks = new DoubleCollection { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 };
      XAxisMinorTicks = new DoubleCollection { -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 };
      XAxisMajorTicks = new DoubleCollection { -5, 5, 15, 25, 35, 45, 55, 65, 75, 85, 95, 105, 115 };
      YAxisMin = -2;
      YAxisMax = 102;
      if (IsVertical) {
        MIN_HEIGHT = 455;
        MIN_WIDTH = 200;
        GRAPH_HEIGHT = 636;
        GRAPH_WIDTH = 300;
        GraphHeight = 636;
        GraphWidth = 300;
      } else {
        MIN_HEIGHT = 200;
        MIN_WIDTH = 455;
        GRAPH_HEIGHT = 300;
        GRAPH_WIDTH = 636;
        GraphHeight = 300;
        GraphWidth = 636;
      }
    }

    /// <summary>
    /// Full rebuild of every layer. The normative layer must come before the SRT labels because it
    /// supplies the 50 % intensity used to express SRT values relative to the normalized axis. That
    /// offset applies only when the normalized axis is on; otherwise NaN keeps absolute levels.
    /// </summary>
    private void UpdateData() {
      UpdateGraphAxes();

      Series.Clear();
      OutBoundSeries.Clear();
      OutBoundExtendedSeries.Clear();

      if (_currentSpeechController.CurrentAudiogram != null) {
        GetAndAddCurvesToSeries();
        GetAndAddLinesIntoOutBoundSeries();
      }

      // NaN means no reference point; it stays NaN when neither curve object is set.
      double scaleStartPoint = double.NaN;
      if (_speechNormDataCurve1 != null || _speechNormDataCurve2 != null) {
        // Runs when at least one curve object exists, though its point list may still be null.
        scaleStartPoint = GetAndAddNormativeDataLayer();
        GetNormGraphAxis(scaleStartPoint);
      }

      if (_currentSpeechController.CurrentAudiogram != null) {
        GetAndAddSrtLevelIntoOutBoundSeries(_showNormalizedGraphAxis.HasValue && _showNormalizedGraphAxis.Value ? scaleStartPoint : double.NaN);
      }

      OverrideGraphSize();
      VerifyConditionalDisplay();
    }

    /// <summary>
    /// Draws each normative curve as a line and returns the intensity at 50 % score. Curve 1 takes
    /// precedence, and curve 2 supplies the value only when curve 1 yields none. Within a curve, a
    /// point scoring exactly 50 is used (the last one if several). Otherwise GetScaleStartPoint
    /// interpolates the value, which may still be NaN.
    /// </summary>
    private double GetAndAddNormativeDataLayer() {
      double scaleStartPoint = double.NaN;
      var curve = _speechNormDataCurve1;

      if (curve?.SpeechNormPoints != null) {
        var symbols = new List<NormativeSymbol>();
        foreach (var normPoint in curve.SpeechNormPoints) {
          double intensity = normPoint.Intensity;
          double score = normPoint.Score;

          if (score == 50) {
            scaleStartPoint = intensity;
          }

          symbols.Add(TransformWithNormativeSymbol(intensity, score));
        }

        if (double.IsNaN(scaleStartPoint)) {
          scaleStartPoint = GetScaleStartPoint(curve.SpeechNormPoints);
        }

        var shape = new LineShape();
        shape.SetLine(symbols);
        Series.Add(shape);
      }

      curve = _speechNormDataCurve2;

      if (curve?.SpeechNormPoints != null) {
        double scaleStartPoint2 = double.NaN;
        var symbols = new List<NormativeSymbol>();
        foreach (var normPoint in curve.SpeechNormPoints) {
          double intensity = normPoint.Intensity;
          double score = normPoint.Score;

          if (score == 50) {
            scaleStartPoint2 = intensity;
          }

          symbols.Add(TransformWithNormativeSymbol(intensity, score));
        }

        if (double.IsNaN(scaleStartPoint)) {
          if (double.IsNaN(scaleStartPoint2)) {
            scaleStartPoint2 = GetScaleStartPoint(curve.SpeechNormPoints);
          }
          scaleStartPoint = scaleStartPoint2;
        }

        {
          var shape = new LineShape();
          shape.SetLine(symbols);
          Series.Add(shape);
        }
      }
      return scaleStartPoint;
    }

    /// <summary>
    /// Adds labelled ticks along y = 50.1, with "0" at the reference intensity and one label every
    /// 10 dB; without a reference point, 18 is used. Example: start 18 with XAxisMax 122 gives 0 at
    /// 18, 10 at 28, up to 110 at 128, because the bound is checked before each increment.
    /// </summary>
    private void GetNormGraphAxis(double scaleStartPoint) {

      if (_showNormalizedGraphAxis.HasValue && _showNormalizedGraphAxis.Value) {
        //No max min point existing.
        if (double.IsNaN(scaleStartPoint)) {
          scaleStartPoint = 18;
        }

        var normalizedSerie = new NormalizedGraphAxisSerieLayer();
        if (IsVertical) {
          normalizedSerie.VerticalOrientation = true;
        }

        var symbols = new List<ISymbol> {TransformWithNormativeSymbol(scaleStartPoint, 50.1, "0")};

        int score = 0;
        // The cast truncates, so a start of 23.7 puts "0" at 23.7 but the following labels at 33,
        // 43 and so on.
        int i = (int)scaleStartPoint;
        while (i <= XAxisMax) {
          i += 10;
          score += 10;
          symbols.Add(TransformWithNormativeSymbol(i, 50.1, score.ToString(CultureInfo.InvariantCulture)));
        }
        normalizedSerie.SetLine(symbols);
        Series.Add(normalizedSerie);
      }

    }

    /// <summary>
    /// Linear interpolation between the highest-scoring point below 50 % and the lowest-scoring
    /// point above it. Example: (30 dB, 40) and (40 dB, 60) give a slope of 20 / 10 = 2 and 30 +
    /// (50 - 40) / 2 = 35 dB. If no point lies on one side, NaN is returned.
    /// </summary>
    private double GetScaleStartPoint(IEnumerable<SpeechNormPoint> points) {
      var point = points.OrderBy(p => p.Score);
      var p1 = point.LastOrDefault(x => x.Score < 50);
      var p2 = point.FirstOrDefault(x => x.Score > 50);

      if (p1 == null || p2 == null) {
        return double.NaN;
      }
      var scope = CalculateScope(p1, p2);
      return (50 - p1.Score) / scope + p1.Intensity;
    }

    /// <summary>
    /// Slope in score per unit of intensity from p1 to p2.
    /// </summary>
    private double CalculateScope(SpeechNormPoint p1, SpeechNormPoint p2) {
      return (p2.Score - p1.Score) / (p2.Intensity - p1.Intensity);
    }

    /// <summary>
    /// Hides the element only in print mode with ShowIfContent set, and then only when there is no
    /// audiogram, it has no tests, or none match the selected view mode; in every other case the
    /// element is shown.
    /// </summary>
    private void VerifyConditionalDisplay() {
      if (ShowIfContent && IsPrintMode) {
        if ((_currentSpeechController.CurrentAudiogram != null && _currentSpeechController.CurrentAudiogram.Tests.Count > 0) && CheckIfDataExists()) {
          HideElement = false;
        } else {
          HideElement = true;
        }
      } else {
        HideElement = false;
      }
    }

    /// <summary>
    /// Called only with a non-null audiogram. Both accepts any test; an unknown view mode counts as
    /// no data instead of throwing as ShowEar does.
    /// </summary>
    private bool CheckIfDataExists() {
      switch (_selectedEar) {
        case SpeechGraphViewMode.Left:
          return _currentSpeechController.CurrentAudiogram.Tests.Any(f => f.Conditions.TargetEar == Ears.Left);
        case SpeechGraphViewMode.Right:
          return _currentSpeechController.CurrentAudiogram.Tests.Any(f => f.Conditions.TargetEar == Ears.Right);
        case SpeechGraphViewMode.Bone:
          return _currentSpeechController.CurrentAudiogram.Tests.Any(f => f.Conditions.TargetEar == Ears.Bone);
        case SpeechGraphViewMode.Both:
          return _currentSpeechController.CurrentAudiogram.Tests.Any();
        default:
          return false;
      }
    }

    private void GetAndAddCurvesToSeries() {
      AddCurvesToSeries(Ears.Left);
      AddCurvesToSeries(Ears.Right);
      AddCurvesToSeries(Ears.Bone);
    }

    private void GetAndAddLinesIntoOutBoundSeries() {
      AddLineToOutBoundSeries(Ears.Left);
      AddLineToOutBoundSeries(Ears.Right);
      AddLineToOutBoundSeries(Ears.Bone);
    }


    /// <summary>
    /// SRT labels are collected per ear for each of the three listed transducer types; ears outside
    /// the view mode are skipped inside AddSrtLevelToOutBoundSeries.
    /// </summary>
    private void GetAndAddSrtLevelIntoOutBoundSeries(double scaleStartPoint) {
      AddSrtLevelToOutBoundSeries(Ears.Left, TransducerType.Headphone, scaleStartPoint);
      AddSrtLevelToOutBoundSeries(Ears.Right, TransducerType.Headphone, scaleStartPoint);
      AddSrtLevelToOutBoundSeries(Ears.Bone, TransducerType.Headphone, scaleStartPoint);

      // Free Filed
      AddSrtLevelToOutBoundSeries(Ears.Left, TransducerType.FreeField, scaleStartPoint);
      AddSrtLevelToOutBoundSeries(Ears.Right, TransducerType.FreeField, scaleStartPoint);
      AddSrtLevelToOutBoundSeries(Ears.Bone, TransducerType.FreeField, scaleStartPoint);

      // Insert Phone
      AddSrtLevelToOutBoundSeries(Ears.Left, TransducerType.InsertPhone, scaleStartPoint);
      AddSrtLevelToOutBoundSeries(Ears.Right, TransducerType.InsertPhone, scaleStartPoint);
      AddSrtLevelToOutBoundSeries(Ears.Bone, TransducerType.InsertPhone, scaleStartPoint);
    }

    /// <summary>
    /// For each SRT test with a matching ear and transducer, SrtCalculation supplies the threshold
    /// point, and tests where it or its intensity is null draw nothing. Each drawn test adds a
    /// vertical line and a label at the top. With a reference point the label shows level minus
    /// reference: 45 dB against 18 gives "SRT: 27dB" with the colour-mode headline.
    /// </summary>
    private void AddSrtLevelToOutBoundSeries(Ears ear, TransducerType transducer, double scaleStartPoint) {
      if (!ShowEar(ear)) {
        return;
      }
      var speechTests = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.TargetEar == ear && x.Conditions.Transducer.Type == transducer && x.Conditions.SpeechTestType == SpeechTestType.SpeechReceptionThreshold);
      foreach (var speechTest in speechTests) {
        var calcPoint = SrtCalculation.Calculate(speechTest,false);
        if (calcPoint != null && calcPoint.Intensity != null) {
          var curveColor = GetCurveColor(calcPoint, speechTest.Conditions);
          var lineShapeSrt = GetLineSerieLayer(calcPoint, curveColor);
          var srtValue = double.IsNaN(scaleStartPoint) ? calcPoint.Intensity.Level : calcPoint.Intensity.Level - scaleStartPoint;
          var charString = $"{GetSRTHeadline(ear, calcPoint.Method)}: {srtValue}{Lang.SpeechTestSRT_UNIT_DB()}";
          var textShape = GetTextSerieLayer(ear, calcPoint, charString, curveColor);

          // Left-ear layers go to OutBoundSeries, right and bone to OutBoundExtendedSeries, the
          // same split used by AddLineToOutBoundSeries.
          if (ear== Ears.Left) {
            OutBoundSeries.Add(lineShapeSrt);
            OutBoundSeries.Add(textShape);
          }
          else {
            OutBoundExtendedSeries.Add(lineShapeSrt);
            OutBoundExtendedSeries.Add(textShape);
          }
        }                
      }
    }

    /// <summary>
    /// Falls back to the ear's default colour when the symbol provider has no appearance for this
    /// point.
    /// </summary>
    private Brush GetCurveColor(SpeechPoint point, MeasurementConditions conditions) {
      var appearance = _symbolProvider.GetSymbolAppearance(point, conditions, UseWyswygSetting );
      if (appearance == null) {
        return conditions.TargetEar.ToEarDefaultColor();
      }

      return new SolidColorBrush(appearance.SymbolColor);
    }

    /// <summary>
    /// Left and right headlines carry an ear suffix only in monochrome mode, and bone never does.
    /// An ear or method not listed returns the empty string.
    /// </summary>
    private string GetSRTHeadline(Ears ear, SpeechPointMethod method) {
      string headlineString = "";
      switch (ear) {
        case Ears.Right:
          switch (method) {
            case SpeechPointMethod.Normal:
              if (IsMonochrome) {
                headlineString = Lang.SpeechTestType_SRT_R();
              } else {
                headlineString = Lang.SpeechTestType_SRT();
              }
              break;
            case SpeechPointMethod.Quiet:
              if (IsMonochrome) {
                headlineString = Lang.SpeechTestType_SRT_Q_R();
              } else {
                headlineString = Lang.SpeechTestType_SRT_Q();
              }
              break;
            case SpeechPointMethod.Noise:
              if (IsMonochrome) {
                headlineString = Lang.SpeechTestType_SRT_N_R();
              } else {
                headlineString = Lang.SpeechTestType_SRT_N();
              }
              break;
          }

          break;
        case Ears.Left:
          switch (method) {
            case SpeechPointMethod.Normal:
              if (IsMonochrome) {
                headlineString = Lang.SpeechTestType_SRT_L();
              } else {
                headlineString = Lang.SpeechTestType_SRT();
              }
              break;
            case SpeechPointMethod.Quiet:
              if (IsMonochrome) {
                headlineString = Lang.SpeechTestType_SRT_Q_L();
              } else {
                 headlineString = Lang.SpeechTestType_SRT_Q();
              }
              break;
            case SpeechPointMethod.Noise:
              if (IsMonochrome) {
                headlineString = Lang.SpeechTestType_SRT_N_L();
              } else {
                headlineString = Lang.SpeechTestType_SRT_N();
              }
              break;
          }
          break;
        case Ears.Bone:
          switch (method) {
            case SpeechPointMethod.Normal:
              headlineString = Lang.SpeechTestType_SRT();
              break;
            case SpeechPointMethod.Quiet:
              headlineString = Lang.SpeechTestType_SRT_Q();
              break;
            case SpeechPointMethod.Noise:
              headlineString = Lang.SpeechTestType_SRT_N();
              break;
          }

          break;
      }
      return headlineString;
    }

    /// <summary>
    /// The line runs from y 0 to y 100 at the point's intensity, as built by GetTestLineSymbol.
    /// </summary>
    private LineShape GetLineSerieLayer(SpeechPoint speechPoint, Brush color) {
      var lineShape = new LineShape();
      lineShape.YAxisUsePercentageConverter = true;

      lineShape.SetFormatting(color, 1, 0);
      lineShape.SetLine(GetTestLineSymbol(speechPoint));

      return lineShape;
    }

    /// <summary>
    /// The label sits at y 100, one unit beside the line. Left-ear text is placed 1 dB lower and
    /// runs right to left; other ears are placed 1 dB higher and run left to right.
    /// </summary>
    private TextShape GetTextSerieLayer(Ears ears, SpeechPoint speechPoint, string text, Brush color) {
      var textShape = new TextShape();
      textShape.YAxisUsePercentageConverter = true;

      var textDirection = ears == Ears.Left ? TextDirections.RightToLeft : TextDirections.LeftToRight;
      textShape.SetFormatting(color, _testNameFontSize, textDirection, false);
      double x = speechPoint.Intensity.Level + (ears == Ears.Left ? -1 : 1);
      double y = 100;
      var symbols = new List<ISymbol> { TransformWithSpeechAudiogramSymbol(x, y, text) };
      textShape.SetSymbols(symbols);

      return textShape;
    }

    /// <summary>
    /// Tests not drawn as curves, such as SDT, MCL and UCL, become one vertical line plus a
    /// test-name label for each point.
    /// </summary>
    private void AddLineToOutBoundSeries(Ears ear) {
      if (!ShowEar(ear)) {
        return;
      }
      var speechTest = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.TargetEar == ear && !IsCurvedRepresentation(x.Conditions.SpeechTestType));
      foreach (var test in speechTest) {
        foreach (var point in test.Points) {
          foreach (var graphLayer in GetLineAndTextLayer(point, test.Conditions.SpeechTestType, test.Conditions.TargetEar)) {
            if (ear == Ears.Left) {
              OutBoundSeries.Add(graphLayer);
            }
            else {
              OutBoundExtendedSeries.Add(graphLayer);
            }
          }
        }
      }
    }

    /// <summary>
    /// Both layers use the ear's default colour, not the symbol provider's appearance.
    /// </summary>
    private IEnumerable<IGraphLayer> GetLineAndTextLayer(SpeechPoint speechPoint, SpeechTestType testType, Ears ears) {
      var serieLayers =  new List<IGraphLayer>();
      var lineSerie = GetLineSerieLayer(speechPoint, ears.ToEarDefaultColor());
      serieLayers.Add(lineSerie);

      var textSerie = GetTextSerieLayer(ears, speechPoint, GetTestNameSymbol(testType, ears), ears.ToEarDefaultColor());
      serieLayers.Add(textSerie);

      return serieLayers;
    }

    /// <summary>
    /// Test types other than SDT, MCL and UCL yield an empty label.
    /// </summary>
    private string GetTestNameSymbol(SpeechTestType testType, Ears ears) {
      string txt = string.Empty;
      switch (testType) {
        case SpeechTestType.SpeechDiscrimination:
          if (IsMonochrome && ears == Ears.Left) {
            txt = Lang.SpeechTestType_SDT() + Lang.BW_LEFT();
          } else if (IsMonochrome && ears == Ears.Right) {
            txt = Lang.SpeechTestType_SDT() + Lang.BW_Right();
          } else {
            txt = Lang.SpeechTestType_SDT();
          }
          break;
        case SpeechTestType.MostComfortableLevel:
          if (IsMonochrome && ears == Ears.Left) {
            txt = Lang.SpeechTestType_MCL() + Lang.BW_LEFT();
          } else if (IsMonochrome && ears == Ears.Right) {
            txt = Lang.SpeechTestType_MCL() + Lang.BW_Right();
          } else {
            txt = Lang.SpeechTestType_MCL();
          }

          break;
        case SpeechTestType.UncomfortableLevel:
          if (IsMonochrome && ears == Ears.Left) {
            txt =  Lang.SpeechTestType_UCL() + Lang.BW_LEFT();
          } else if (IsMonochrome && ears == Ears.Right) {
            txt =  Lang.SpeechTestType_UCL() + Lang.BW_Right();
          } else {
            txt = Lang.SpeechTestType_UCL();
          }
          break;
      }
      return txt;
    }

    private IEnumerable<ISymbol> GetTestLineSymbol(SpeechPoint point) {
      return new List<ISymbol> {
          TransformWithSpeechAudiogramSymbol(point.Intensity.Level, 0),
          TransformWithSpeechAudiogramSymbol(point.Intensity.Level, 100)
        };
    }
    private ISymbol TransformPointWithSpeechSymbol(ISymbol symbol) {
      return symbol;
    }

    private SpeechAudiogramSymbol TransformWithSpeechAudiogramSymbol(double x, double y, object symbol = null) {
      return new SpeechAudiogramSymbol(x, y, symbol);
    }

    private NormativeSymbol TransformWithNormativeSymbol(double x, double y, object symbol = null) {
      return new NormativeSymbol(x, y, symbol);
    }

    /// <summary>
    /// Each test drawn as a curve is split into two-point segments so that each segment can carry
    /// its own colour and dash style. Example: points A, B and C give segments A-B and B-C, then a
    /// final layer holding only C. A segment takes the appearance of its higher-Response point;
    /// undashed segments get line size 0, dashed ones 1.
    /// </summary>
    private void AddCurvesToSeries(Ears ear) {
      if (!ShowEar(ear)) {
        return;
      }
      var speechTest = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.TargetEar == ear && IsCurvedRepresentation(x.Conditions.SpeechTestType));
      foreach (var test in speechTest) {
        var symbolPoints = new List<Tuple<ISymbol, SpeechPoint>>();
        foreach (var point in test.Points) {
          ISymbol symbol = null;
          // WYSIWYG mode asks the provider for its WYSIWYG symbol; width and height both come from
          // _symbolSize.
          symbol = UseWyswygSetting ? _symbolProvider.GetSymbolWysiwyg(point, test.Conditions, _symbolSize, _symbolSize) : _symbolProvider.GetSymbol(point, test.Conditions, _symbolSize, _symbolSize);
          symbolPoints.Add(new Tuple<ISymbol, SpeechPoint>(symbol, point));

          if (symbolPoints.Count == 2) {
            var symbolAppearance = GetSymbolAppearanceByPrecedence(symbolPoints, test.Conditions);
            var dashStyle = symbolAppearance?.LineStyle ?? null;
            var color = new SolidColorBrush(symbolAppearance?.SymbolColor ?? Colors.Black);
            AddLineSerieLayer(symbolPoints.Select(x=> x.Item1), color, dashStyle == null ? 0 : 1,dashStyle);
            // The segment's end point starts the next segment, so consecutive segments share a
            // point and the curve stays joined.
            symbolPoints = new List<Tuple<ISymbol, SpeechPoint>>();
            symbolPoints.Add(new Tuple<ISymbol, SpeechPoint>(symbol, point));

          }
        }
        // The leftover single point, or the only point of a one-point test, gets its own layer
        // with line size 1 and that point's own appearance.
        if (symbolPoints.Count > 0) {
          var lastSymbolAppearance = _symbolProvider.GetSymbolAppearance(symbolPoints.First().Item2, test.Conditions, UseWyswygSetting);
          var color = new SolidColorBrush(lastSymbolAppearance?.SymbolColor ?? Colors.Black);
          var lindDash = lastSymbolAppearance?.LineStyle ?? null;
          AddLineSerieLayer(symbolPoints.Select(x => x.Item1), color, 1, lindDash);
        }
      }
    }


    /// <summary>
    /// Ties in Response go to the first point of the pair.
    /// </summary>
    private SymbolAppearance GetSymbolAppearanceByPrecedence(List<Tuple<ISymbol, SpeechPoint>> symbolPoints, MeasurementConditions conditions) {
      var first = symbolPoints[0];
      var second = symbolPoints[1];

      var point = first.Item2.Response >= second.Item2.Response ? first.Item2 : second.Item2;
      return _symbolProvider.GetSymbolAppearance(point, conditions, UseWyswygSetting);
    }

    private SymbolAppearance GetSymbolAppearance(SpeechPoint point, MeasurementConditions conditions) {
      return _symbolProvider.GetSymbolAppearance(point, conditions, UseWyswygSetting);
    }

    /// <summary>
    /// Throws for any view mode other than the four handled ones.
    /// </summary>
    private bool ShowEar(Ears ear) {
      switch (_selectedEar) {
        case SpeechGraphViewMode.Left:
          return ear == Ears.Left;
        case SpeechGraphViewMode.Right:
          return ear == Ears.Right;
        case SpeechGraphViewMode.Bone:
          return ear == Ears.Bone;
        case SpeechGraphViewMode.Both:
          return true;
        default:
          throw new ArgumentOutOfRangeException(nameof(_selectedEar));
      }
    }

    /// <summary>
    /// A dashed style passes its dash array to the formatting; a null style gives a solid line.
    /// </summary>
    private void AddLineSerieLayer(IEnumerable<ISymbol> points, Brush brush, int lineSize, DashStyle lineDashArray) {
      var lineShape = new LineShape();
      if (lineDashArray == null) {
        lineShape.SetFormatting(brush, lineSize, _symbolSize);
      } else {
        lineShape.SetFormatting(brush, lineSize, _symbolSize, lineDashArray.Dashes);
      }
      lineShape.SetLine(points);
      Series.Add(lineShape);
    }

    /// <summary>
    /// Loudness growth and SRT tests are drawn as point curves and every other type as vertical
    /// lines; SRT tests additionally receive threshold labels.
    /// </summary>
    private bool IsCurvedRepresentation(SpeechTestType testType) {
      return testType == SpeechTestType.LoudnessGrowth || testType == SpeechTestType.SpeechReceptionThreshold;
    }

    /// <summary>
    /// Fits the graph into the element size, using the default size when an actual size is NaN.
    /// Example: 636 x 300 with both captions set loses 17 and then 10 in width and 10 in height,
    /// giving 609 x 290. GetSizeForFixedAspectRatio then keeps the width of 609 and reduces the
    /// height to 589 / 2.45 + 20, about 260.4.
    /// </summary>
    private void OverrideGraphSize() {
      const double TICK_WIDTH_HEIGHT = 10;
      const double LEFT_DISPLAY_OFFSET = 17;
      const double ASPECT = 2.45;

      double height = double.IsNaN(ElementActualHeight) ? GRAPH_HEIGHT : ElementActualHeight;
      double width = double.IsNaN(ElementActualWidth) ? GRAPH_WIDTH : ElementActualWidth;

      //Checking width and Height offset
      if (width > LEFT_DISPLAY_OFFSET) { width -= LEFT_DISPLAY_OFFSET; }
      if (!string.IsNullOrEmpty(XAxisCaption) && !double.IsNaN(height) && height > TICK_WIDTH_HEIGHT) { height -= TICK_WIDTH_HEIGHT; }
      if (!string.IsNullOrEmpty(YAxisCaption) && !double.IsNaN(width) && width > TICK_WIDTH_HEIGHT) { width -= TICK_WIDTH_HEIGHT; }

      Size availableSize = new Size(width, height);
      Size size = GetSizeForFixedAspectRatio(ASPECT, availableSize);

      GraphHeight = size.Height;
      GraphWidth = size.Width;
    }

    /// <summary>
    /// Applies the ratio to the plot area inside _axisThickness and keeps the full available length
    /// on the limiting side. When the inner area is wider than the ratio, width shrinks to height *
    /// ratio plus margins; otherwise height shrinks to width / ratio plus margins.
    /// </summary>
    private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize) {
      var constrainedSize = new Size();
      double width = (availableSize.Width - _axisThickness.Left - _axisThickness.Right);
      double height = (availableSize.Height - _axisThickness.Top - _axisThickness.Bottom);


      if (width / height >= aspectRatio) {
        constrainedSize.Width = (height * aspectRatio + _axisThickness.Left + _axisThickness.Right);
        constrainedSize.Height = availableSize.Height;
      } else {
        constrainedSize.Height = (width / aspectRatio + _axisThickness.Top + _axisThickness.Bottom);
        constrainedSize.Width = availableSize.Width;
      }
      return constrainedSize;
    }

    /// <summary>
    /// Restores the size captured by SwitchToPrintMode; before any switch to print mode both saved
    /// values are 0.
    /// </summary>
    public void SwitchToDesignMode() {
      IsPrintMode = false;
      GraphHeight = _graphHeight;
      GraphWidth = _graphWidth;
    }

    /// <summary>
    /// Setting IsPrintMode runs VerifyConditionalDisplay before the current size is saved.
    /// </summary>
    public void SwitchToPrintMode() {
      IsPrintMode = true;
      _graphHeight = GraphHeight;
      _graphWidth = GraphWidth;
    }

    /// <summary>
    /// A null condition is ignored. Otherwise WYSIWYG mode is on unless the condition requires
    /// template-defined settings, and settings are re-parsed so that norm values and symbols are
    /// resolved for the new mode.
    /// </summary>
    public void PrintConditionChanged(IReportPrintCondition condition) {
      if (condition == null) {
        return;
      }
      UseWyswygSetting = !condition.UseTemplateDefinedSettings;
      ParseSettings();
      UpdateData();
    }

    /// <summary>
    /// Typed accessors for this view model's string resources; each throws
    /// InvalidOperationException when its key is missing instead of returning null.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private static class Lang {
      /// <summary>
      /// The resource set is named after this class's full type name and loaded from the assembly
      /// that contains it.
      /// </summary>
      private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph.SpeechAudiogramGraphViewModel", typeof(SpeechAudiogramGraphViewModel).Assembly);

      public static string Name() {
        var str = _rm.GetString("Name");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"Name");
        return str;
      }

      public static string VerticalName() {
        var str = _rm.GetString("VerticalName");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"VerticalName");
        return str;
      }

      public static string SpeechTestType_SDT() {
        var str = _rm.GetString("SpeechTestType_SDT");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SDT");
        return str;
      }

      public static string SpeechTestType_SRT() {
        var str = _rm.GetString("SpeechTestType_SRT");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT");
        return str;
      }

      public static string SpeechTestType_SRT_R() {
        var str = _rm.GetString("SpeechTestType_SRT_R");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT_R");
        return str;
      }

      public static string SpeechTestType_SRT_L() {
        var str = _rm.GetString("SpeechTestType_SRT_L");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT_L");
        return str;
      }

      public static string SpeechTestType_SRT_Q() {
        var str = _rm.GetString("SpeechTestType_SRT_Q");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT_Q");
        return str;
      }

      public static string SpeechTestType_SRT_N() {
        var str = _rm.GetString("SpeechTestType_SRT_N");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT_N");
        return str;
      }

      public static string SpeechTestType_SRT_Q_R() {
        var str = _rm.GetString("SpeechTestType_SRT_Q_R");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT_Q_R");
        return str;
      }

      public static string SpeechTestType_SRT_Q_L() {
        var str = _rm.GetString("SpeechTestType_SRT_Q_L");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT_Q_L");
        return str;
      }

      public static string SpeechTestType_SRT_N_R() {
        var str = _rm.GetString("SpeechTestType_SRT_N_R");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT_N_R");
        return str;
      }

      public static string SpeechTestType_SRT_N_L() {
        var str = _rm.GetString("SpeechTestType_SRT_N_L");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_SRT_N_L");
        return str;
      }

      public static string SpeechTestType_MCL() {
        var str = _rm.GetString("SpeechTestType_MCL");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_MCL");
        return str;
      }

      public static string SpeechTestType_UCL() {
        var str = _rm.GetString("SpeechTestType_UCL");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestType_UCL");
        return str;
      }

      public static string BW_LEFT() {
        var str = _rm.GetString("BW_LEFT");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"BW_LEFT");
        return str;
      }

      public static string BW_Right() {
        var str = _rm.GetString("BW_Right");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"BW_Right");
        return str;
      }

      public static string SpeechTestSRT_UNIT_DB() {
        var str = _rm.GetString("SpeechTestSRT_UNIT_DB");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"SpeechTestSRT_UNIT_DB");
        return str;
      }

      public static string Vertical() {
        var str = _rm.GetString("Vertical");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"Vertical");
        return str;
      }

      public static string Horizontal() {
        var str = _rm.GetString("Horizontal");
        if (str == null) throw new InvalidOperationException("Could not find string resource with key: "+"Horizontal");
        return str;
      }
    }
  }
}
