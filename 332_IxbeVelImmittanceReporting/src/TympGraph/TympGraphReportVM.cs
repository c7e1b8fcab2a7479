/*
 * Builds the tympanogram graph for a report element by turning the current tymp model's tests into
 * line shapes, peak labels, a norm-area overlay and axis scales on a TympGraphVm. Settings come
 * from the element's template, or, when the print condition asks for on-screen settings, from the
 * screening view options with the template as fallback. Initialize, SettingsUpdated and
 * PrintConditionChanged parse settings and then redraw. Messenger events for model changes and
 * view-option updates redraw on their own. ParseSettings must run before UpdateTympCurves, because
 * the drawing reads the side, curve count, scales, compensation mode and norm overlays that
 * parsing stores in fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.DesignData;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.UIElements.Utility;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Reporting.TympGraph
{
    [RegisterResource("Resources.xaml")]
    [RegisterType(typeof (ITympGraphReportVM))]
    public class TympGraphReportVM : ViewModelBase, ITympGraphReportVM
    {
        private readonly IGUIMessenger _messenger;
        private readonly ITympController _tympController;
        private readonly ISettingsRepository _settingsRepository;
        /// <summary>
        /// Maps an Ear value to its localized text, which GetCurveMarker uses as the prefix of each
        /// peak label.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earStringResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Number of most recent included tests drawn per ear; starts at 1 and is reset from
        /// "CurvesPerSideKey" (default 1) on every parse.
        /// </summary>
        private int _numcurves = 1;
        private Ear _displaySide;
        /// <summary>
        /// When true, auto scaling measures only the displayed side's tests; otherwise it measures
        /// the working tests of both ears.
        /// </summary>
        private bool _autoScaleBasedOnContent;
        /// <summary>
        /// Set only by PrintConditionChanged; false until then, so Initialize parses template
        /// settings.
        /// </summary>
        private bool _useWyswygSetting;
        /// <summary>
        /// Norm-area selection text meaning no overlay; UpdateNormArea skips loading when all four
        /// frequencies hold it.
        /// </summary>
        private const string DefaultEntry = "None";

        /// <summary>
        /// Overlay chosen for the probe tone of the displayed tests; set by SetNormArea on every
        /// redraw and read when deciding GraphVM.ShowNormArea.
        /// </summary>
        private ITympNormDataOverlay _currentNormArea;
        private readonly ITympNormativeDataProvider _tympNormativeDataProvider;
        /// <summary>
        /// One overlay per probe tone frequency (226, 678, 800, 1000 Hz), filled by UpdateNormArea
        /// or UpdateNormAreaWysiwyg; any of them may stay null.
        /// </summary>
        private ITympNormDataOverlay _tympNormDataOverlay226Hz;
        private ITympNormDataOverlay _tympNormDataOverlay678Hz;
        private ITympNormDataOverlay _tympNormDataOverlay800Hz;
        private ITympNormDataOverlay _tympNormDataOverlay1000Hz;
        public string SelectedNormCurve226 { get; set; }
        public string SelectedNormCurve678 { get; set; }
        public string SelectedNormCurve800 { get; set; }
        public string SelectedNormCurve1000 { get; set; }

        public TympGraphVm GraphVM { get; set; }

        private bool _showNormArea;
        private string _tympUnit;
        private bool _autoScale;

        /// <summary>
        /// Fixed scale used when auto scaling is off: the first serves Baselined and
        /// BaselinedIncludingPeak, the second NotBaselined.
        /// </summary>
        private VerticalTympScale _baselineCompensatedScale;
        private VerticalTympScale _nonBaselineCompensatedScale;
        private BaselineCompensation _baselineCompensation;

        private readonly ILogger _logger;

        [ExcludeFromCodeCoverage]
        internal TympGraphReportVM()
        {
            GraphVM = new TympGraphDesignVm();
            InstanceId = Guid.NewGuid();
        }

        public TympGraphReportVM(ITympController tympController, IGUIMessenger messenger, ITympNormativeDataProvider tympNormDataProvider, ISettingsRepository settingsRepository, ILogger logger)
        {
            InstanceId = Guid.NewGuid();
            _tympController = tympController;
            _tympNormativeDataProvider = tympNormDataProvider;
            _settingsRepository = settingsRepository;
            _logger = logger;
            _messenger = messenger;
            // Content changes are filtered by model id in the handler; active-model changes always
            // redraw.
            _messenger.Register<ModelContentChangedEvent<TympId>>(this, HandleEvent);
            _messenger.RegisterSpecificType<ActiveModelChangedEvent<TympId>>(this, HandleEvent);
            // View-option updates only matter when on-screen settings are in use; see
            // ConfigurationUpdated.
            _messenger.Register<IxbeVel.Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionsUpdatedEvent>(this, ConfigurationUpdated);

            GraphVM = new TympReportGraphVM(true, false, false, "Reporting") { ShowUnitBelowGraph = true};
            // Initial axis from 1.5 down to -0.25 in 0.25 steps; UpdateTympCurves replaces it on
            // every redraw.
            GraphVM.UpdateYAxis(new DoubleCollection { 1.5, 1.25, 1, 0.75, 0.5, 0.25, 0, -0.25 });
            
            GraphVM.YMax = 1.505; //avoids clipping on 1.5 max line
            GraphVM.XMin = -400.05; //avoids clipping on -400 max line

            //hide ecv bar graph for now as it is too small and doesnt show the needed data effectively
            
            GraphVM.LeftECVBarGraphVm.IsVisible = GraphVM.RightECVBarGraphVm.IsVisible = false;
            
        }

        /// <summary>
        /// In template mode this does nothing, so template-based reports ignore later changes to
        /// the screening view options.
        /// </summary>
        private void ConfigurationUpdated(Immittance.ViewOptions.Interface.TympScreening.TympScreeningViewOptionsUpdatedEvent ev)
        {
            if (_useWyswygSetting)
            {
                ParseWysiwygSettings();
                UpdateNormAreaWysiwyg();
                UpdateData();
            }
        }

        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            UpdateTympCurves();
        }

        /// <summary>
        /// Redraws only when the changed aggregate is the controller's current model; changes to
        /// other tymp models are ignored.
        /// </summary>
        private void HandleEvent(ModelContentChangedEvent<TympId> modelContentChangedEvent)
        {
            _logger.WriteVerbose("Entered HandleEvent ModelContentChangedEvent");
            if (_tympController.GetCurrentModelId() == modelContentChangedEvent.AggregateId)
            {
                UpdateTympCurves();
            }
        }


        private void UpdateTympCurves()
        {
            var currentModel = _tympController.GetCurrentModel();
            _logger.WriteVerbose(string.Format("Update TypeCurves 1 No of points = {0}", currentModel?.Tests?.Any() == true ? currentModel.Tests.First()?.Curve?.Count().ToString() : "No curves"));

            UpdateTympCurves(currentModel);
        }

        /// <summary>
        /// Clears and rebuilds every shape on each call. A null model or null test list leaves the
        /// graph empty and only refreshes HideElement.
        /// </summary>
        private void UpdateTympCurves(ITympReadModel tymp)
        {
            _logger.WriteVerbose(string.Format("Update TypeCurves 2 No of points = {0}", tymp?.Tests?.Any() == true ? tymp.Tests.First()?.Curve?.Count().ToString() : "No curves"));

            GraphVM.Shapes.Clear();
            if (tymp == null || tymp.Tests == null)
            {
                EnsureShowIfContentVisiblity();
                return;
            }

            // The list is reversed so Take picks from its end. Example with tests [R1, L1, R2, R3]
            // and _numcurves 2: reversed [R3, R2, L1, R1], right gives [R3, R2], left gives [L1].
            // Excluded tests are skipped before counting.
            var reversedTests = tymp.Tests.Reverse().ToList();
            var workingRightTests = reversedTests.Where(t => t.Included && t.Ear == Ear.Right).Take(_numcurves).ToList();
            var workingLeftTests = reversedTests.Where(t => t.Included && t.Ear == Ear.Left).Take(_numcurves).ToList();
            var workingTests = workingRightTests.Concat(workingLeftTests);

            IEnumerable<ITympTest> displayTests;
            // Ear.Both shows right then left tests; Left and any other value fall to the matching
            // single-side list, with any non-Both, non-Left value treated as Right.
            if (_displaySide == Ear.Both)
            {
                displayTests = workingTests;
            }
            else if (_displaySide == Ear.Left)
            {
                displayTests = workingLeftTests;
            }
            else
            {
                displayTests = workingRightTests;
            }

            //Determine norm area and update
            var probeToneFrequency = 226;
            // With no displayed tests the frequency stays 226. Mixed frequencies such as 226 and
            // 1000 give 0, which SetNormArea maps to an overlay with no data.
            if (displayTests.Any())
            {
                var distinctProbeToneFreq = displayTests.Select(t => t.ProbeToneFrequency).Distinct();
                if (distinctProbeToneFreq.Count() > 1)
                    probeToneFrequency = 0; // select no norm area if more than one probe tone frequency (Norm areas don't make sense for multiple tone frequencies)
                else
                    probeToneFrequency = distinctProbeToneFreq.First();
            }
            
            // Must run before ShowNormArea is computed, because that check reads the overlay
            // chosen here.
            SetNormArea(probeToneFrequency);

            //Determine vertical scale and update
            GraphVM.ShowNormArea = _showNormArea && _baselineCompensation == BaselineCompensation.Baselined && _currentNormArea?.NormPolygonPoints != null;
            DoubleCollection verticalScale;
            if (_autoScale)
            {
                // Any mode other than NotBaselined measures baseline-subtracted values for the Y
                // range.
                verticalScale = AutoScaleY(_autoScaleBasedOnContent ? displayTests : workingTests, !(_baselineCompensation == BaselineCompensation.NotBaselined));
            }
            else
            {
                var scale = ((_baselineCompensation == BaselineCompensation.Baselined) || (_baselineCompensation == BaselineCompensation.BaselinedIncludingPeak)) ? _baselineCompensatedScale : _nonBaselineCompensatedScale;
                // The second argument is true for every frequency except 226, including the 0 used
                // for mixed frequencies.
                verticalScale = UiEnumUtil.GetDoubles(scale, !(probeToneFrequency == 226));
            }

            GraphVM.UpdateYAxis(verticalScale);
            // Returns true when the measured pressures fit the standard range or nothing is
            // measured; the graph then chooses its pressure scale from this flag.
            var isAutoScalePossible = AutoScaleX(_autoScaleBasedOnContent ? displayTests : workingTests);
            GraphVM.SetPressureScale(isAutoScalePossible);


            //Plot Curves
            var rightSideCount = 0; //rolling count
            var leftSideCount = 0; //rolling count
            var curvePeakMarkerSymbols = new List<ISymbol>();
            foreach (ITympTest test in displayTests)
            {

                // Postfix increment: the first curve of an ear gets index 0 (full opacity) and its
                // label suffix 1, the second gets 1 and suffix 2, and so on.
                var currentSideCount = test.Ear == Ear.Right ? rightSideCount++ : leftSideCount++;

                var curveColor = GetSideColorBrush(test.Ear, currentSideCount);
                var baseline = ExtractBaselineForGraph(test);
                
                var compensatedPoints = SubtractBaseline(test.Curve, baseline);

                var curveLayer = new LineShape(CurveTypes.Linear);
                curveLayer.SetFormatting(curveColor, 2);
                curveLayer.SetLine(compensatedPoints);
                GraphVM.Shapes.Add(curveLayer);

                // A test with an empty curve still gets an empty line shape but no peak label.
                var peakPointSymbol = GetPeakPoint(compensatedPoints);
                if (peakPointSymbol != null)
                {
                    var curveMarker = GetCurveMarker(test.Ear, currentSideCount + 1);
                    var peakPointSymbolWithMarker = GetTextSymbol(peakPointSymbol, curveMarker, curveColor);
                    curvePeakMarkerSymbols.Add(peakPointSymbolWithMarker);
                }
            }

            // Added even when no peaks were found, so the label layer is always the last shape in
            // the collection.
            AddCurveLabelsLayer(curvePeakMarkerSymbols);
            EnsureShowIfContentVisiblity();
        }

        /// <summary>
        /// A running test with a non-Rapid sweep uses its live baseline. Otherwise the stored
        /// original baseline is used, and a NaN in either part becomes zero, so the curve is drawn
        /// uncompensated.
        /// </summary>
        private Complex ExtractBaselineForGraph(ITympTest test)
        {
            var baseline = new Complex(0.0, 0.0);

            if (test.IsRunning && test.SweepSpeed != TympSweepSpeed.Rapid)
            {
                return test.BaselineWhenRunning;
            }

            // We do keep the original baseline measured as part of the calculations.
            baseline = test.OriginalDerivedValues.Baseline;

            // NaN is a possibility, e.g. when there is an issue with the datagroups.
            if (Double.IsNaN(baseline.Real) || Double.IsNaN(baseline.Imaginary))
            {
                baseline = new Complex(0.0, 0.0);
            }

            return baseline;
        }

        private void AddCurveLabelsLayer(IList<ISymbol> points)
        {
            // One text shape carries every peak label; each label keeps its own curve colour from
            // GetTextSymbol, while Coral and size 12 are the shape-wide formatting.
            var peakMarkerShape = new ExtendedTextShape();
            peakMarkerShape.SetFormatting(Brushes.Coral, 12);
            peakMarkerShape.UseCenterConversion = true;
            peakMarkerShape.SetPointSpreadFormatting(270, 15, 7);
            peakMarkerShape.SetSymbols(points);
            GraphVM.Shapes.Add(peakMarkerShape);
         }

        /// <summary>
        /// Places the marker text at the peak's X and Y so the label sits on the curve's highest
        /// point.
        /// </summary>
        private static ImmittanceShapeSymbol GetTextSymbol(ISymbol peakPoint, string curveMarker, Brush curveColor)
        {
            var content = new TextSymbol {Text = curveMarker, ForegroundColor = curveColor};
            return new ImmittanceShapeSymbol(peakPoint.X, peakPoint.Y, content);
        }

        /// <summary>
        /// Example: an ear whose resource text is "R" with index 2 gives "R2".
        /// </summary>
        private string GetCurveMarker(Ear ear, int index)
        {
            return String.Format("{0}{1}", _earStringResourceProvider.GetString(ear), index);
        }

        /// <summary>
        /// Returns null for an empty curve. With several points sharing the top Y, the stable sort
        /// returns the earliest of them in curve order.
        /// </summary>
        private ISymbol GetPeakPoint(IEnumerable<ISymbol> points)
        {
            //the peak point is the largest Y value (meaning the splitting peak is the highest admittance or lowest impedance). Note the curves are all baselined per the above code.
            //this approach works because of the baselining above.  If not baselined, we'd need a different approach like calculating the max second derivative
            if (points.Any())
            {
                return points.OrderByDescending(p => p.Y).First();
            }
            return null;
        }

        /// <summary>
        /// Base colour is picked by the Ear enum's numeric value; opacity fades with the curve
        /// index: 0 gives 255, 1 gives 150, and 2 or more gives 92.
        /// </summary>
        private Brush GetSideColorBrush(Ear side, int cnt)
        {
            var alphaLevels = new byte[3] { 255, 150, 92 };
            var colors = new[] { Colors.Black, Colors.Blue, Colors.Red };
            var color = colors[(int) side];
            color.A = alphaLevels[Math.Min(cnt, alphaLevels.Length - 1)];
            return new SolidColorBrush(color);
        }

        /// <summary>
        /// An empty set returns true. Tests whose curves are all empty leave min at MaxValue and
        /// max at MinValue, which also pass. Example: pressures from -400 to 200 pass; a point at
        /// -460 or 260 returns false.
        /// </summary>
        private bool AutoScaleX(IEnumerable<ITympTest> tests)
        {
            if (tests.Count() == 0)
            {
                return true;
            }
            
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (var test in tests)
            {
                if (test.Curve.Any())
                {
                    var currentMin = test.Curve.Min(p => p.Pressure);
                    var currentMax = test.Curve.Max(p => p.Pressure);
                    min = Math.Min(min, currentMin);
                    max = Math.Max(max, currentMax);
                }
            }
            return (min >= -450 && max <= 250); //specs setup for -400 & +200, but allow for testing up to -50 and +50 more
        }

        /// <summary>
        /// Takes the lowest and highest Y value over all points of all given tests. With no tests
        /// the scale stays default(VerticalTympScale). Compensated values here always use the
        /// stored original baseline with a plain Subtract, unlike the curve drawing.
        /// </summary>
        private DoubleCollection AutoScaleY(IEnumerable<ITympTest> tests, bool baselineCompensated)
        {
            var scale = default(VerticalTympScale);
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (var test in tests)
            {
                if (test.Curve.Any())
                {
                    IEnumerable<double> acovalues;
                    if (baselineCompensated)
                    {
                        var baseline = test.OriginalDerivedValues.Baseline;
                        acovalues = test.Curve.Select(p => NumberUtil.Subtract(p.Admittance, baseline, ComplexOperation.Subtract));
                    }
                    else
                    {
                        acovalues = test.Curve.Select(p => p.Admittance.Magnitude);
                    }
                    min = Math.Min(min, acovalues.Min());
                    max = Math.Max(max, acovalues.Max());
                }
            }

            if ((tests).Count() > 0)
            {
                scale = UiEnumUtil.GetScale(min, max); //auto select the scale so the entire curve is in the scale
            }

            return UiEnumUtil.GetDoubles(scale);
        }

        private double GetBorderThickness(Ear side)
        {
            return 1;
       }

        /// <summary>
        /// Unknown frequencies, including 0 for mixed tones, get an overlay built from nulls. A
        /// frequency whose overlay was never loaded leaves _currentNormArea null. In both cases,
        /// and whenever polygon points are null, the graph's norm area is left unchanged here.
        /// </summary>
        private void SetNormArea(int probeToneFreq)
        {
            switch (probeToneFreq)
            { 
                case 226:
                    _currentNormArea = _tympNormDataOverlay226Hz;
                    break;
                case 678:
                    _currentNormArea = _tympNormDataOverlay678Hz;
                    break;
                case 800:
                    _currentNormArea = _tympNormDataOverlay800Hz;
                    break;
                case 1000:
                    _currentNormArea = _tympNormDataOverlay1000Hz;
                    break;
                default:
                    //No norms available for multiple tone freq or other unknown tone freq
                    _currentNormArea = new TympNormDataOverlay(null, null, null);
                    break;
            }

            if (_currentNormArea != null && _currentNormArea.NormPolygonPoints != null)
            {
                GraphVM.UpdateNormArea(_currentNormArea.NormPolygonPoints, _currentNormArea.MedianPoints.GetSymbolPoints());
            }
        }

        /// <summary>
        /// Version of SubtractBaseline that supports both the baselined and non-baselined cases,
        /// as well as saving output as ISymbol entries
        /// </summary>
        /// <param name="uncompensatedPoints"></param>
        /// <param name="baseline"></param>
        /// <returns>TypeCurve points as ISymbols</returns>
        private List<ISymbol> SubtractBaseline(IEnumerable<AdmittancePressurePoint> uncompensatedPoints, Complex baseline)
        {
            var results = new List<ISymbol>();
            foreach (var uncompensatedPoint in uncompensatedPoints)
            {
                // NotBaselined plots the raw admittance magnitude. Baselined subtracts the
                // baseline. Any other mode, such as BaselinedIncludingPeak, uses SubtractFromConst
                // with the same baseline.
                if (_baselineCompensation == BaselineCompensation.NotBaselined)
                {
                    results.Add(new ImmittanceShapeSymbol(uncompensatedPoint.Pressure, uncompensatedPoint.Admittance.Magnitude, null));
                }
                else
                {
                    var compensationOperation = (_baselineCompensation == BaselineCompensation.Baselined) ? ComplexOperation.Subtract : ComplexOperation.SubtractFromConst;
                    results.Add(new ImmittanceShapeSymbol(uncompensatedPoint.Pressure, NumberUtil.Subtract(uncompensatedPoint.Admittance, baseline, compensationOperation), null));
                }
            }
            return results;
        }

        public string DisplayName
        {
            get { return IxbeVel.Immittance.Reporting.Properties.Resource.TympGraphElementName; }
        }

        /// <summary>
        /// Same path as a settings change: store the settings, parse them in template mode (the
        /// flag is still false), then redraw.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;

            ParseSettings();

            UpdateData();
        }

        /// <summary>
        /// Reads the shared keys first, then fills the norm, scale, compensation and auto-scale
        /// fields from either the on-screen options or the template, depending on
        /// _useWyswygSetting.
        /// </summary>
        private void ParseSettings()
        {
            var side = _settings.GetStringSetting("SideKey");
            // A side string that StringToEar cannot match yields whatever that helper returns; the
            // drawing treats any non-Both, non-Left value as Right.
            _displaySide = new ReportingCommon().StringToEar(side); //translate right, left, both in to Enum so resource dictionary World files don't have to change
            _numcurves = _settings.GetIntSetting("CurvesPerSideKey") ?? 1;

            _autoScaleBasedOnContent = _settings.GetBooleanSetting("ScaleBasedOnContentOnlyKey") ?? false;
            ShowIfContent = _settings.GetBooleanSetting("ShowOnlyIfContent") ?? false;
            _tympUnit = _settings.GetTranslatableSetting("YAxisUnitKey");

            if (_useWyswygSetting)
            {
                ParseWysiwygSettings();
                UpdateNormAreaWysiwyg();
            }
            else
            {
                ParseTemplateSettings();
                UpdateNormArea();
            }

        }

        /// <summary>
        /// If the repository returns no ITympScreeningViewOptions, every field keeps its previous
        /// value. Otherwise each option prefers the view option, then the template, then a default
        /// constant.
        /// </summary>
        private void ParseWysiwygSettings()
        {
            var viewOpts = _settingsRepository.GetSettings(TympScreeningViewOptionsModelId.UniqueId) as ITympScreeningViewOptions;
            if (viewOpts != null)
            {
                _showNormArea = GetWysiwygSettings(viewOpts.ShowNormArea, _settings.GetBooleanSetting("ShowNormAreaKey")) ?? DefaultValueConstants.ShowNormArea;
                _baselineCompensatedScale = GetWysiwygSettings(viewOpts.VerticalTympScaleBaselined, ParseEnumSetting<VerticalTympScale>("BaselineCompensationScale", _settings)) ?? DefaultValueConstants.VerticalTympScaleBaselined;
                _nonBaselineCompensatedScale = GetWysiwygSettings(viewOpts.VerticalTympScaleNotBaselined, ParseEnumSetting<VerticalTympScale>("NonBaselineCompensationScale", _settings)) ?? DefaultValueConstants.VerticalTympScaleNotBaselined;
                _autoScale = GetWysiwygSettings(viewOpts.UseAutoScale, _settings.GetBooleanSetting("Autoscale")) ?? false;

                // A set view-option compensation wins. Otherwise the template string is parsed,
                // and a missing or unparseable value falls back to
                // DefaultValueConstants.BaselineCompensation.
                if (viewOpts.BaselineCompensation != null)
                {
                    _baselineCompensation = viewOpts.BaselineCompensation.Value;
                }
                else
                {
                    BaselineCompensation result;
                    if (!Enum.TryParse(_settings.GetStringSetting("BaselineCompensation"), out result))
                    {
                        result = DefaultValueConstants.BaselineCompensation;
                    }
                    _baselineCompensation = result;
                }
            }
        }

        /// <summary>
        /// View option first, template second. Example: null and true give true; both null give
        /// null, so callers apply their own default with ??.
        /// </summary>
        private T? GetWysiwygSettings<T>(T? configValue, T? templateValue) where T : struct
        {
            return configValue ?? templateValue;
        }

        /// <summary>
        /// Template-only parsing: a missing ShowNormAreaKey means false, a missing or unknown
        /// compensation means Baselined, and a missing Autoscale means false.
        /// </summary>
        private void ParseTemplateSettings()
        {
            _showNormArea = _settings.GetBooleanSetting("ShowNormAreaKey") == true;
            _baselineCompensatedScale = ParseEnumSetting<VerticalTympScale>("BaselineCompensationScale", _settings);
            _nonBaselineCompensatedScale = ParseEnumSetting<VerticalTympScale>("NonBaselineCompensationScale", _settings);

            var success = Enum.TryParse(_settings.GetStringSetting("BaselineCompensation"), out _baselineCompensation);
            if (!success)
            {
                _baselineCompensation = BaselineCompensation.Baselined;
            }
            var autoscale = _settings.GetBooleanSetting("Autoscale");
            _autoScale = autoscale ?? false;
        }

        private void UpdateData()
        {
            UpdateTympCurves();

            UpdateGraphVm();
        }

        /// <summary>
        /// The border uses opacity index 0, so it takes the display side's colour at full opacity;
        /// its thickness is 1 for every side.
        /// </summary>
        private void UpdateGraphVm()
        {
            GraphVM.TympUnit = _tympUnit;
            GraphVM.GraphBorderThickness = GetBorderThickness(_displaySide);
            GraphVM.GraphBorderBrush = GetSideColorBrush(_displaySide, 0);
        }

        /// <summary>
        /// A null, empty or unrecognised string returns default(T) instead of throwing.
        /// </summary>
        private T ParseEnumSetting<T>(string settingKey, ReportElementSettingsVO settings) where T : struct
        {
            var settingValue = settings.GetStringSetting(settingKey);
            T result;
            return !string.IsNullOrEmpty(settingValue) && Enum.TryParse(settingValue, out result) ? result : default(T);
        }

        /// <summary>
        /// Stores the file names without path or extension, for example "dir/Norm.xml" becomes
        /// "Norm". If all four are "None", it returns early and the earlier overlay fields are
        /// kept. Otherwise it loads the overlays embedded in the settings, and only when all four
        /// are null does it look them up by title in the normative data provider.
        /// </summary>
        private void UpdateNormArea()
        {
            SelectedNormCurve226 = Path.GetFileNameWithoutExtension(_settings.GetStringSetting("NormArea226Key"));
            SelectedNormCurve678 = Path.GetFileNameWithoutExtension(_settings.GetStringSetting("NormArea678Key"));
            SelectedNormCurve800 = Path.GetFileNameWithoutExtension(_settings.GetStringSetting("NormArea800Key"));
            SelectedNormCurve1000 = Path.GetFileNameWithoutExtension(_settings.GetStringSetting("NormArea1000Key"));

            if (string.Equals(SelectedNormCurve226,DefaultEntry) && string.Equals(SelectedNormCurve678,DefaultEntry) && string.Equals(SelectedNormCurve800,DefaultEntry) && string.Equals(SelectedNormCurve1000,DefaultEntry))
            {
                return;
            }

            _tympNormDataOverlay226Hz = _settings.GetComplexXmlSetting<TympNormDataOverlay>("NormArea226Key");
            _tympNormDataOverlay678Hz = _settings.GetComplexXmlSetting<TympNormDataOverlay>("NormArea678Key");
            _tympNormDataOverlay800Hz = _settings.GetComplexXmlSetting<TympNormDataOverlay>("NormArea800Key");
            _tympNormDataOverlay1000Hz = _settings.GetComplexXmlSetting<TympNormDataOverlay>("NormArea1000Key");

            if (_tympNormDataOverlay226Hz == null && _tympNormDataOverlay678Hz == null && _tympNormDataOverlay800Hz == null && _tympNormDataOverlay1000Hz == null)
            {
                var normDataOptions = _tympNormativeDataProvider.GetNormDataOptions();
                if (normDataOptions != null)
                {
                    // The DefaultEntry check stops a provider entry titled "None" from being
                    // picked; a missing title leaves the field null.
                    var normDataOverlay226Hz = normDataOptions.FirstOrDefault(f => f.Title == SelectedNormCurve226 && SelectedNormCurve226 != DefaultEntry);
                    if (normDataOverlay226Hz != null)
                    {
                        _tympNormDataOverlay226Hz = normDataOverlay226Hz;
                    }

                    var normDataOverlay678Hz = normDataOptions.FirstOrDefault(f => f.Title == SelectedNormCurve678 && SelectedNormCurve678 != DefaultEntry);
                    if (normDataOverlay678Hz != null)
                    {
                        _tympNormDataOverlay678Hz = normDataOverlay678Hz;
                    }

                    var normDataOverlay800Hz = normDataOptions.FirstOrDefault(f => f.Title == SelectedNormCurve800 && SelectedNormCurve800 != DefaultEntry);
                    if (normDataOverlay800Hz != null)
                    {
                        _tympNormDataOverlay800Hz = normDataOverlay800Hz;
                    }

                    var normDataOverlay1000Hz = normDataOptions.FirstOrDefault(f => f.Title == SelectedNormCurve1000 && SelectedNormCurve1000 != DefaultEntry);
                    if (normDataOverlay1000Hz != null)
                    {
                        _tympNormDataOverlay1000Hz = normDataOverlay1000Hz;
                    }
                }
            }
        }

        /// <summary>
        /// If the repository returns no ITympScreeningViewOptions, nothing changes. A null or empty
        /// NormAreas list falls back to the template's norm areas. Otherwise entries 0 to 3 are
        /// taken as the 226, 678, 800 and 1000 Hz overlays.
        /// </summary>
        private void UpdateNormAreaWysiwyg()
        {
            var viewOpts = _settingsRepository.GetSettings(TympScreeningViewOptionsModelId.UniqueId) as ITympScreeningViewOptions;
            if (viewOpts == null)
            {
                return;
            }

            if (viewOpts.NormAreas == null || !viewOpts.NormAreas.Any())//if none set, then show templates norm areas
            {
                UpdateNormArea();
                return;
            }

            _tympNormDataOverlay226Hz = viewOpts.NormAreas[0];
            _tympNormDataOverlay678Hz = viewOpts.NormAreas[1];
            _tympNormDataOverlay800Hz = viewOpts.NormAreas[2];
            _tympNormDataOverlay1000Hz = viewOpts.NormAreas[3];
            // Titles come from the chosen overlays; a null entry gives a null selection name.
            SelectedNormCurve226 = _tympNormDataOverlay226Hz?.Title;
            SelectedNormCurve678 = _tympNormDataOverlay678Hz?.Title;
            SelectedNormCurve800 = _tympNormDataOverlay800Hz?.Title;
            SelectedNormCurve1000 = _tympNormDataOverlay1000Hz?.Title;
        }

    

        public double MinHeight
        {
            get { return 100; }
        }

        /// <summary>
        /// Keeps a 1.12 aspect ratio: 100 high gives 112 wide.
        /// </summary>
        public double MinWidth
        {
            get { return MinHeight * 1.12; }
        }

        public double OriginalHeight
        {
            get { return 300; }
        }

        public double OriginalWidth
        {
            // Default size 300 by 336 at the same 1.12 ratio.
            get { return OriginalHeight * 1.12; }
        }

        public Guid InstanceId { get; private set; }

        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            // Recomputes HideElement after storing the value, because hiding only applies in print
            // mode.
            set
            {
                SetValue("IsPrintMode", value);
                EnsureShowIfContentVisiblity();
            }
        }

        /// <summary>
        /// Set only by EnsureShowIfContentVisiblity; true only in print mode with ShowIfContent on
        /// and nothing to draw.
        /// </summary>
        public bool HideElement { get; private set; }
        public bool ShowIfContent
        {
            get { return GetValue<bool>("ShowIfContent"); }
            private set { SetValue("ShowIfContent", value); }
        }

        void IHandleDesignModeReportElement.SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        void IHandleDesignModeReportElement.SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// Outside print mode, or with ShowIfContent off, the element is never hidden. In print
        /// mode a missing model or test list hides it; otherwise it hides when the selected tests
        /// have no curve points.
        /// </summary>
        private void EnsureShowIfContentVisiblity()
        {
            if (ShowIfContent && IsPrintMode)
            {
                var currentModel = _tympController.GetCurrentModel();
                if (currentModel == null || currentModel.Tests == null)
                {
                    HideElement = true;
                    return;
                }

                HideElement = IsTympTestNullOrEmpty(currentModel.Tests);
            }
            else
            {
                HideElement = false;
            }
        }

        /// <summary>
        /// Picks the tests per ear by descending TestId, not by list order as UpdateTympCurves
        /// does, then takes _numcurves. It reports empty when none of the picked tests for the
        /// display side has a point. A side value outside Left, Right and Both returns false, so
        /// the element stays visible.
        /// </summary>
        private bool IsTympTestNullOrEmpty(IList<ITympTest> tests)
        {
            var reversedTests = tests.Where(t => t.Included && t.Ear == Ear.Right).OrderByDescending(t => t.TestId);
            var workingRightTests = reversedTests.Take(_numcurves).ToList();
            var reversedTestsLeft = tests.Where(t => t.Included && t.Ear == Ear.Left).OrderByDescending(t => t.TestId);
            var workingLeftTests = reversedTestsLeft.Take(_numcurves).ToList();
            var workingTests = workingRightTests.Concat(workingLeftTests);

            switch (_displaySide)
            {
                case Ear.Left:
                    return workingLeftTests.FirstOrDefault(f => f.Curve.Any()) == null;
                case Ear.Right:
                    return workingRightTests.FirstOrDefault(f => f.Curve.Any()) == null;
                case Ear.Both:
                    return workingTests.FirstOrDefault(f => f.Curve.Any()) == null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null condition changes nothing. Otherwise the flag is switched and settings are parsed
        /// again from scratch in the new mode, then the graph is redrawn.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            _useWyswygSetting = !condition.UseTemplateDefinedSettings;

            ParseSettings();

            UpdateData();
        }

        #region Testing Properties

        /// <summary>
        /// Read-only access to the parsed fields for tests in the same assembly.
        /// </summary>
        internal VerticalTympScale BaselineCompensatedScale { get { return _baselineCompensatedScale; } }

        internal VerticalTympScale NonBaselineCompensatedScale { get { return _nonBaselineCompensatedScale; } }

        internal BaselineCompensation BaselineCompensation { get { return _baselineCompensation; } }

        internal bool? ShowNormArea { get { return _showNormArea; } }

        internal bool AutoScale { get { return _autoScale; } }

        internal ITympNormDataOverlay TympNormDataOverlay226Hz { get { return _tympNormDataOverlay226Hz; } }
        internal ITympNormDataOverlay TympNormDataOverlay678Hz { get { return _tympNormDataOverlay678Hz; } }
        internal ITympNormDataOverlay TympNormDataOverlay800Hz { get { return _tympNormDataOverlay800Hz; } }
        internal ITympNormDataOverlay TympNormDataOverlay1000Hz { get { return _tympNormDataOverlay1000Hz; } }

        #endregion
    }
}
