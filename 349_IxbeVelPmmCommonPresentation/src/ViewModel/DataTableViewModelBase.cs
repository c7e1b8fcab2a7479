/*
 * Abstract report-element view model that fills a table of hearing-aid measurement values at nine
 * fixed frequencies, from 250 to 6000 Hz. The rows are six curves, three F2B rows that difference
 * curves 1/2, 3/4 and 5/6, and HTL and UCL rows taken from a referenced tone audiogram. Initialize
 * runs subclass configuration, builds the empty rows, then calls SettingsUpdated, which parses
 * settings and runs UpdateData. UpdateData rebuilds all rows and refills them from the subclass's
 * measurements through UpdateUI. Messenger events for HL/SPL conversion changes and
 * referenced-audiogram changes rerun UpdateData, so rows and IsDataAvailable are always recomputed
 * from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using System.Collections.ObjectModel;

using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.Interface;
using Ear = IxbeVel.Pmm.Interface.Ear;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;


namespace IxbeVel.Pmm.CommonPresentation.ViewModel
{
  /// <summary>
  /// Subclasses supply the measurements, curve colours, WYSIWYG settings and configuration through
  /// the four abstract methods; everything else about row layout, value lookup and scale conversion
  /// is handled here.
  /// </summary>
  [GenerateLangText("EarText_Left", "Left")]
  [GenerateLangText("EarText_Right", "Right")]
  [GenerateLangText("DataScaleConversionErrorMessage", "Note: Information that is originally in dB {0} is not shown")]
  public abstract class DataTableViewModelBase : RemElementViewModelBase, IHandleDesignModeReportElement
  {
    #region Constants

    /// <summary>
    /// Keys used to read values out of ReportElementSettingsVO in ParseSettings;
    /// HEADERTEXT_SETTING_KEY is also the property-store key behind HeaderText.
    /// </summary>
    public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
    public const string EAR_STATE_SETTING_KEY = "EarState";
    public const string FITTING_MODE_SETTING_KEY = "FittingMode";
    public const string VIEWMODE_SETTING_KEY = "ViewMode";
    public const string SCALE_SETTING_KEY = "Scale";
    public const string HEADERTEXT_SETTING_KEY = "HeaderText";
    public const string FREQUENCYWEIGHTING_SETTING_KEY = "FrequencyWeighting";
    public const string CURVESTYLE_SETTING_KEY = "FreeStyleCurveSetting";
    public const string COMPRESSION_RATIO_SETTING_KEY = "FreeCompressionRatioSetting";

    /// <summary>
    /// Row titles double as lookup keys: rows are found by matching DataTableItem.CurveName against
    /// these strings, so a title change must be the same in initialization and in every update
    /// call.
    /// </summary>
    protected const string DataTableItemTitleCurve1 = "Curve1";
    protected const string DataTableItemTitleCurve2 = "Curve2";
    protected const string DataTableItemTitleCurve3 = "Curve3";
    protected const string DataTableItemTitleCurve4 = "Curve4";
    protected const string DataTableItemTitleCurve5 = "Curve5";
    protected const string DataTableItemTitleCurve6 = "Curve6";
    protected const string DataTableItemTitleF2B1 = "F2B 1";
    protected const string DataTableItemTitleF2B2 = "F2B 2";
    protected const string DataTableItemTitleF2B3 = "F2B 3";
    protected const string DataTableItemTitleHtl = "HTL";
    protected const string DataTableItemTitleUcl = "UCL";

    /// <summary>
    /// Suffixes appended to the HTL and UCL titles by AppendScaleString, giving titles such as "HTL
    /// (SPL)".
    /// </summary>
    protected const string ScaleStringSpl = "(SPL)";
    protected const string ScaleStringHl = "(HL)";

    #endregion

    #region Fields

    /// <summary>
    /// Assigned in SettingsUpdated before ParseSettings reads it, so ParseSettings must not run
    /// before the first SettingsUpdated.
    /// </summary>
    protected ReportElementSettingsVO Settings;
    protected IReferencedAudiogramSupplier AudiogramSupplier;
    protected IHlSplConversionProvider SplConversionProvider;
    /// <summary>
    /// Left null by the constructor; ApplyCurveColor indexes it, so a subclass must assign it
    /// during settings parsing before any measurement row is coloured.
    /// </summary>
    protected ICurveColors CurveColors;

    private const double MIN_HEIGHT = 150;
    private const double MIN_WIDTH = 305;
    private const double DEFAULT_HEIGHT = 200;
    private const double DEFAULT_WIDTH = 325;

    /// <summary>
    /// True when at least one of the six curve measurements or the referenced audiogram exists,
    /// even if every table cell ends up blank.
    /// </summary>
    protected bool IsDataAvailable;

    #endregion

    #region Properties

    public abstract string DisplayName { get; }
    /// <summary>
    /// Passed to the audiogram supplier in UpdateUI to choose which referenced audiogram feeds the
    /// HTL and UCL rows.
    /// </summary>
    protected DateTime? ReferencedAudiogramDataId { get; set; }

    public FrequencyWeighting CurrentFrequencyWeighting { get; protected set; }
    public Scale CurrentScale { get; protected set; }

    public string HeaderText
    {
      get { return GetValue<string>(HEADERTEXT_SETTING_KEY); }
      set { SetValue(HEADERTEXT_SETTING_KEY, value); }
    }
  
    /// <summary>
    /// Set once in the constructor from the global report-element configuration, and only when that
    /// configuration exists.
    /// </summary>
    public SolidColorBrush HeaderBackground
    {
      get { return GetValue<SolidColorBrush>("HeaderBackground"); }
      private set { SetValue("HeaderBackground", value); }
    }

    /// <summary>
    /// Shows "(2cc)" only in the CCoupler2cc fitting mode; UpdateData recomputes it on every
    /// refresh.
    /// </summary>
    public string CouplerText
    {
      get { return GetValue<string>("CouplerText"); }
      private set { SetValue("CouplerText", value); }
    }

    /// <summary>
    /// Cleared at the start of each UpdateData and set when an HL/SPL conversion returns null; a
    /// later failure overwrites an earlier one in the same pass.
    /// </summary>
    public string ErrorMessage
    {
      get { return GetValue<string>("ErrorMessage"); }
      private set { SetValue("ErrorMessage", value); }
    }

    /// <summary>
    /// A new Guid is generated per instance in the constructor.
    /// </summary>
    public Guid InstanceId { get; private set; }

    public double MinHeight { get { return MIN_HEIGHT; } }
    public double MinWidth { get { return MIN_WIDTH; } }
    public double OriginalHeight { get { return DEFAULT_HEIGHT; } }
    public double OriginalWidth { get { return DEFAULT_WIDTH; } }

    /// <summary>
    /// Replaced with a fresh collection on every UpdateData rather than cleared, so bindings see a
    /// new collection each refresh.
    /// </summary>
    public ObservableCollection<DataTableItem> DataItems
    {
      get { return GetValue<ObservableCollection<DataTableItem>>("DataItems"); }
      set { SetValue("DataItems", value); }
    }

    #endregion

    #region Frequencies

    /// <summary>
    /// Index order matters: entries 0 to 8 map one-to-one onto Value250 through Value6000 in every
    /// fill method below.
    /// </summary>
    private readonly List<int> _frequnecies = new List<int> { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 };

    #endregion

    #region Ctor

    public DataTableViewModelBase(IGUIMessenger messenger,
                                  IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                                  ILogger logger,
                                  IReferencedAudiogramSupplier audiogramSupplier,
                                  IHlSplConversionProvider splConversionProvider)
      : base(configurationRepository, logger)
    {
      AudiogramSupplier = audiogramSupplier;
      SplConversionProvider = splConversionProvider;

      // Each view model instance gets a distinct identity here.
      InstanceId = Guid.NewGuid();

      SetHeaderBackground();

      // Both handlers only rerun UpdateData; the conversion handler filters by ear, the audiogram
      // handler does not.
      messenger.Register<HlSplConversionChangedEvent>(this, HlSplConversionChanged);    
      messenger.Register<ReferencedAudiogramChangedEvent>(this, ReferencedAudiogramChanged);      

      CurveColors = null;
    }

    /// <summary>
    /// Refreshes on any referenced-audiogram change, regardless of which ear this element shows.
    /// </summary>
    private void ReferencedAudiogramChanged(ReferencedAudiogramChangedEvent obj)
    {
      UpdateData();
    }

    private void HlSplConversionChanged(HlSplConversionChangedEvent ev)
    {
      // Conversion changes for the other ear are ignored, since this table shows only one ear.
      if (ev.AffectedEar == EarState)
      {
        UpdateData();
      }
    }

    private void SetHeaderBackground()
    {
      // GlobalConfiguration comes from the base class; when it is null the header background stays
      // unset.
      if (GlobalConfiguration != null)
      {
        HeaderBackground = new SolidColorBrush(GlobalConfiguration.ReportElement.HeaderBackground);
      }
    }

    #endregion

    #region DI

    /// <summary>
    /// Order matters: configuration first so the subclass is ready, then default rows so DataItems
    /// is never null, then settings, which run a full UpdateData.
    /// </summary>
    public void Initialize(ReportElementSettingsVO settings)
    {
      InitializeConfiguration();
      InitializeDataTableItemCollectionWithDefaultData();
      SettingsUpdated(settings);
    }

    #endregion

    #region Methods

    #region DataUpdateOperations

    /// <summary>
    /// Public entry point for settings changes; every call re-parses all settings and rebuilds the
    /// whole table.
    /// </summary>
    public void SettingsUpdated(ReportElementSettingsVO settings)
    {
      Settings = settings;
      ParseSettings();
      UpdateData();
    }

    /// <summary>
    /// Header, ear, view mode and show-if-content are always read from Settings; fitting mode,
    /// scale, frequency weighting and curve colours come either from the WYSIWYG path or from these
    /// settings, depending on UseWyswygSettings.
    /// </summary>
    protected override void ParseSettings()
    {
      HeaderText = Settings.GetTranslatableSetting(HEADERTEXT_SETTING_KEY);

      EarState = EAR_STATE_SETTING_KEY.ParseEnumSetting<Ear>(Settings);
      ResponseType = VIEWMODE_SETTING_KEY.ParseEnumSetting<ViewModes>(Settings);
      ShowIfContent = SHOWIFCONTENT_KEY.GetBoolSettingValue(Settings);

      // In the WYSIWYG branch this method sets none of CurrentFittingMode, CurrentScale,
      // CurrentFrequencyWeighting or CurveColors; ParseWysiwygSettings is responsible for them.
      if (UseWyswygSettings)
      {
        ParseWysiwygSettings();
      }
      else
      {
        CurrentFittingMode = FITTING_MODE_SETTING_KEY.ParseEnumSetting<FittingMode>(Settings);
        CurrentScale = SCALE_SETTING_KEY.ParseEnumSetting<Scale>(Settings);
        CurrentFrequencyWeighting = FREQUENCYWEIGHTING_SETTING_KEY.ParseEnumSetting<FrequencyWeighting>(Settings);
        ParseCurveColorSettings();
      }
    }
   
    #region UpdateData

    /// <summary>
    /// Full refresh: reset error and coupler text, rebuild empty rows, fill them, then apply
    /// conditional visibility last, after rows and IsDataAvailable are updated.
    /// </summary>
    protected override void UpdateData()
    {
      ErrorMessage = string.Empty;
      CouplerText = CurrentFittingMode == FittingMode.CCoupler2cc ? "(2cc)" : string.Empty;
      // Rebuilding here also renames the HTL/UCL rows with the current scale suffix, so the titles
      // match what UpdateUI later looks up with AppendScaleString.
      InitializeDataTableItemCollectionWithDefaultData();
      UpdateUI(GetCurrentEarMeasurements());
      EnsureElementConditionalVisibility();
    }

    /// <summary>
    /// With null input the rows stay as the empty defaults and the audiogram rows are not filled
    /// either.
    /// </summary>
    protected void UpdateUI(IEnumerable<Measurement> testData)
    {
      if (testData == null)
      {
        IsDataAvailable = false;
        return;
      }

      // Each lookup returns the first measurement with that curve id in the current fitting mode,
      // or null.
      var measurement1 = GetMeasurementByCurveId(testData, (int)Curves.Curve1);
      var measurement2 = GetMeasurementByCurveId(testData, (int)Curves.Curve2);
      var measurement3 = GetMeasurementByCurveId(testData, (int)Curves.Curve3);
      var measurement4 = GetMeasurementByCurveId(testData, (int)Curves.Curve4);
      var measurement5 = GetMeasurementByCurveId(testData, (int)Curves.Curve5);
      var measurement6 = GetMeasurementByCurveId(testData, (int)Curves.Curve6);

      // Row fill methods skip null measurements, so missing curves leave their rows blank.
      UpdateCurveDeatilsInDataTableItemRow(measurement1, DataTableItemTitleCurve1);
      UpdateCurveDeatilsInDataTableItemRow(measurement2, DataTableItemTitleCurve2);
      UpdateCurveDeatilsInDataTableItemRow(measurement3, DataTableItemTitleCurve3);
      UpdateCurveDeatilsInDataTableItemRow(measurement4, DataTableItemTitleCurve4);
      UpdateCurveDeatilsInDataTableItemRow(measurement5, DataTableItemTitleCurve5);
      UpdateCurveDeatilsInDataTableItemRow(measurement6, DataTableItemTitleCurve6);

      // Colours are applied only to rows whose measurement exists, leaving empty rows uncoloured.
      if (measurement1 != null)
      {
        UpdateCurveColor(DataTableItemTitleCurve1);
      }
      if (measurement2 != null)
      {
        UpdateCurveColor(DataTableItemTitleCurve2);
      }
      if (measurement3 != null)
      {
        UpdateCurveColor(DataTableItemTitleCurve3);
      }

      if (measurement4 != null)
      {
        UpdateCurveColor(DataTableItemTitleCurve4);
      }
      if (measurement5 != null)
      {
        UpdateCurveColor(DataTableItemTitleCurve5);
      }
      if (measurement6 != null)
      {
        UpdateCurveColor(DataTableItemTitleCurve6);
      }

      // F2B rows pair curves 1/2, 3/4 and 5/6; a row is filled only when both curves of its pair
      // are present.
      UpdateF2BDetailsInDataTableItemRow(measurement1, measurement2, DataTableItemTitleF2B1);
      UpdateF2BDetailsInDataTableItemRow(measurement3, measurement4, DataTableItemTitleF2B2);
      UpdateF2BDetailsInDataTableItemRow(measurement5, measurement6, DataTableItemTitleF2B3);

      // HTL and UCL rows come from the referenced audiogram, not from the measurements, and are
      // filled only when the supplier returns one.
      var toneAudiogram = AudiogramSupplier.GetReferencedAudiogram(ReferencedAudiogramDataId);
      if (toneAudiogram != null)
      {
        UpdateToneTestDetailsInDataTableItemRow(toneAudiogram, LevelType.Htl, CurrentFittingMode, AppendScaleString(DataTableItemTitleHtl));
        UpdateToneTestDetailsInDataTableItemRow(toneAudiogram, LevelType.Ucl, CurrentFittingMode, AppendScaleString(DataTableItemTitleUcl));
      }
      // Availability counts presence only; a measurement whose values are all NaN still makes
      // IsDataAvailable true.
      if (measurement1 == null && measurement2 == null &&
          measurement3 == null && measurement4 == null &&
          measurement5 == null && measurement6 == null &&
          toneAudiogram == null)
      {
        IsDataAvailable = false;
      }
      else
      {
        IsDataAvailable = true;
      }
    }

    /// <summary>
    /// Maps a curve row title back to its Curves value; any other title, such as an F2B or HTL row,
    /// gets no colour.
    /// </summary>
    private void UpdateCurveColor(string rowTitle)
    {
      switch (rowTitle)
      {
        case DataTableItemTitleCurve1:
          ApplyCurveColor(rowTitle, Curves.Curve1);
          break;
        case DataTableItemTitleCurve2:
          ApplyCurveColor(rowTitle, Curves.Curve2);
          break;
        case DataTableItemTitleCurve3:
          ApplyCurveColor(rowTitle, Curves.Curve3);
          break;
        case DataTableItemTitleCurve4:
          ApplyCurveColor(rowTitle, Curves.Curve4);
          break;
        case DataTableItemTitleCurve5:
          ApplyCurveColor(rowTitle, Curves.Curve5);
          break;
        case DataTableItemTitleCurve6:
          ApplyCurveColor(rowTitle, Curves.Curve6);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Header text colour follows the perceived brightness of the curve colour: above 170 it is
    /// black, otherwise white, so a brightness of 200 gives black text and 120 gives white.
    /// </summary>
    private void ApplyCurveColor(string rowTitle, Curves curve)
    {
      var itemInCollection = DataItems.FirstOrDefault(f => f.CurveName == rowTitle);
      // Brightness is computed before the row check, so CurveColors is read even when no row
      // matches.
      var brightness = PmmUtility.GetPerceivedBrightness(CurveColors[curve]);
      if (itemInCollection != null)
      {
        itemInCollection.CurveColor = new SolidColorBrush(CurveColors[curve]);
        itemInCollection.RowHeaderColor = brightness > 170
                                            ? new SolidColorBrush(Colors.Black)
                                            : new SolidColorBrush(Colors.White);
      }
    }

    /// <summary>
    /// Fills the HTL or UCL row from the audiogram test for this element's ear, converting HL to
    /// SPL when the scale is SPL.
    /// </summary>
    protected void UpdateToneTestDetailsInDataTableItemRow(Tone refAudiogram, LevelType levelType, FittingMode fittingMode, string rowTitle)
    {
      ToneTest toneTest = null;
      if (levelType == LevelType.Htl)
      {
        toneTest = AudiogramUtility.GetHtlFromAudiogram(refAudiogram, GetEar(EarState));
      }
      else if (levelType == LevelType.Ucl)
      {
        toneTest = AudiogramUtility.GetUclFromAudiogram(refAudiogram, GetEar(EarState));
      }

      // A missing test or a test without points leaves the row blank and sets no error.
      if (toneTest == null || toneTest.Points == null)
      {
        return;
      }

      var itemInCollection = GetFreeStyleDataTableItemRow(rowTitle);

      var points = CurvePointConverter.ToCurvePoints(toneTest.Points);

      // Audiogram data is in HL, so only SPL scale needs conversion; IntermediatePoints.Exclude is
      // passed to the conversion call.
      if (CurrentScale == Scale.Spl)
      {
        points = SplConversionProvider.Hl2Spl(
          CurvePointConverter.ToCurvePoints(toneTest.Points), 
          EarState,
          fittingMode, 
          IntermediatePoints.Exclude
          );
      }

      // A null conversion result shows an error naming HL as the source scale and leaves the row
      // blank.
      if (points == null)
      {
        ErrorMessage = Lang.DataScaleConversionErrorMessage(Scale.Hl);
        return;
      }
      
      // Lookups here are exact-frequency only, with no interpolation; a frequency the audiogram
      // lacks becomes NaN and shows as an empty cell.
      itemInCollection.Value250 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[0]));
      itemInCollection.Value500 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[1]));
      itemInCollection.Value750 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[2]));
      itemInCollection.Value1000 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[3]));
      itemInCollection.Value1500 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[4]));
      itemInCollection.Value2000 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[5]));
      itemInCollection.Value3000 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[6]));
      itemInCollection.Value4000 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[7]));
      itemInCollection.Value6000 = ConvertToString(GetToneTestLevelAtFrequency(points, _frequnecies[8]));
    }

    /// <summary>
    /// Returns the level of the first point whose frequency matches exactly, or NaN when there is
    /// no match or no points.
    /// </summary>
    private double GetToneTestLevelAtFrequency(IEnumerable<CurvePoint> test, int freq)
    {
      if (test == null)
      {
        return double.NaN;
      }

      foreach (var p in test)
      {
        if (p.Frequency == freq)
        {
          return p.Level;
        }
      }

      return double.NaN;
    }

    /// <summary>
    /// Translates the Pmm ear enum to the audiometry Ears enum; any value other than Left or Right
    /// maps to Ears.None.
    /// </summary>
    private Ears GetEar(Ear earState)
    {
      switch (earState)
      {
        case Ear.Left:
          return Ears.Left;
        case Ear.Right:
          return Ears.Right;
        default:
          return Ears.None;
      }
    }

    /// <summary>
    /// testData must not be null; both curve id and CurrentFittingMode must match, and the first
    /// match wins if several do.
    /// </summary>
    protected Measurement GetMeasurementByCurveId(IEnumerable<Measurement> testData, int curveId)
    {
      foreach (var m in testData)
      {
        if (m.CurveId == curveId && m.Conditions.FittingMode == CurrentFittingMode)
        {
          return m;
        }
      }

      return null;
    }

    /// <summary>
    /// Fills one curve row, either from HL-converted points (response view on HL scale) or straight
    /// from the measurement by view mode, then writes the RMS cell.
    /// </summary>
    protected void UpdateCurveDeatilsInDataTableItemRow(Measurement measurement, string rowTitle)
    {
      if (measurement == null || measurement.Curve == null)
      {
        return;
      }

      // The curve is cut down to exactly the nine table frequencies before any conversion,
      // interpolating any that the measurement lacks.
      var points = ToResponseCurvePoints(measurement.Curve);

      points = GetSpecificPoints(points);

      var itemInCollection = GetFreeStyleDataTableItemRow(rowTitle);

     
      // Measurements are treated as SPL data, so only a response view shown in HL needs Spl2Hl;
      // gain values are never converted.
      if (ResponseType == ViewModes.Response && CurrentScale == Scale.Hl)
      {
        points = SplConversionProvider.Spl2Hl(points, EarState, CurrentFittingMode);

        // On conversion failure the row is left blank, including its RMS cell, because the method
        // returns before that write.
        if (points == null)
        {
          ErrorMessage = Lang.DataScaleConversionErrorMessage(Scale.Spl);
          return;
        }

        itemInCollection.Value250 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[0])));
        itemInCollection.Value500 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[1])));
        itemInCollection.Value750 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[2])));
        itemInCollection.Value1000 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[3])));
        itemInCollection.Value1500 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[4])));
        itemInCollection.Value2000 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[5])));
        itemInCollection.Value3000 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[6])));
        itemInCollection.Value4000 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[7])));
        itemInCollection.Value6000 = ConvertToString(GetResponse(GetMeasurementPointAtFrequency(points, _frequnecies[8])));
      }
      else
      {
        // Gain or response is read per frequency from the raw measurement, interpolating when the
        // exact frequency is missing.
        itemInCollection.Value250 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[0])));
        itemInCollection.Value500 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[1])));
        itemInCollection.Value750 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[2])));
        itemInCollection.Value1000 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[3])));
        itemInCollection.Value1500 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[4])));
        itemInCollection.Value2000 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[5])));
        itemInCollection.Value3000 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[6])));
        itemInCollection.Value4000 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[7])));
        itemInCollection.Value6000 = ConvertToString(GetLevelByViewMode(GetMeasurementPointAtFrequency(measurement, _frequnecies[8])));
      }
      
      // RMS comes from the overridable GetRmsValue and is written in both branches.
      itemInCollection.ValueRms = ConvertToString(GetRmsValue(measurement));
    }

    /// <summary>
    /// Produces nine points in _frequnecies order, each taking its exact level or an interpolated
    /// one from the full curve.
    /// </summary>
    private IEnumerable<CurvePoint> GetSpecificPoints(IEnumerable<CurvePoint> curvePoints)
    {
      return new List<CurvePoint>
            {
              new CurvePoint(_frequnecies[0],GetLevelPoints(_frequnecies[0],curvePoints)),
              new CurvePoint(_frequnecies[1],GetLevelPoints(_frequnecies[1],curvePoints)),
              new CurvePoint(_frequnecies[2],GetLevelPoints(_frequnecies[2],curvePoints)),
              new CurvePoint(_frequnecies[3],GetLevelPoints(_frequnecies[3],curvePoints)),
              new CurvePoint(_frequnecies[4],GetLevelPoints(_frequnecies[4],curvePoints)),
              new CurvePoint(_frequnecies[5],GetLevelPoints(_frequnecies[5],curvePoints)),
              new CurvePoint(_frequnecies[6],GetLevelPoints(_frequnecies[6],curvePoints)),
              new CurvePoint(_frequnecies[7],GetLevelPoints(_frequnecies[7],curvePoints)),
              new CurvePoint(_frequnecies[8],GetLevelPoints(_frequnecies[8],curvePoints))
            };
    }

    /// <summary>
    /// Exact frequency match first; otherwise PmmUtility.Interpolate estimates the level from the
    /// surrounding curve points.
    /// </summary>
    private double GetLevelPoints(double freq, IEnumerable<CurvePoint> curvePoints)
    {
      foreach (var p in curvePoints)
      {
        if (p.Frequency == freq)
        {
          return p.Level;
        }
      }

      return PmmUtility.Interpolate(freq, curvePoints);
    }

    /// <summary>
    /// Rounds the measured signal level to a whole number away from zero, so 62.5 becomes 63 and
    /// -2.5 becomes -3; subclasses may override.
    /// </summary>
    protected virtual double GetRmsValue(Measurement measurement)
    {
      return Math.Round(measurement.MeasuredSignalLevel, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Gain and Response views read the matching part of the point; any other view mode gives NaN,
    /// which shows as a blank cell.
    /// </summary>
    private double GetLevelByViewMode(MeasurementPoint point)
    {
      if (ResponseType == ViewModes.Gain)
      {
        return GetGain(point);
      }
      else if (ResponseType == ViewModes.Response)
      {
        return GetResponse(point);
      }
      else
      {
        return double.NaN;
      }
    }

    /// <summary>
    /// Returns the existing row with this title; when none matches, a new item with that title is
    /// returned, which is not added to DataItems.
    /// </summary>
    private DataTableItem GetFreeStyleDataTableItemRow(string rowTitle)
    {
      var viewModel = DataItems.FirstOrDefault(f => f.CurveName == rowTitle);
      if (viewModel == null)
      {
        viewModel = new DataTableItem
        {
          CurveName = rowTitle
        };
      }
      return viewModel;
    }

    /// <summary>
    /// Each F2B cell is the gain difference of the two curves at that frequency, with the
    /// measurement point for each curve taken exactly or interpolated.
    /// </summary>
    protected void UpdateF2BDetailsInDataTableItemRow(Measurement curve1, Measurement curve2, string rowTitle)
    {
      if (curve1 == null || curve2 == null)
      {
        return;
      }

      var f2b = GetFreeStyleDataTableItemRow(rowTitle);

      f2b.Value250 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[0]), GetMeasurementPointAtFrequency(curve2, _frequnecies[0])));
      f2b.Value500 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[1]), GetMeasurementPointAtFrequency(curve2, _frequnecies[1])));
      f2b.Value750 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[2]), GetMeasurementPointAtFrequency(curve2, _frequnecies[2])));
      f2b.Value1000 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[3]), GetMeasurementPointAtFrequency(curve2, _frequnecies[3])));
      f2b.Value1500 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[4]), GetMeasurementPointAtFrequency(curve2, _frequnecies[4])));
      f2b.Value2000 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[5]), GetMeasurementPointAtFrequency(curve2, _frequnecies[5])));
      f2b.Value3000 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[6]), GetMeasurementPointAtFrequency(curve2, _frequnecies[6])));
      f2b.Value4000 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[7]), GetMeasurementPointAtFrequency(curve2, _frequnecies[7])));
      f2b.Value6000 = ConvertToString(GetCurvePointResonseDifference(GetMeasurementPointAtFrequency(curve1, _frequnecies[8]), GetMeasurementPointAtFrequency(curve2, _frequnecies[8])));
    }

    /// <summary>
    /// Exact-match lookup over converted points with no interpolation; null input or a missing
    /// frequency gives null.
    /// </summary>
    private CurvePoint? GetMeasurementPointAtFrequency(IEnumerable<CurvePoint> measurement, int freq)
    {
      if (measurement == null)
      {
        return null;
      }

      foreach (var p in measurement)
      {
        if (p.Frequency == freq)
        {
          return p;
        }
      }

      return null;
    }

    /// <summary>
    /// Tries an exact point first, then builds one by interpolating the output and input levels
    /// separately at that frequency.
    /// </summary>
    private MeasurementPoint GetMeasurementPointAtFrequency(Measurement measurement, int freq)
    {
      if (measurement == null || measurement.Curve == null)
      {
        return null;
      }

      foreach (var p in measurement.Curve)
      {
        if (p.Frequency == freq)
        {
          return p;
        }
      }

      var interpolatedRealLevel = PmmUtility.Interpolate(freq, measurement.Curve.ToCurvePoint());
      var interpolatedInputLevel = PmmUtility.Interpolate(freq, measurement.Curve.ToInputCurvePoint());

      // The constructor takes the input level before the real level, so the two interpolated
      // values are passed in that order.
      return new MeasurementPoint(freq, interpolatedInputLevel, interpolatedRealLevel);
    }

    /// <summary>
    /// NaN becomes null so the cell stays empty; other values are rounded to whole numbers away
    /// from zero, for example 12.5 gives "13".
    /// </summary>
    private string ConvertToString(double value)
    {
      if (double.IsNaN(value))
      {
        return null;
      }

      return Math.Round(value, 0, MidpointRounding.AwayFromZero).ToString("");
    }

    /// <summary>
    /// Gain difference of two points: both NaN gives NaN; if only one is NaN the other gain is
    /// returned unchanged; otherwise it is the first minus the second, so 20 and 15 give 5 and 20
    /// and NaN give 20.
    /// </summary>
    private double GetCurvePointResonseDifference(MeasurementPoint point1, MeasurementPoint point2)
    {
      double response1 = GetGain(point1);
      double response2 = GetGain(point2);

      if (double.IsNaN(response1) && double.IsNaN(response2))
      {
        return double.NaN;
      }
      else if (double.IsNaN(response1))
      {
        return response2;
      }
      else if (double.IsNaN(response2))
      {
        return response1;
      }
      else
      {
        return response1 - response2;
      }
    }

    #endregion
   
    #endregion

    /// <summary>
    /// Always eleven rows in display order: each curve pair is followed by its F2B row, then HTL
    /// and UCL; the last two titles depend on CurrentScale when this runs.
    /// </summary>
    protected void InitializeDataTableItemCollectionWithDefaultData()
    {
      DataItems = new ObservableCollection<DataTableItem>();
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleCurve1 });
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleCurve2 });
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleF2B1 });
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleCurve3 });
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleCurve4 });
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleF2B2 });
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleCurve5 });
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleCurve6 });
      DataItems.Add(new DataTableItem() { CurveName = DataTableItemTitleF2B3 });
      DataItems.Add(new DataTableItem() { CurveName = AppendScaleString(DataTableItemTitleHtl) });
      DataItems.Add(new DataTableItem() { CurveName = AppendScaleString(DataTableItemTitleUcl) });
    }

    /// <summary>
    /// Appends the scale suffix, so "UCL" with HL scale becomes "UCL (HL)"; a scale that is neither
    /// SPL nor HL yields an empty string instead of the bare title.
    /// </summary>
    protected string AppendScaleString(string value)
    {
      if (CurrentScale == Scale.Spl)
      {
        return string.Format("{0} {1}", value, ScaleStringSpl);
      }
      else if (CurrentScale == Scale.Hl)
      {
        return string.Format("{0} {1}", value, ScaleStringHl);
      }

      return string.Empty;
    }

    #region Abstract methods

    /// <summary>
    /// May return null, which UpdateUI treats as no data.
    /// </summary>
    protected abstract IEnumerable<Measurement> GetCurrentEarMeasurements();
    protected abstract void ParseCurveColorSettings();
    protected abstract void ParseWysiwygSettings();
    protected abstract void InitializeConfiguration();
    
    #endregion

    #endregion

    #region Lang

    /// <summary>
    /// Resource strings are looked up by key from the resource set named after this class in the
    /// same assembly.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private static class Lang
    {
      private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.CommonPresentation.ViewModel.DataTableViewModelBase", typeof(DataTableViewModelBase).Assembly);

      public static string EarText_Left()
      {
        return GetResourceText("EarText_Left");
      }

      public static string EarText_Right()
      {
        return GetResourceText("EarText_Right");
      }

      /// <summary>
      /// The format argument is passed through as an object, so callers passing a Scale value get
      /// its enum name in the message.
      /// </summary>
      public static string DataScaleConversionErrorMessage(object p0)
      {
        return string.Format(GetResourceText("DataScaleConversionErrorMessage"), p0);
      }

      /// <summary>
      /// A missing key throws InvalidOperationException instead of returning null, so a missing
      /// resource surfaces when the text is first requested.
      /// </summary>
      private static string GetResourceText(string key)
      {
        var text = _rm.GetString(key);
        if (text == null)
        {
          throw new InvalidOperationException("Could not find string resource with key: " + key);
        }
        return text;
      }
    }

    #endregion
  }    
 
}
