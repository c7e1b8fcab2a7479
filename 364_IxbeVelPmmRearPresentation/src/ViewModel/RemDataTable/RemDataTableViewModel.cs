/*
 * View model for a report element that shows a table of one ear's measurement data at nine fixed
 * frequencies. The table is rebuilt from scratch by UpdateData, which runs after settings are
 * parsed and again whenever a messenger event arrives: for the current test of the chosen ear it
 * fills target and curve rows per measurement, then threshold and limit rows from the referenced
 * audiogram, then a RECD row. State is shared across the parse and fill methods through _settings,
 * EarState, ResponseType, ScaleValue, CurrentFittingMode and _curveColors. Row positions are fixed
 * by InitializeRemDataTable, and the fill methods write to those indices directly. Initialize or
 * SettingsUpdated should run first, because the event handlers re-read values that only the parse
 * step sets.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.Interface;
using Ear = IxbeVel.Pmm.Interface.Ear;
using EnumResourceProvider = IxbeVel.Pmm.Interface.EnumResourceProvider<IxbeVel.Pmm.Interface.Ear>;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RearPresentation.Interface;
using IxbeVel.Pmm.RearConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.RemDataTable
{
    /// <summary>
    /// Each attribute pairs a resource key with its default text; the nested Lang class reads the
    /// same keys at run time.
    /// </summary>
    [GenerateLangText("AidedResponseHeader", "Aided Response")]
    [GenerateLangText("AidedGainHeader", "Aided Gain")]
    [GenerateLangText("InsertionGainHeader", "Insertion Gain")]
    [GenerateLangText("TableHeader", "Table")]
    [GenerateLangText("HTL_SPL", "HTL(SPL)")]
    [GenerateLangText("UCL_SPL", "UCL(SPL)")]
    [GenerateLangText("HTL_HL", "HTL(HL)")]
    [GenerateLangText("UCL_HL", "UCL(HL)")]
    [GenerateLangText("RECD", "RECD")]
    [GenerateLangText("Target", "Target")]
    [GenerateLangText("Curve", "Curve")]
    [GenerateLangText("DataScaleConversionErrorMessage", "Note: Information that is originally in dB {0} is not shown")]
    [RegisterResource(@"ViewModel\RemDataTable\Resources.xaml")]
    [RegisterType(typeof(IRemDataTableViewModel))]
    public class RemDataTableViewModel : RemElementViewModelBase, IRemDataTableViewModel
    {
        #region Fields

        private readonly IGUIMessenger _messenger;
        /// <summary>
        /// Replaced on each SettingsUpdated call and read by every parse method, including
        /// ParseCurveColorSettings.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private readonly ICurrentRearController<RearLId> _currentRearControllerLeft;
        private readonly ICurrentRearController<RearRId> _currentRearControllerRight;
        private readonly IReferencedAudiogramSupplier _referencedAudiogramSupplier;
        /// <summary>
        /// These keys select values inside _settings through the PmmExtensions parse helpers.
        /// </summary>
        public const string REM_DATA_TABLE_EAR_SETTING_KEY = "RemDataTableEar";
        public const string REM_DATA_TABLE_TARGETTYPE_KEY = "RemDataTableTargetType";
        public const string REM_DATA_TABLE_FITTING_MODE_KEY = "RemDataTableFittingMode";
        public const string REM_DATA_TABLE_SCALE = "RemDataTableScale";
        public const string SHOWIFCONTENT_KEY = "ShowOnlyIfContent";
        private readonly IHlSplConversionProvider _splConversion;
        private readonly ILogger _logger;
        /// <summary>
        /// Set in ParseCurveColorSettings and indexed in UpdateCurveColors by a measurement's curve
        /// ID cast to Curves.
        /// </summary>
        private ICurveColors _curveColors;
        /// <summary>
        /// Fetched once in the constructor; it may be null, which is why every read of it uses the
        /// null-conditional operator.
        /// </summary>
        private IRearConfiguration _rearConfiguration;

        /// <summary>
        /// Supplies the localized ear name that ends both header strings.
        /// </summary>
        private readonly EnumResourceProvider _earResourceProvider = new EnumResourceProvider(typeof(AidedResponseResources));
        /// <summary>
        /// The nine table columns in order; a cell's position in each row is its index here, and
        /// GetDefaultFrequency and every fill loop assume exactly these nine entries.
        /// </summary>
        private readonly int[] frequencies = new[] { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 };

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Looks up strings by the key names declared in the attributes above, from resources
            /// embedded in this assembly.
            /// </summary>
            static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RearPresentation.ViewModel.RemDataTable.RemDataTableViewModel", typeof(RemDataTableViewModel).Assembly);

            /// <summary>
            /// Every accessor throws InvalidOperationException when a key is missing rather than
            /// returning null, so a missing resource surfaces at once.
            /// </summary>
            public static string AidedResponseHeader() { string value = _rm.GetString("AidedResponseHeader"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: AidedResponseHeader"); return value; }
            public static string AidedGainHeader() { string value = _rm.GetString("AidedGainHeader"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: AidedGainHeader"); return value; }
            public static string InsertionGainHeader() { string value = _rm.GetString("InsertionGainHeader"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: InsertionGainHeader"); return value; }
            public static string TableHeader() { string value = _rm.GetString("TableHeader"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: TableHeader"); return value; }
            public static string HTL_SPL() { string value = _rm.GetString("HTL_SPL"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: HTL_SPL"); return value; }
            public static string UCL_SPL() { string value = _rm.GetString("UCL_SPL"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: UCL_SPL"); return value; }
            public static string HTL_HL() { string value = _rm.GetString("HTL_HL"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: HTL_HL"); return value; }
            public static string UCL_HL() { string value = _rm.GetString("UCL_HL"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: UCL_HL"); return value; }
            public static string RECD() { string value = _rm.GetString("RECD"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: RECD"); return value; }
            public static string Target() { string value = _rm.GetString("Target"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: Target"); return value; }
            public static string Curve() { string value = _rm.GetString("Curve"); if (value == null) throw new InvalidOperationException("Could not find string resource with key: Curve"); return value; }
            /// <summary>
            /// The template is formatted with p0. For example, with the default text and Scale.SPL
            /// (an enum formats as its member name), the result reads "Note: Information that is
            /// originally in dB SPL is not shown".
            /// </summary>
            public static string DataScaleConversionErrorMessage(object p0) { string template = _rm.GetString("DataScaleConversionErrorMessage"); if (template == null) throw new InvalidOperationException("Could not find string resource with key: DataScaleConversionErrorMessage"); return string.Format(template, p0); }
        }
        #endregion

        /// <summary>
        /// Fixed sizing values reported to the report layout; none of them depend on content.
        /// </summary>
        public double MinWidth
        {
            get { return 150; }
        }

        public double MinHeight
        {
            get { return 150; }
        }

        public double OriginalWidth
        {
            get { return 360; }
        }

        public double OriginalHeight
        {
            get { return 250; }
        }

        /// <summary>
        /// Assigned only in Initialize, and only when GlobalConfiguration is available.
        /// </summary>
        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>("HeaderBackground"); }
            private set { SetValue("HeaderBackground", value); }
        }

        /// <summary>
        /// A new Guid is created per instance in the constructor, so no two elements share an ID.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public string DisplayName
        {
            // Unlike Header, this always uses the aided-response text, whatever the response type
            // or ear.
            get { return Lang.AidedResponseHeader() + " " + Lang.TableHeader(); }
        }

        public string Header
        {
            get
            {
                // A stored header takes precedence. Because UpdateData always stores a non-empty
                // GetDisplayName result, the fallback below applies only before the first update.
                if (!string.IsNullOrEmpty(GetValue<string>("Header")))
                {
                    return GetValue<string>("Header");
                }
                return GetDefaultDisplayName();
            }
            private set { SetValue("Header", value); }
        }

        private string GetDefaultDisplayName()
        {
            // The default uses the aided-gain text and the ear name, without the fitting-mode
            // suffix.
            return string.Format("{0} {1} {2}", Lang.AidedGainHeader(), Lang.TableHeader(), _earResourceProvider.GetString(EarState));
        }

        /// <summary>
        /// Chooses HL or SPL for the threshold and limit row headers, and decides which direction
        /// the level conversions run.
        /// </summary>
        private Scale ScaleValue { get; set; }

        /// <summary>
        /// Cleared at the start of each UpdateData and set whenever a level conversion returns
        /// null; if several conversions fail, the last one's message is kept.
        /// </summary>
        public string ErrorMessage
        {
            get { return GetValue<string>("ErrorMessage"); }
            private set { SetValue("ErrorMessage", value); }
        }

        /// <summary>
        /// A new collection is assigned on every UpdateData, so values from earlier updates never
        /// carry over.
        /// </summary>
        public ObservableCollection<RemDataTableRowViewModel> RemDataRowCollection
        {
            get { return GetValue<ObservableCollection<RemDataTableRowViewModel>>("RemDataRowCollection"); }
            private set { SetValue("RemDataRowCollection", value); }
        }

        /// <summary>
        /// Registers handlers for seven event types, then loads the configuration that
        /// ParseSettings reads. The repository is passed to the base class, and the base's
        /// ConfigurationRepository is used for the lookup.
        /// </summary>
        public RemDataTableViewModel(IGUIMessenger messenger, ICurrentRearController<RearLId> currentRearLeftController, ICurrentRearController<RearRId> currentRearRightController, IHlSplConversionProvider splConversion, IReferencedAudiogramSupplier referencedAudiogramSupplier, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
            : base(configurationRepository, logger)
        {
            InstanceId = Guid.NewGuid();
            _currentRearControllerLeft = currentRearLeftController;
            _currentRearControllerRight = currentRearRightController;
            _splConversion = splConversion;
            _referencedAudiogramSupplier = referencedAudiogramSupplier;
            _logger = logger;
            _messenger = messenger;
            // The left and right handlers each compare controller IDs, so events from other
            // controllers of the same side are ignored.
            _messenger.Register<CurrentRearChangedEvent<RearLId>>(this, CurrentRearLeftChanged);
            _messenger.Register<CurrentRearChangedEvent<RearRId>>(this, CurrentRearRightChanged);
            _messenger.Register<ScaleConfigurationUpdatedEvent<RearConfigurationId>>(this, ScaleUpdated);
            _messenger.Register<FittingModeUpdatedEvent<RearConfigurationId>>(this, FittingModeChanged);
            messenger.Register<HlSplConversionChangedEvent>(this, HlSplConversionChanged);
            messenger.Register<ReferencedAudiogramChangedEvent>(this, ReferencedAudiogramChanged);
            messenger.Register<CurveColorChangedEvent<RearConfigurationId>>(this, CurveColorChangedEvent);
            InitalizeRearConfiguration();
        }

        private void CurveColorChangedEvent(CurveColorChangedEvent<RearConfigurationId> obj)
        {
            // Colour changes from the configuration apply only in WYSWYG mode; otherwise the
            // colours stay as read from _settings.
            if (!UseWyswygSettings)
                return;
            ParseCurveColorSettings();
            UpdateData();
        }

        private void ReferencedAudiogramChanged(ReferencedAudiogramChangedEvent obj)
        {
            // Rebuilds for every referenced-audiogram change, without checking which test or ear
            // it belongs to.
            UpdateData();
        }

        private void HlSplConversionChanged(HlSplConversionChangedEvent ev)
        {
            // Conversion changes for the other ear leave the table untouched.
            if (ev.AffectedEar == EarState)
            {
                UpdateData();
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            if (GlobalConfiguration != null)
            {
                HeaderBackground = new SolidColorBrush(GlobalConfiguration.ReportElement.HeaderBackground);
            }
            // Shares the parse-and-rebuild path that later settings changes use.
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // The order matters: the settings are stored, then parsed into the fields UpdateData
            // reads, and only then is the table rebuilt.
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        private void InitalizeRearConfiguration()
        {
            // The as cast yields null if the stored configuration is not an IRearConfiguration;
            // ParseSettings then falls back to _settings for scale, fitting mode and colours.
            _rearConfiguration = ConfigurationRepository.GetConfiguration(RearConfigurationId.UniqueId) as IRearConfiguration;
        }

        private void FittingModeChanged(FittingModeUpdatedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
                return;
            // The event's fitting mode replaces the current one only in WYSWYG mode, and the table
            // is rebuilt to show measurements for that mode.
            ParseFittingMode(obj.FittingMode);
            UpdateData();
        }

        private void ScaleUpdated(ScaleConfigurationUpdatedEvent<RearConfigurationId> ev)
        {
            if (!UseWyswygSettings)
                return;
            ParseScale(ev.Scale);
            UpdateData();
        }

        private void ParseScale(Scale? scale)
        {
            // The supplied value wins only when WYSWYG mode is on and a value is present;
            // otherwise the saved element setting is used. For example, with WYSWYG off, the saved
            // scale applies even if the configuration says HL.
            ScaleValue = UseWyswygSettings && scale.HasValue ? scale.Value : PmmExtensions.ParseEnumSetting<Scale>(REM_DATA_TABLE_SCALE, _settings);
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            // Same rule as ParseScale. With WYSWYG on but a null fitting mode, the saved setting
            // is used.
            CurrentFittingMode = UseWyswygSettings && fittingMode.HasValue ? fittingMode.Value : PmmExtensions.ParseEnumSetting<FittingMode>(REM_DATA_TABLE_FITTING_MODE_KEY, _settings);
        }

        /// <summary>
        /// Builds 13 rows. For k from 0 to 4, row 2k is "Target k+1" and row 2k+1 is "Curve k+1";
        /// row 10 holds thresholds, row 11 holds limits and row 12 holds RECD. Each cell starts as
        /// NaN. The HTL and UCL headers read ScaleValue, so ParseScale must already have run.
        /// </summary>
        private void InitializeRemDataTable()
        {
            RemDataRowCollection = new ObservableCollection<RemDataTableRowViewModel>();
            for (int i = 1; i <= 5; i++)
            {
                RemDataRowCollection.Add(new RemDataTableRowViewModel
                {
                    DataValues = new ObservableCollection<FrequencyDataViewModel>(GetDefaultFrequency()),
                    RowHeader = string.Format("{0} {1}", Lang.Target(), i)
                });
                RemDataRowCollection.Add(new RemDataTableRowViewModel
                {
                    DataValues = new ObservableCollection<FrequencyDataViewModel>(GetDefaultFrequency()),
                    RowHeader = string.Format("{0} {1}", Lang.Curve(), i)
                });
            }
            // Row 10, filled by AddHTLData.
            RemDataRowCollection.Add(new RemDataTableRowViewModel
            {
                DataValues = new ObservableCollection<FrequencyDataViewModel>(GetDefaultFrequency()),
                RowHeader = ScaleValue == Scale.HL ? Lang.HTL_HL() : Lang.HTL_SPL()
            });
            // Row 11, filled by AddUCLData.
            RemDataRowCollection.Add(new RemDataTableRowViewModel
            {
                DataValues = new ObservableCollection<FrequencyDataViewModel>(GetDefaultFrequency()),
                RowHeader = ScaleValue == Scale.HL ? Lang.UCL_HL() : Lang.UCL_SPL()
            });
            // Row 12, filled by AddAppliedRECDData.
            RemDataRowCollection.Add(new RemDataTableRowViewModel
            {
                DataValues = new ObservableCollection<FrequencyDataViewModel>(GetDefaultFrequency()),
                RowHeader = Lang.RECD()
            });
        }

        private void CurrentRearRightChanged(CurrentRearChangedEvent<RearRId> obj)
        {
            // Only events from the controller injected for the right side trigger a rebuild.
            if (_currentRearControllerRight.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentRearLeftChanged(CurrentRearChangedEvent<RearLId> obj)
        {
            if (_currentRearControllerLeft.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        protected override void ParseSettings()
        {
            // The ear, response type and show-if-content flag always come from _settings. Scale
            // and fitting mode prefer the configuration in WYSWYG mode, and colours are parsed
            // last.
            EarState = PmmExtensions.ParseEnumSetting<Ear>(REM_DATA_TABLE_EAR_SETTING_KEY, _settings);
            ResponseType = PmmExtensions.ParseEnumSetting<ViewModes>(REM_DATA_TABLE_TARGETTYPE_KEY, _settings);
            ShowIfContent = PmmExtensions.GetBoolSettingValue(SHOWIFCONTENT_KEY, _settings);
            ParseScale(_rearConfiguration?.Scale);
            ParseFittingMode(_rearConfiguration?.FittingMode);
            ParseCurveColorSettings();
        }

        protected override void UpdateData()
        {
            // Error, header and table are reset before any data is read, so a test that has
            // disappeared leaves an empty table rather than stale values.
            ErrorMessage = string.Empty;
            Header = GetDisplayName();
            InitializeRemDataTable();
            var currentTest = GetCurrentTest();
            // With no current test, every cell stays NaN, but visibility is still evaluated so the
            // element can hide itself in print mode.
            if (currentTest == null)
            {
                EnsureElementConditionalVisibility();
                return;
            }
            // The three fill steps write to separate rows: 0–9, then 10–11, then 12.
            AddMeasurements(currentTest);
            AddReferenceAudiogramData(currentTest.ReferencedAudiogramDataId);
            AddAppliedRECDData(currentTest);
            EnsureElementConditionalVisibility();
        }

        protected override void EnsureElementConditionalVisibility()
        {
            // The element hides only in print mode with ShowIfContent set and every row empty; in
            // every other case it stays visible.
            if (ShowIfContent && IsPrintMode)
            {
                if (RemDataRowCollection.Any(model => !model.IsEmpty()))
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

        private RearTest GetCurrentTest()
        {
            RearTest currentTest = null;
            // Any EarState other than Left or Right, or a missing controller, leaves the test
            // null.
            if (EarState == Ear.Left && _currentRearControllerLeft != null)
            {
                currentTest = _currentRearControllerLeft.CurrentRearData;
            }
            else if (EarState == Ear.Right && _currentRearControllerRight != null)
            {
                currentTest = _currentRearControllerRight.CurrentRearData;
            }
            return currentTest;
        }

        private void AddMeasurements(RearTest currentRearTest)
        {
            // Unaided points are loaded only for insertion gain; other modes pass an empty list
            // that is never read.
            IEnumerable<MeasurementPoint> measPointIg = new List<MeasurementPoint>();
            if (ResponseType == ViewModes.IG)
            {
                measPointIg = GetUnaidedMeasurementPoints(currentRearTest);
            }

            // Only measurements taken in the current fitting mode are shown.
            foreach (var rearMeasurement in currentRearTest.Measurements.Where(f => f.Conditions.FittingMode == CurrentFittingMode))
            {
                var targetPoints = GetCurrentTargetPoints(rearMeasurement);
                var measurementPoints = GetMeasurementPoints(rearMeasurement.Curve, measPointIg);
                // A curve ID from 0 to 4 maps to its pair of rows. For example, CurveId 2 writes
                // its target to row 4 ("Target 3") and its measurement to row 5 ("Curve 3").
                var curveIdIndex = rearMeasurement.CurveId * 2;
                if (targetPoints != null)
                    UpdateRemDataRowCollection(targetPoints, curveIdIndex);
                if (measurementPoints != null)
                    UpdateRemDataRowCollection(measurementPoints, curveIdIndex + 1);
                // Colours are applied even when both point sets are null, so a measured curve's
                // rows get coloured regardless.
                UpdateCurveColors(rearMeasurement.CurveId);
            }
        }

        private IEnumerable<CurvePoint> GetMeasurementPoints(IEnumerable<MeasurementPoint> measPoints, IEnumerable<MeasurementPoint> unAdidedMeasurementPoints)
        {
            IEnumerable<CurvePoint> newCurve = new List<CurvePoint>();
            // AR uses the measured points as they are, AG converts them to gain, and IG subtracts
            // the unaided response; an unknown mode returns null, so the caller leaves the row
            // empty.
            switch (ResponseType)
            {
                case ViewModes.AR:
                    newCurve = measPoints.ToCurvePoint();
                    break;
                case ViewModes.AG:
                    newCurve = ToGainCurvePoints(measPoints);
                    break;
                case ViewModes.IG:
                    newCurve = ToInsertionGainCurvePoints(measPoints, unAdidedMeasurementPoints);
                    break;
                default:
                    return null;
            }
            // Resamples the converted curve onto the nine table frequencies.
            return GetSpecificCurvePoints(newCurve);
        }

        private IEnumerable<CurvePoint> GetCurrentTargetPoints(RearMeasurement rearMeasurement)
        {
            IEnumerable<TargetCurvePoint> targetPoints;
            // Picks the target curve that matches the response type. An unknown mode or a missing
            // curve gives null, which ToCurvePoints passes through, so the target row is skipped.
            switch (ResponseType)
            {
                case ViewModes.IG:
                    targetPoints = rearMeasurement.IgTargetCurve;
                    break;

                case ViewModes.AG:
                    targetPoints = rearMeasurement.AgTargetCurve;
                    break;

                case ViewModes.AR:
                    targetPoints = rearMeasurement.ArTargetCurve;
                    break;

                default:
                    targetPoints = null;
                    break;
            }
            var target = ToCurvePoints(targetPoints);
            return target == null ? null : GetSpecificCurvePoints(target);
        }

        private List<MeasurementPoint> GetUnaidedMeasurementPoints(RearTest currentRearTest)
        {
            List<MeasurementPoint> measPointIg = new List<MeasurementPoint>();
            // Copies the applied unaided curve into a new list and returns an empty list when the
            // test or curve is absent.
            if (currentRearTest != null && currentRearTest.AppliedReugCurve != null)
            {
                measPointIg.AddRange(currentRearTest.AppliedReugCurve);
            }
            return measPointIg;
        }

        private void UpdateCurveColors(int curveColorIndex)
        {
            // Guards the direct row indexing below.
            if (RemDataRowCollection == null || RemDataRowCollection.Count <= 0)
            {
                return;
            }

            // Uses the same curve-ID-to-row mapping as AddMeasurements, so the target and curve
            // rows share one colour.
            var index = curveColorIndex * 2;
            RemDataRowCollection[index].CurveColor = new SolidColorBrush(_curveColors[(Curves)curveColorIndex]);
            RemDataRowCollection[index + 1].CurveColor = new SolidColorBrush(_curveColors[(Curves)curveColorIndex]);

            // Header text is black on colours with perceived brightness above 170 and white
            // otherwise, keeping the label readable on its curve colour.
            if (_curveColors[(Curves)curveColorIndex].GetPerceivedBrightness() > 170)
            {
                RemDataRowCollection[index].RowHeaderColor = new SolidColorBrush(Colors.Black);
                RemDataRowCollection[index + 1].RowHeaderColor = new SolidColorBrush(Colors.Black);
            }
            else
            {
                RemDataRowCollection[index].RowHeaderColor = new SolidColorBrush(Colors.White);
                RemDataRowCollection[index + 1].RowHeaderColor = new SolidColorBrush(Colors.White);
            }
        }

        private void ParseCurveColorSettings()
        {
            // Reads one hex colour setting per curve; the five settings map to Curve1 through
            // Curve5.
            var curve1 = _settings.GetColorSetting("RearCurve1Color");
            var curve2 = _settings.GetColorSetting("RearCurve2Color");
            var curve3 = _settings.GetColorSetting("RearCurve3Color");
            var curve4 = _settings.GetColorSetting("RearCurve4Color");
            var curve5 = _settings.GetColorSetting("RearCurve5Color");
            var newColorsSetis = new CurveColors {
                { Curves.Curve1, ColorConverterUtility.GetColorFromHexValue(curve1, true) },
                { Curves.Curve2, ColorConverterUtility.GetColorFromHexValue(curve2, true) },
                { Curves.Curve3, ColorConverterUtility.GetColorFromHexValue(curve3, true) },
                { Curves.Curve4, ColorConverterUtility.GetColorFromHexValue(curve4, true) },
                { Curves.Curve5, ColorConverterUtility.GetColorFromHexValue(curve5, true) }
            };
            // Passes both the configuration colours and the settings colours, with the WYSWYG
            // flag, to GetPreferredValue, which picks the set used.
            _curveColors = PmmConfiguration.GetPreferredValue(_rearConfiguration?.CurveColors, newColorsSetis, UseWyswygSettings);
        }

        private void UpdateRemDataRowCollection(IEnumerable<CurvePoint> curvePoints, int curveId)
        {
            // Only the aided response is converted, and only when HL is requested; gain values are
            // written as they are. If conversion fails, the error is recorded and this row stays
            // NaN.
            if (ResponseType == ViewModes.AR && ScaleValue == Scale.HL)
            {
                curvePoints = _splConversion.Spl2Hl(curvePoints, EarState, CurrentFittingMode);
                if (curvePoints == null)
                {
                    ErrorMessage = Lang.DataScaleConversionErrorMessage(Scale.SPL);
                    return;
                }
            }

            // Fills the nine cells of one row, matching by frequency.
            for (var i = 0; i < frequencies.Length; i++)
            {
                UpdateCellValue(curvePoints, curveId, i);
            }
        }

        private void UpdateCellValue(IEnumerable<CurvePoint> curvePoints, int curveId, int index)
        {
            // An exact frequency match is rounded half away from zero (2.5 gives 3). Otherwise the
            // value is interpolated and rounded with Math.Round's default to-even rule (2.5 gives
            // 2). A zero frequency in the match result is treated as no match.
            var vmElementTarget = RemDataRowCollection[curveId].DataValues[index];
            var measurementPoint = curvePoints.FirstOrDefault(x => x.Frequency == vmElementTarget.Frequency);
            if (!measurementPoint.Frequency.Equals(0))
            {
                vmElementTarget.Value = Math.Round(measurementPoint.Level, MidpointRounding.AwayFromZero);
            }
            else
            {
                vmElementTarget.Value = Math.Round(vmElementTarget.Frequency.Interpolate(curvePoints));
            }
        }

        /// <summary>
        /// Returns exactly one point per table frequency, taking the level where the curve has that
        /// frequency and interpolating otherwise. Because of this, UpdateCellValue normally finds
        /// exact matches unless a conversion changed the frequencies. SingleOrDefault throws if the
        /// curve holds two points at the same table frequency.
        /// </summary>
        private IEnumerable<CurvePoint> GetSpecificCurvePoints(IEnumerable<CurvePoint> curvePoints)
        {
            var measurementStandards = new List<CurvePoint>();

            foreach (var frequency in frequencies)
            {
                if (curvePoints.Any(x => x.Frequency == frequency))
                {
                    measurementStandards.Add(new CurvePoint(frequency, curvePoints.SingleOrDefault(x => x.Frequency == frequency).Level));
                }
                else
                {
                    var item = ((double)frequency).Interpolate(curvePoints);
                    measurementStandards.Add(new CurvePoint(frequency, item));
                }
            }
            return measurementStandards;
        }

        private void AddReferenceAudiogramData(DateTime? referencedAudiogramDataId)
        {
            Tone currentAudiogramData = null;
            // The audiogram is looked up only when the test references one and a supplier was
            // injected; otherwise rows 10 and 11 stay NaN.
            if (referencedAudiogramDataId != null && _referencedAudiogramSupplier != null)
            {
                currentAudiogramData = _referencedAudiogramSupplier.GetReferencedAudiogram(referencedAudiogramDataId);
            }

            if (currentAudiogramData != null)
            {
                AddHTLData(currentAudiogramData);
                AddUCLData(currentAudiogramData);
            }
        }

        private void AddHTLData(Tone currentAudiogramData)
        {
            var fCount = frequencies.Length;
            // Maps the element's Ear value onto the Ears type that AudiogramUtility expects.
            var currentEar = EarState == Ear.Left ? Ears.Left : Ears.Right;
            var htl = AudiogramUtility.GetHtlFromAudiogram(currentAudiogramData, currentEar);
            if (htl == null) return;
            var points = ToCurvePoints(htl.Points);
            // Audiogram levels are converted only for the SPL scale; on failure, the message names
            // HL as the source scale and row 10 stays NaN.
            if (ScaleValue == Scale.SPL)
            {
                points = _splConversion.Hl2Spl(points, EarState, CurrentFittingMode, IntermediatePoints.OnlyFrequenciesIncluded);
                if (points == null)
                {
                    ErrorMessage = Lang.DataScaleConversionErrorMessage(Scale.HL);
                    return;
                }
            }
            // Unlike the measurement rows, no interpolation happens here. A frequency missing from
            // the audiogram, for example 750 Hz, leaves that cell NaN.
            for (int j = 0; j < fCount; j++)
            {
                foreach (var curvePoint in points)
                {
                    if (curvePoint.Frequency == RemDataRowCollection[10].DataValues[j].Frequency)
                    {
                        RemDataRowCollection[10].DataValues.ElementAt(j).Value = Math.Round(curvePoint.Level);
                    }
                }
            }
        }

        private void AddUCLData(Tone currentAudiogramData)
        {
            var currentEar = EarState == Ear.Left ? Ears.Left : Ears.Right;
            var ucl = AudiogramUtility.GetUclFromAudiogram(currentAudiogramData, currentEar);
            if (ucl == null) return;
            var points = ToCurvePoints(ucl.Points);
            // Same conversion and failure rule as for thresholds, writing to row 11.
            if (ScaleValue == Scale.SPL)
            {
                points = _splConversion.Hl2Spl(points, EarState, CurrentFittingMode, IntermediatePoints.OnlyFrequenciesIncluded);
                if (points == null)
                {
                    ErrorMessage = Lang.DataScaleConversionErrorMessage(Scale.HL);
                    return;
                }
            }
            // Only exact frequency matches are written.
            for (var j = 0; j < frequencies.Length; j++)
            {
                foreach (var curvePoint in points)
                {
                    if (curvePoint.Frequency == RemDataRowCollection[11].DataValues[j].Frequency)
                    {
                        RemDataRowCollection[11].DataValues.ElementAt(j).Value = Math.Round(curvePoint.Level);
                    }
                }
            }
        }

        private void AddAppliedRECDData(RearTest currentMeasurement)
        {
            // Without an applied RECD curve, row 12 stays NaN.
            if (currentMeasurement.AppliedRecdCurve == null)
            {
                return;
            }

            for (var i = 0; i < frequencies.Length; i++)
            {
                var vmElementCurve = RemDataRowCollection[12].DataValues.ElementAt(i);
                var measurementCurve = currentMeasurement.AppliedRecdCurve.FirstOrDefault(x => x.Frequency == vmElementCurve.Frequency);
                // An exact match uses the point's Output, rounded half away from zero. Otherwise
                // the value is interpolated across the whole RECD curve and rounded to even.
                if (measurementCurve != null)
                {
                    vmElementCurve.Value = Math.Round(measurementCurve.Output, MidpointRounding.AwayFromZero);
                }
                else
                {
                    vmElementCurve.Value = Math.Round(vmElementCurve.Frequency.Interpolate(currentMeasurement.AppliedRecdCurve.ToCurvePoint()));
                }
            }
        }

        /// <summary>
        /// Returns null for null input, not an empty list, so callers can tell a missing curve from
        /// an empty one. Each point takes its frequency and its intensity level.
        /// </summary>
        protected IEnumerable<CurvePoint> ToCurvePoints(IEnumerable<TonePoint> points)
        {
            List<CurvePoint> output = null;

            if (points != null)
            {
                output = new List<CurvePoint>();
                foreach (var tonePoint in points)
                {
                    output.Add(new CurvePoint(tonePoint.Frequency, tonePoint.Intensity.Level));
                }
            }
            return output;
        }

        /// <summary>
        /// Same null-preserving conversion, here reading target frequency and target value.
        /// </summary>
        protected IEnumerable<CurvePoint> ToCurvePoints(IEnumerable<TargetCurvePoint> points)
        {
            List<CurvePoint> output = null;
            if (points != null)
            {
                output = new List<CurvePoint>();
                foreach (var tonePoint in points)
                {
                    output.Add(new CurvePoint(tonePoint.TargetFreq, tonePoint.TargetValue));
                }
            }
            return output;
        }

        /// <summary>
        /// For each aided point, insertion gain is Output − Input − the unaided Output at the same
        /// frequency. For example, output 95, input 65 and unaided 12 give 18. Points with no
        /// unaided match are logged and dropped, and GetSpecificCurvePoints later interpolates over
        /// the gap.
        /// </summary>
        private IEnumerable<CurvePoint> ToInsertionGainCurvePoints(IEnumerable<MeasurementPoint> points, IEnumerable<MeasurementPoint> unAidedMeasurementPoints)
        {
            List<CurvePoint> result = null;

            if (points != null)
            {
                result = new List<CurvePoint>();
                foreach (var point in points)
                {
                    var unAidedPoint = unAidedMeasurementPoints.FirstOrDefault((u) => u.Frequency == point.Frequency);
                    if (unAidedPoint != null)
                    {
                        result.Add(new CurvePoint(point.Frequency, point.Output - point.Input - unAidedPoint.Output));
                    }
                    else
                    {
                        Logger.WriteError(string.Format("value of {0}:frequency not present in unAided measurement", point.Frequency));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a new set of nine cells in frequencies order on each call, so rows never share
        /// cell objects. NaN marks a cell as empty.
        /// </summary>
        private IEnumerable<FrequencyDataViewModel> GetDefaultFrequency() => new ObservableCollection<FrequencyDataViewModel>
            {
                new FrequencyDataViewModel(frequencies[0], double.NaN),
                new FrequencyDataViewModel(frequencies[1], double.NaN),
                new FrequencyDataViewModel(frequencies[2], double.NaN),
                new FrequencyDataViewModel(frequencies[3], double.NaN),
                new FrequencyDataViewModel(frequencies[4], double.NaN),
                new FrequencyDataViewModel(frequencies[5], double.NaN),
                new FrequencyDataViewModel(frequencies[6], double.NaN),
                new FrequencyDataViewModel(frequencies[7], double.NaN),
                new FrequencyDataViewModel(frequencies[8], double.NaN),
            };

        /// <summary>
        /// Builds for example "Aided Gain Table &lt;ear name&gt; (2cc)" for AG in 2cc coupler
        /// fitting mode. An unknown response type leaves typeString empty, so the header begins
        /// with a space.
        /// </summary>
        private string GetDisplayName()
        {
            string typeString = string.Empty;
            switch (ResponseType)
            {
                case ViewModes.AR:
                    typeString = Lang.AidedResponseHeader();
                    break;

                case ViewModes.AG:
                    typeString = Lang.AidedGainHeader();
                    break;

                case ViewModes.IG:
                    typeString = Lang.InsertionGainHeader();
                    break;
            }

            var fittingString = string.Empty;
            if (CurrentFittingMode == FittingMode.FitWith2Ccoupler)
            {
                fittingString = " (2cc)";
            }
            return $"{typeString} {Lang.TableHeader()} {_earResourceProvider.GetString(EarState)}{fittingString}";
        }
    }
}
