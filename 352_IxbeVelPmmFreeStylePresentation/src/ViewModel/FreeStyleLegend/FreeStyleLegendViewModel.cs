/*
 * Builds the rows and header of a report legend for one ear's free-style test. Settings and
 * messenger events both update the shared colour, visibility, fitting-mode and weighting state
 * through the Parse methods, then call UpdateData. UpdateData rebuilds the header, refills the
 * rows and decides whether the element hides. The current test comes from the left or right
 * controller according to EarState, and only measurements in the current fitting mode are shown.
 * With F2BSetting on, curves are shown as three pairs; otherwise each curve gets its own row in a
 * table of six. Initialize must run first, because it creates the row collection and supplies the
 * settings object that every Parse method reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.SymbolProvider;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend
{
    /// <summary>
    /// Registers the view resource and the interface this class is resolved as, and declares the
    /// Name, Left and Right texts whose keys the nested Lang class reads back.
    /// </summary>
    [RegisterResource(@"ViewModel\FreeStyleLegend\Resource.xaml")]
    [RegisterType(typeof(IFreeStyleLegendViewModel))]
    [GenerateLangText("Name", "Free Style Legend")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    public class FreeStyleLegendViewModel : FreeStyleElementViewModelBase, IFreeStyleLegendViewModel
    {
        /// <summary>
        /// This is a field, not a constant: ParseSettings sets it to 80 for the three-row layout
        /// and 128 for the six-row layout, and OriginalHeight reports whichever value was set last.
        /// </summary>
        private double DEFAULT_HEIGHT = 80;
        /// <summary>
        /// Report setting key read by ParseSettings to choose between the paired three-row layout
        /// and the six-row layout.
        /// </summary>
        public const string F2BSetting_KEY = "F2BSettingKey";
        private const double MIN_HEIGHT = 60;
        private const double MIN_WIDTH = 260;
        private const double DEFAULT_WIDTH = 318;
        /// <summary>
        /// Upper bound on row index in UpdateSixRowsData, so only curve ids 0 to 5 can land in a
        /// row.
        /// </summary>
        private const int DEFAULT_SIX_ROWS = 6;
        /// <summary>
        /// Colour per curve, indexed by casting a measurement's CurveId to Curves; replaced whole
        /// by ParseCurveColorSettings.
        /// </summary>
        private ICurveColors _curveColors;
        /// <summary>
        /// Per-curve visibility for the current ear; a hidden curve keeps its values but gets a
        /// transparent symbol.
        /// </summary>
        private ICurveVisibility _curveVisibility;
        private ReportElementSettingsVO _settings;
        private ICurrentFreeStyleController<FreeStyleLId> _currentFreeStyleControllerLeft;
        private ICurrentFreeStyleController<FreeStyleRId> _currentFreeStyleControllerRight;
        /// <summary>
        /// Only the AWeighted value changes the output, sending six-row mode through AddAScaleData.
        /// </summary>
        private FrequencyWeighting? _frequencyWeighting;
        public ICurveVisibility CurveVisibility => _curveVisibility;

        public ICurveColors CurveColors => _curveColors;

        public string DisplayName
        {
            get
            {
                return Lang.Name();
            }
        }

        /// <summary>
        /// Set by UpdateHeaderText to "(2cc)" in Ear2cc fitting mode and to an empty string
        /// otherwise; it is also appended to HeaderText.
        /// </summary>
        public string CouplerText
        {
            get
            {
                return GetValue<string>("CouplerText");
            }
            private set
            {
                SetValue("CouplerText", value);
            }
        }

        /// <summary>
        /// True selects three paired rows with RMS differences, false selects six per-curve rows;
        /// CanHideElement also uses it to pick which emptiness test applies.
        /// </summary>
        public bool F2BSetting
        {
            get
            {
                return GetValue<bool>("F2BSetting");
            }
            set
            {
                SetValue("F2BSetting", value);
            }
        }

        public string HeaderText
        {
            get
            {
                return GetValue<string>("HeaderText");
            }
            set
            {
                SetValue("HeaderText", value);
            }
        }

        /// <summary>
        /// A new Guid is generated on every Initialize call, so re-initialising gives the element a
        /// new id.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public double MinHeight { get { return MIN_HEIGHT; } }
        public double MinWidth { get { return MIN_WIDTH; } }
        /// <summary>
        /// Follows DEFAULT_HEIGHT, so the reported height changes after ParseSettings switches
        /// layout.
        /// </summary>
        public double OriginalHeight { get { return DEFAULT_HEIGHT; } }
        public double OriginalWidth { get { return DEFAULT_WIDTH; } }

        /// <summary>
        /// Rows are overwritten by index, so AddFreeStyleData must add the placeholder rows before
        /// any row can be filled.
        /// </summary>
        public ObservableCollection<LegendRowItem> FreeStyLegendRowItems { get { return GetValue<ObservableCollection<LegendRowItem>>("FreeStyLegendRowItems"); }
            private set
            {
                SetValue("FreeStyLegendRowItems", value);
            }
        }

        /// <summary>
        /// Keeps both controllers for GetCurrentTest and subscribes six handlers. Each handler
        /// re-parses only its own piece of state and then calls UpdateData.
        /// </summary>
        public FreeStyleLegendViewModel(IGUIMessenger messenger, ICurrentFreeStyleController<FreeStyleLId> currentFreeStyleControllerLeft,
            ICurrentFreeStyleController<FreeStyleRId> currentFreeStyleControllerRight, IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            ILogger logger) : base(configurationRepository, logger)
        {
            _currentFreeStyleControllerLeft = currentFreeStyleControllerLeft;
            _currentFreeStyleControllerRight = currentFreeStyleControllerRight;
            messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleLId>>(this, CurrentLeftFreeStyleChangedEvent);
            messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleRId>>(this, CurrentRightFreeStyleChangedEvent);
            messenger.Register<FittingModeUpdatedEvent<FreeStyleConfigurationId>>(this, FittingModeChangedEventHanlder);
            messenger.Register<FrequencyWeightingUpdatedEvent>(this, FrequencyWeightingChangedEventHandler);
            messenger.Register<CurveColorChangedEvent<FreeStyleConfigurationId>>(this, CurveColorChangedEventHandler);
            messenger.Register<CurveVisibilityChangedEvent<FreeStyleConfigurationId>>(this, CurveVisibilityChangedEventHandler);
        }

        /// <summary>
        /// Order matters: the collection must exist before SettingsUpdated, because UpdateData
        /// clears and refills it.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            InstanceId = Guid.NewGuid();
            FreeStyLegendRowItems = new ObservableCollection<LegendRowItem>();
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Rows are rebuilt before EnsureElementConditionalVisibility because the hide decision
        /// inspects the freshly filled rows.
        /// </summary>
        protected override void UpdateData()
        {
            UpdateHeaderText();
            AddFreeStyleData(GetCurrentTest());
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// Returns null when EarState is neither Left nor Right, or when the matching controller or
        /// its data is null. AddFreeStyleData then leaves the existing rows untouched.
        /// </summary>
        private FreeStyleTest GetCurrentTest()
        {
            FreeStyleTest currentFreeStyleData = null;
            if (EarState == Ear.Left && _currentFreeStyleControllerLeft != null && _currentFreeStyleControllerLeft.CurrentFreeStyleData != null)
            {
                currentFreeStyleData = _currentFreeStyleControllerLeft.CurrentFreeStyleData;
            }
            else if (EarState == Ear.Right && _currentFreeStyleControllerRight != null && _currentFreeStyleControllerRight.CurrentFreeStyleData != null)
            {
                currentFreeStyleData = _currentFreeStyleControllerRight.CurrentFreeStyleData;
            }
            return currentFreeStyleData;
        }

        /// <summary>
        /// Placeholders labelled "1-2", "3-4" and "5-6" with no values, so pairs missing from the
        /// test still show an empty labelled row.
        /// </summary>
        private void SetDefaultThreeRows()
        {
            FreeStyLegendRowItems.Add(new LegendRowItem("1-2", null, null, null));
            FreeStyLegendRowItems.Add(new LegendRowItem("3-4", null, null, null));
            FreeStyLegendRowItems.Add(new LegendRowItem("5-6", null, null, null));
        }

        /// <summary>
        /// Placeholders numbered 1 to 6 with transparent symbols; UpdateSixRowsData replaces the
        /// rows for curves that are present.
        /// </summary>
        private void SetDefaultSixRows()
        {
            FreeStyLegendRowItems.Add(new LegendRowItem(1, Brushes.Transparent, null, null, null, null));
            FreeStyLegendRowItems.Add(new LegendRowItem(2, Brushes.Transparent, null, null, null, null));
            FreeStyLegendRowItems.Add(new LegendRowItem(3, Brushes.Transparent, null, null, null, null));
            FreeStyLegendRowItems.Add(new LegendRowItem(4, Brushes.Transparent, null, null, null, null));
            FreeStyLegendRowItems.Add(new LegendRowItem(5, Brushes.Transparent, null, null, null, null));
            FreeStyLegendRowItems.Add(new LegendRowItem(6, Brushes.Transparent, null, null, null, null));
        }

        /// <summary>
        /// Stores the new settings before parsing, since every Parse method reads _settings.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        /// <summary>
        /// Events from right controllers with a different ControllerId are ignored, so only this
        /// element's own controller triggers a refresh.
        /// </summary>
        private void CurrentRightFreeStyleChangedEvent(CurrentFreeStyleChangedEvent<FreeStyleRId> obj)
        {
            if (_currentFreeStyleControllerRight.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Same filtering as the right-side handler, applied to the left controller.
        /// </summary>
        private void CurrentLeftFreeStyleChangedEvent(CurrentFreeStyleChangedEvent<FreeStyleLId> obj)
        {
            if (_currentFreeStyleControllerLeft.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// The new mode goes through ParseFittingMode, so it only takes effect when
        /// UseWyswygSettings is on; otherwise the report setting still decides.
        /// </summary>
        private void FittingModeChangedEventHanlder(FittingModeUpdatedEvent<FreeStyleConfigurationId> obj)
        {
            ParseFittingMode(obj.FittingMode);
            UpdateData();
        }

        private void FrequencyWeightingChangedEventHandler(FrequencyWeightingUpdatedEvent obj)
        {
            ParseFrequencyWeighting(obj.FrequencyWeighting);
            UpdateData();
        }

        private void CurveColorChangedEventHandler(CurveColorChangedEvent<FreeStyleConfigurationId> obj)
        {
            ParseCurveColorSettings(obj.CurveColors);
            UpdateData();
        }

        /// <summary>
        /// Only the visibility list for this element's ear is applied. If EarState is neither side,
        /// the old visibility stays but the rows are still refreshed.
        /// </summary>
        private void CurveVisibilityChangedEventHandler(CurveVisibilityChangedEvent<FreeStyleConfigurationId> obj)
        {
            if (EarState == Ear.Left)
            {
                ParseCurveVisibilitySettings(obj.CurveVisibilityLeft);
            }
            else if (EarState == Ear.Right)
            {
                ParseCurveVisibilitySettings(obj.CurveVisibilityRight);
            }
            UpdateData();
        }

        /// <summary>
        /// For example, header "Response" on the left ear in Ear2cc mode gives "Response, Left
        /// (2cc)". In other modes the result keeps a trailing space, "Response, Left ".
        /// </summary>
        private void UpdateHeaderText()
        {
            CouplerText = CurrentFittingMode == FittingMode.Ear2cc ? "(2cc)" : string.Empty;
            HeaderText = _settings.GetTranslatableSetting("HeaderText");
            HeaderText = $"{HeaderText}, {(EarState == Ear.Left ? Lang.Left() : Lang.Right())} {CouplerText}";
        }
        /// <summary>
        /// A null test returns before Clear, so the previous rows stay visible rather than the
        /// legend going blank.
        /// </summary>
        private void AddFreeStyleData(FreeStyleTest test)
        {
            if (test == null)
            {
                return;
            }
            FreeStyLegendRowItems.Clear();
            // Measurements recorded in other fitting modes are dropped, so switching mode can
            // empty rows even when the test has data.
            var curveList = test.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode).ToList();
            if (F2BSetting)
            {
                SetDefaultThreeRows();
                UpdateThreeRowsData(curveList);
            }
            else
            {
                SetDefaultSixRows();
                UpdateSixRowsData(curveList);
            }
        }

        /// <summary>
        /// Each row shows the difference between two curves' RMS values, each truncated to one
        /// decimal before subtracting.
        /// </summary>
        private void UpdateThreeRowsData(List<FreeStyleMeasurement> curveList)
        {
            // A pair starts only at a curve with an even id. A curve with an odd id is read only
            // as the partner of the curve before it, wherever it sits in the list.
            for (int i = 0; i < curveList.Count; i++)
            {
                var current = curveList[i];
                if (current.CurveId % 2 != 0)
                {
                    continue;
                }
                // The partner is searched in the whole list, so pair members need not be adjacent;
                // without a partner, the placeholder row stays empty.
                var next = curveList.FirstOrDefault(x => x.CurveId == (current.CurveId + 1));
                if (next != null)
                {
                    var brushFirst = new SolidColorBrush(_curveColors[(Curves)current.CurveId]);
                    var brushSecond = new SolidColorBrush(_curveColors[(Curves)next.CurveId]);
                    var firstRms = PmmUtility.RMSCalculation(current.Curve);
                    var secondRms = PmmUtility.RMSCalculation(next.Curve);
                    // For example, RMS 65.47 and 62.19 truncate to 65.4 and 62.1; the difference
                    // of 3.3 rounds to 3, while a difference of 3.5 would round away from zero to
                    // 4.
                    var difference = Math.Round(Math.Truncate(firstRms * 10) / 10 - Math.Truncate(secondRms * 10) / 10, MidpointRounding.AwayFromZero);
                    // Curve ids 0, 2 and 4 map to rows 0, 1 and 2, matching the three
                    // placeholders.
                    int index = current.CurveId / 2;
                    // Symbols keep their colours if either curve of the pair is visible; only when
                    // both are hidden do they turn transparent, and the label and difference are
                    // still shown.
                    if (_curveVisibility[(Curves)current.CurveId] || _curveVisibility[(Curves)next.CurveId])
                    {
                        // Labels are 1-based: curve ids 0 and 1 produce "1-2".
                        FreeStyLegendRowItems[index] = new LegendRowItem($"{current.CurveId + 1}-{next.CurveId + 1}", difference, new CameraSymbolViewModel(brushFirst), new CameraSymbolViewModel(brushSecond));
                    }
                    else
                    {
                        FreeStyLegendRowItems[index] = new LegendRowItem($"{current.CurveId + 1}-{next.CurveId + 1}", difference, new CameraSymbolViewModel(Brushes.Transparent), new CameraSymbolViewModel(Brushes.Transparent));
                    }
                }
            }
        }

        /// <summary>
        /// The inner loop finds the row whose index equals CurveId, so curve 0 fills row 0 labelled
        /// 1. Ids outside 0 to 5 match no row and are skipped.
        /// </summary>
        private void UpdateSixRowsData(List<FreeStyleMeasurement> curveList)
        {
            foreach (var curve in curveList)
            {
                for (int i = 0; i < DEFAULT_SIX_ROWS; i++)
                {
                    if (i == curve.CurveId)
                    {
                        // A-weighted rows carry weighted RMS values instead of the measured signal
                        // level, so they are built separately.
                        if (_frequencyWeighting == FrequencyWeighting.AWeighted)
                        {
                            AddAScaleData(i, curve);
                            break;
                        }
                        var brush = new SolidColorBrush(_curveColors[(Curves)curve.CurveId]);
                        // A hidden curve still shows its SII value, requested level, measured
                        // level and stimulus file; only the symbol becomes transparent.
                        if (!_curveVisibility[(Curves)curve.CurveId])
                        {
                            FreeStyLegendRowItems[i] = new LegendRowItem(curve.CurveId + 1, Brushes.Transparent, Math.Round(curve.SiiValue, MidpointRounding.AwayFromZero),
                            curve.Conditions.RequestedSignalLevel, Math.Round(curve.MeasuredSignalLevel, MidpointRounding.AwayFromZero), curve.StimulusFile);
                            break;
                        }
                        FreeStyLegendRowItems[i] = new LegendRowItem(curve.CurveId + 1, brush, Math.Round(curve.SiiValue, MidpointRounding.AwayFromZero),
                            curve.Conditions.RequestedSignalLevel, Math.Round(curve.MeasuredSignalLevel, MidpointRounding.AwayFromZero), curve.StimulusFile);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Computes the weighted RMS of the measured curve and of the probe-mic dynamic curve,
        /// divides each by 10 and rounds away from zero, so a weighted RMS of 654 becomes 65.4 and
        /// then 65.
        /// </summary>
        private void AddAScaleData(int index, FreeStyleMeasurement meas)
        {
            var brush = new SolidColorBrush(_curveColors[(Curves)meas.CurveId]);
            var measMicdevCurveRms = Math.Round(FreeStyleUtility.GetWeigthtedRms(ConvertToCurvePoints(meas.Curve)) / 10, MidpointRounding.AwayFromZero);
            var probeCurveRms = Math.Round(FreeStyleUtility.GetWeigthtedRms(ConvertToCurvePoints(meas.ProbeMicDynamicCurve)) / 10, MidpointRounding.AwayFromZero);
            if (!_curveVisibility[(Curves)meas.CurveId])
            {
                FreeStyLegendRowItems[index] = new LegendRowItem(meas.CurveId + 1, Brushes.Transparent, Math.Round(meas.SiiValue, MidpointRounding.AwayFromZero),
                    meas.Conditions.RequestedSignalLevel, measMicdevCurveRms, probeCurveRms, meas.StimulusFile, true);
            }
            else
            {
                FreeStyLegendRowItems[index] = new LegendRowItem(meas.CurveId + 1, brush, Math.Round(meas.SiiValue, MidpointRounding.AwayFromZero),
                    meas.Conditions.RequestedSignalLevel, measMicdevCurveRms, probeCurveRms, meas.StimulusFile, true);
            }
        }

        /// <summary>
        /// Pairs each measurement point's frequency with its Output value for the weighted RMS
        /// helper.
        /// </summary>
        private IEnumerable<CurvePoint> ConvertToCurvePoints(IEnumerable<MeasurementPoint> measPoints)
        {
            var curvePoints = new List<CurvePoint>();
            foreach (var point in measPoints)
            {
                curvePoints.Add(new CurvePoint(point.Frequency, point.Output));
            }
            return curvePoints;
        }

        /// <summary>
        /// Uses each dynamic point's Peak value as the level, unlike the Output used for
        /// measurement points.
        /// </summary>
        private IEnumerable<CurvePoint> ConvertToCurvePoints(IEnumerable<DynamicCurvePoint> dynamicCurvePoints)
        {
            var curvePoints = new List<CurvePoint>();
            foreach (var point in dynamicCurvePoints)
            {
                curvePoints.Add(new CurvePoint(point.Frequency, point.Peak));
            }
            return curvePoints;
        }

        /// <summary>
        /// EarState is parsed before the visibility settings because it decides which side's list
        /// is used; here any state other than Left falls to the right-side list.
        /// </summary>
        protected override void ParseSettings()
        {
            F2BSetting = ParseBoolSetting(_settings, F2BSetting_KEY, false);
            EarState = ParseEarState(_settings, "EarState");
            ParseFittingMode(FreeStyleConfiguration?.FittingMode);
            ParseFrequencyWeighting(FreeStyleConfiguration?.FrequencyWeighting);
            ShowIfContent = ParseBoolSetting(_settings, "ShowIfContentKey", false);
            ParseCurveColorSettings(FreeStyleConfiguration?.CurveColors);
            if (EarState == Ear.Left)
            {
                ParseCurveVisibilitySettings(FreeStyleConfiguration?.CurveVisibilityLeft);
            }
            else
            {
                ParseCurveVisibilitySettings(FreeStyleConfiguration?.CurveVisibilityRight);
            }
            if (F2BSetting)
            {
                DEFAULT_HEIGHT = 80;
            }
            else
            {
                DEFAULT_HEIGHT = 128;
            }
        }

        /// <summary>
        /// Passes the configuration value, the FrequencyWeighting report setting and
        /// UseWyswygSettings to GetPreferredValue, which decides the result.
        /// </summary>
        private void ParseFrequencyWeighting(FrequencyWeighting? frequencyWeighting)
        {
            _frequencyWeighting = PmmConfiguration.GetPreferredValue<FrequencyWeighting?>(frequencyWeighting, PmmExtensions.ParseEnumSetting<FrequencyWeighting>("FrequencyWeighting", _settings), UseWyswygSettings);
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            // The configuration value wins only when UseWyswygSettings is on and a value is
            // present; otherwise the FittingMode report setting is used.
            CurrentFittingMode = UseWyswygSettings && fittingMode != null ? (FittingMode)fittingMode : PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", _settings);
        }

        /// <summary>
        /// Builds fallback colours from the six hex report settings, then GetPreferredValue chooses
        /// between them and the configuration colours.
        /// </summary>
        private void ParseCurveColorSettings(ICurveColors curveColors)
        {
            var curve1Color = _settings.GetColorSetting($"FreeStyleCurve1Color");
            var curve2Color = _settings.GetColorSetting($"FreeStyleCurve2Color");
            var curve3Color = _settings.GetColorSetting($"FreeStyleCurve3Color");
            var curve4Color = _settings.GetColorSetting($"FreeStyleCurve4Color");
            var curve5Color = _settings.GetColorSetting($"FreeStyleCurve5Color");
            var curve6Color = _settings.GetColorSetting($"FreeStyleCurve6Color");
            var defaultCurveColors = new CurveColors
            {
                { Curves.Curve1, ColorConverterUtility.GetColorFromHexValue(curve1Color, false) },
                { Curves.Curve2, ColorConverterUtility.GetColorFromHexValue(curve2Color, false) },
                { Curves.Curve3, ColorConverterUtility.GetColorFromHexValue(curve3Color, false) },
                { Curves.Curve4, ColorConverterUtility.GetColorFromHexValue(curve4Color, false) },
                { Curves.Curve5, ColorConverterUtility.GetColorFromHexValue(curve5Color, false) },
                { Curves.Curve6, ColorConverterUtility.GetColorFromHexValue(curve6Color, false) }
            };
            _curveColors = PmmConfiguration.GetPreferredValue<ICurveColors>(curveColors, defaultCurveColors, UseWyswygSettings);
        }

        /// <summary>
        /// Fallback visibility comes from the six boolean report settings and is weighed against
        /// the configuration list in the same way as the colours.
        /// </summary>
        private void ParseCurveVisibilitySettings(ICurveVisibility curveVisibility)
        {
            var defaultVisibility = new CurveVisibility
            {
                { SettingKeyToCurve($"FreeStyleCurve1Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting($"FreeStyleCurve1Visibility")) },
                { SettingKeyToCurve($"FreeStyleCurve2Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting($"FreeStyleCurve2Visibility")) },
                { SettingKeyToCurve($"FreeStyleCurve3Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting($"FreeStyleCurve3Visibility")) },
                { SettingKeyToCurve($"FreeStyleCurve4Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting($"FreeStyleCurve4Visibility")) },
                { SettingKeyToCurve($"FreeStyleCurve5Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting($"FreeStyleCurve5Visibility")) },
                { SettingKeyToCurve($"FreeStyleCurve6Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting($"FreeStyleCurve6Visibility"))}
            };
            _curveVisibility = PmmConfiguration.GetPreferredValue<ICurveVisibility>(curveVisibility, defaultVisibility, UseWyswygSettings);
        }

        /// <summary>
        /// An empty collection counts as hideable. Otherwise the element hides only if every row is
        /// empty under the test that fits the current layout.
        /// </summary>
        private bool CanHideElement()
        {
            if (FreeStyLegendRowItems.Count == 0)
            {
                return true;
            }
            if (F2BSetting)
            {
                return !FreeStyLegendRowItems.Any(x => !x.IsEmptyForF2B());
            }
            return !FreeStyLegendRowItems.Any(x => !x.IsEmpty());
        }

        /// <summary>
        /// Hiding applies only in print mode with ShowIfContent set; in every other case the
        /// element stays visible.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = CanHideElement();
            }
            else
            {
                HideElement = false;
            }
        }

        /// <summary>
        /// Reads localised legend texts from the resource file named after this class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend.FreeStyleLegendViewModel", typeof(FreeStyleLegendViewModel).Assembly);

            public static string Name()
            {
                return GetString("Name");
            }

            public static string Left()
            {
                return GetString("Left");
            }

            public static string Right()
            {
                return GetString("Right");
            }

            /// <summary>
            /// Throws rather than returning null when a key is missing, so a missing resource shows
            /// up at once instead of producing a blank header.
            /// </summary>
            private static string GetString(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException($"Could not find string resource with key: {key}");
                }
                return text;
            }
        }
    }
}
