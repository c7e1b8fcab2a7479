/*
 * Keeps a set of tympanometry graph view models in step with the current tymp read model, the
 * screening view options and the general measurement settings. Graphs join through AddTarget. Each
 * messenger event handler then chooses which parts to refresh: norm area, unit label, axes,
 * legend, header text or curves. Every public setter pushes its values to all registered view
 * models and records them in a cache, which is handed to UpdateFromCache when a view model is
 * added. Dragging a TPP marker becomes a ChangeTympCurveCommand sent over the messenger unless the
 * current model is read-only. Initialize and Uninitialize register and unregister the handlers,
 * guarded by a flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Media;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.GraphLibrary.Layers.Series;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.UIElements.Utility;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.ViewOptions.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    /// <summary>
    /// Abstract base for the screening graph updaters; SetupMessenger is virtual so a subclass can
    /// change which events it listens to.
    /// </summary>
    public abstract class TympGraphUpdaterBase
    {
        private readonly IGeneralViewOptions _generalVo;
        private readonly ITympScreeningViewOptions _tympScreeningVo;
        private readonly IGeneralMeasurementSettings _generalMs;
        private readonly ITympController _tympController;
        /// <summary>
        /// Every graph this updater draws into, in the order added; first-match lookups such as the
        /// TPP marker clamp depend on this order.
        /// </summary>
        private readonly List<TympGraphVm> _viewModels = new List<TympGraphVm>();
        private readonly IGUIMessenger _messenger;
        private readonly ILogger _logger;
        /// <summary>
        /// Guards Initialize and Uninitialize so handlers are registered at most once per
        /// Initialize and unregistered only when registered.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Records the last arguments of each public update, each group with its own DataIsValid
        /// flag, so they can be passed on to view models added later.
        /// </summary>
        private readonly TympGraphUpdaterCache _cache = new TympGraphUpdaterCache();

        /// <summary>
        /// Last norm-area permission received; UpdateShowNormArea keeps it when it is given null.
        /// </summary>
        private bool _allowShowNormArea;
        /// <summary>
        /// Last state pushed to the legends, so SetLegendExtraInfo is called only when it changes.
        /// </summary>
        private bool _showExtraInfoAsMissingLicense;

        /// <summary>
        /// Supplies the current curve number, overall and per ear, used to pick the thick curve and
        /// the curve for reflex graphs.
        /// </summary>
        private readonly DerivedTympReadModel _derivedReadModel;

        /// <summary>
        /// Reads the general settings from the repository by id and casts them. It ends by calling
        /// Initialize, so the handlers are registered during construction.
        /// </summary>
        public TympGraphUpdaterBase(ISettingsRepository settingsRepo, ITympScreeningViewOptions tympScreeningVo, ITympController tympController, IGUIMessenger messenger, ILogger logger)
        {
            // A settings object of any other type makes this cast throw.
            _generalMs = (IGeneralMeasurementSettings) settingsRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            _generalVo = (IGeneralViewOptions) settingsRepo.GetSettings(GeneralViewOptionModelId.UniqueId);
            _tympScreeningVo = tympScreeningVo;
            _tympController = tympController;
            _messenger = messenger;
            _logger = logger;
            _derivedReadModel = new DerivedTympReadModel(_generalMs, _tympController);
            Initialize();
        }

        /// <summary>
        /// Order matters: norm area and unit are set first. Curves and Y axis are set only when
        /// graphs exist. The list is empty when called from the constructor, so that block runs
        /// only on a later re-initialize.
        /// </summary>
        public void Initialize()
        {
            if (!_initialized)
            {
                UpdateNormAreaStatus();
                SetTympUnit(_generalVo.Unit ?? DefaultValueConstants.DefaultUnit);

                if(_viewModels.Count > 0)
                {
                    // Probe tone for the fixed Y axis comes from the calculator, not from the
                    // general setting directly.
                    ProbeToneFrequencyCalculator pfCalculator = new ProbeToneFrequencyCalculator(_tympController.GetCurrentModel(), _generalMs, _tympScreeningVo);
                    int probeToneFrequency = pfCalculator.GetProbeToneFrequency();

                    // UpdateCurves already sets the Y axis and may autoscale it. The following
                    // call replaces those values with the fixed, non-autoscaled scale.
                    UpdateCurves();
                    UpdateYAxis(_tympScreeningVo.VerticalTympScaleBaselined ?? DefaultValueConstants.VerticalTympScaleBaselined,
                        _tympScreeningVo.VerticalTympScaleNotBaselined ?? DefaultValueConstants.VerticalTympScaleNotBaselined,
                        (_tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation).IsInUse(),
                        probeToneFrequency, false);
                }

                // Handlers are registered before the flag is set, so a failure while registering
                // leaves the updater uninitialized and retryable.
                SetupMessenger(_messenger);
                _initialized = true;
            }
        }

        /// <summary>
        /// Removes every handler registered for this instance. View models and cache are kept, so a
        /// later Initialize redraws into the same graphs.
        /// </summary>
        public void Uninitialize()
        {
            if (_initialized)
            {
                _messenger.Unregister(this);
                _initialized = false;
            }
        }

        /// <summary>
        /// Accepts an object and rejects anything that is not a TympGraphVm or a subclass such as
        /// ManualTympGraphVM. A null argument also fails the cast and throws.
        /// </summary>
        public void AddTarget(object tympGraphVm)
        {
            var target = tympGraphVm as TympGraphVm;
            if(target == null)
            {
                throw new ArgumentOutOfRangeException("AddTarget says: I can only handle the type IxbeVel.Immittance.UIElements.TympGraphVm");
            }

            AddViewModel(target);
        }

        /// <summary>
        /// Adds one graph and brings it up to date. Legend and header are set for this graph only.
        /// Norm area and curves are then recomputed for all graphs, since curve drawing and
        /// autoscaling span every graph.
        /// </summary>
        private void AddViewModel(TympGraphVm viewModel)
        {
            _viewModels.Add(viewModel);
            // Uses AddLegend on the new graph; graphs already in the list are updated through
            // SetLegend in UpdateLegend.
            AddLegend(viewModel, _tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation,
                _tympScreeningVo.TympCurvePresentation, _tympScreeningVo.UseBinauralView);
            SetHeaderText(viewModel);

            // UpdateCurves reaches UpdateYAxis through SetVerticalScaleOnGraph, which sets the
            // cache's Y-axis flag to true before the check below.
            UpdateNormAreaStatus();
            UpdateCurves();
            if (!_cache.SetTympUnitDataIsValid)
            {
                SetTympUnit(_generalVo.Unit ?? DefaultValueConstants.DefaultUnit);
                _cache.SetTympUnitDataIsValid = false;
            }

            if (!_cache.UpdateYAxisDataIsValid)
            {
                UpdateYAxis(_tympScreeningVo.VerticalTympScaleBaselined ?? DefaultValueConstants.VerticalTympScaleBaselined,
                                      _tympScreeningVo.VerticalTympScaleNotBaselined ?? DefaultValueConstants.VerticalTympScaleNotBaselined,
                                      (_tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation).IsInUse(), -1, false);

                _cache.UpdateYAxisDataIsValid = false;
            }

            // The cache gets this updater after the direct updates above, so it is handed the
            // state those updates just recorded.
            _cache.UpdateFromCache(this);
        }

        /// <summary>
        /// The first legend text is the compensation label from the GetHeaderText overload, and the
        /// second is the quantity letter. The colour comes from the measured ear and the binaural
        /// option, and the presentation decides whether two legends appear.
        /// </summary>
        private void AddLegend(TympGraphVm viewModel, 
            BaselineCompensation baselineCompensation, TympCurvePresentation curvePresentation, bool useBinauralView)
        {
            string firstLegendText = GetHeaderText(baselineCompensation, curvePresentation);
            string secondLegendText = GetFirstLegendText(curvePresentation);
            Brush brush = EnumUtil.EarToBrush(_generalMs.Ear, useBinauralView);
            bool showTwoLegends = EnumUtil.ShowTwoLegends(curvePresentation);
            viewModel.AddLegend(firstLegendText, secondLegendText, brush, showTwoLegends);
        }

        /// <summary>
        /// Recomputes the header of every graph, for events that change the selection, ear or
        /// tests.
        /// </summary>
        private void SetHeaderText()
        {
            foreach (TympGraphVm viewModel in _viewModels)
            {
                SetHeaderText(viewModel);
            }
        }

        /// <summary>
        /// Picks the probe tone used in the unit label: the selected curve's tone first, then the
        /// last test's tone, then the general setting. Example: no selection, tests measured at 226
        /// then 1000, setting 226, gives 1000.
        /// </summary>
        private int GetProbeToneForUnit()
        {
            ITympReadModel readModel = _tympController.GetCurrentModel();
            int? probeToneFromOptions = GetSelectedProbeToneFrequency(readModel);
            if (!probeToneFromOptions.HasValue)
            {
                probeToneFromOptions = _generalMs.ProbeToneFrequency;
                // Last() relies on the order of the model's test list, not on test ids.
                if (readModel.Tests.Count > 0)
                {
                    probeToneFromOptions = readModel.Tests.Last().ProbeToneFrequency;
                }
            }

            return probeToneFromOptions.Value;
        }

        /// <summary>
        /// The header is blank when nothing is selected, when the selected test is on the other ear
        /// in monaural view, or when a manual graph would show a test that is not a single sweep.
        /// Manual graphs never draw such tests; see AddCurveToGraph.
        /// </summary>
        private void SetHeaderText(TympGraphVm viewModel)
        {
            ITympTest test = GetSelectedTest();
            if (test == null || (!_tympScreeningVo.UseBinauralView && test.Ear != _generalMs.Ear))
            {
                viewModel.SetHeaderText("");
                return;
            }

            if (viewModel.IsManual && test.SweepSpeed != TympSweepSpeed.SingleSweep)
            {
                viewModel.SetHeaderText("");
                return;
            }

            var headerText = GetHeaderText(test);
            viewModel.SetHeaderText(headerText);
        }

        /// <summary>
        /// Builds the sweep speed text, a space, and for non-single sweeps an arrow: right for an
        /// increasing sweep, left for any other direction. A single sweep yields the speed text
        /// followed by a trailing space.
        /// </summary>
        private static string GetHeaderText(ITympTest test)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(EnumUtil.SweepSpeedToString(test.SweepSpeed));
            sb.Append(" ");
            if (test.SweepSpeed != TympSweepSpeed.SingleSweep)
            {
                var direction = (test.SweepDirection == IxbeVel.Immittance.Interface.SweepDirection.Increasing) ? "→" : "←";
                sb.Append(direction);
            }
            return (sb.ToString());
        }

        /// <summary>
        /// Returns null when no curve is selected or the selected id is not among the current
        /// model's tests; with duplicate ids the first match wins.
        /// </summary>
        private ITympTest GetSelectedTest()
        {
            int? curveNumber = _tympScreeningVo.MyTympSelectionState.GetSelectedCurveNumber();
            if (!curveNumber.HasValue)
            {
                return null;
            }

            ITympReadModel readModel = _tympController.GetCurrentModel();
            return readModel.Tests
                .FirstOrDefault(t => t.TestId == curveNumber.Value);
        }

        /// <summary>
        /// Each event type is routed by overload resolution to the HandleEvent overload that takes
        /// it. All registrations use this instance as the key that Uninitialize unregisters.
        /// </summary>
        protected virtual void SetupMessenger(IGUIMessenger messenger)
        {
            messenger.Register<DataModelUpdatedEvent<TympId, DateTime, List<TympTest>>>(this, HandleEvent);
            messenger.Register<ActiveModelChangedEvent<TympId>>(this, HandleEvent);
            messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
            messenger.Register<TympPointsStoredEvent>(this, HandleEvent);
            messenger.Register<TympCurveCompletedEvent>(this, HandleEvent);
            messenger.Register<TympCurveDeletedEvent>(this, HandleEvent);
            messenger.Register<TympCurveRearrangedEvent>(this, HandleEvent);
            messenger.Register<TympCurveIncludedChangedEvent>(this, HandleEvent);
            messenger.Register<TympScreeningViewOptionsUpdatedEvent>(this, HandleEvent);
            messenger.Register<TympCurvesDataReceivedEvent>(this, HandleEvent);
            messenger.Register<TympCurveChangedEvent>(this, HandleEvent);
            messenger.Register<TympCurveInitializedEvent>(this, HandleEvent);
        }

        /// <summary>
        /// The norm area shows only when allowed, baseline compensation is in use, and the
        /// presentation is Y_X. A null permission reuses the stored one, but the cache records the
        /// null as given.
        /// </summary>
        public void UpdateShowNormArea(bool? allowShowNormArea, bool useBaselineCompensation, TympCurvePresentation tympCurvePresentation)
        {
            if (allowShowNormArea.HasValue)
            {
                _allowShowNormArea = allowShowNormArea.Value;
            }

            foreach (TympGraphVm viewModel in _viewModels)
            {
                viewModel.ShowNormArea = _allowShowNormArea && useBaselineCompensation && tympCurvePresentation == TympCurvePresentation.Y_X;
            }

            _cache.AllowShowNormArea = allowShowNormArea;
            _cache.UseBaseLineCompensation = useBaselineCompensation;
            _cache.TympCurvePresentation = tympCurvePresentation;
            _cache.UpdateShowNormAreaDataIsValid = true;
        }

        /// <summary>
        /// A null overlay leaves every graph's norm polygon unchanged, yet it is still cached and
        /// marked valid.
        /// </summary>
        public void SetNormArea(TympNormDataOverlay tnData)
        {
            foreach (TympGraphVm viewModel in _viewModels)
            {
                if (tnData != null)
                {
                    viewModel.UpdateNormArea(tnData.NormPolygon, tnData.Median.GetSymbolPoints());
                }
            }

            _cache.TnData = tnData;
            _cache.SetNormAreaDataIsValid = true;
        }

        /// <summary>
        /// The label depends on the unit and on the probe tone from GetProbeToneForUnit. A change
        /// of selection or tests can alter it with the same unit, which is why handlers call this
        /// after curve changes.
        /// </summary>
        public void SetTympUnit(AdmittanceUnit unit)
        {
            int probeTone = GetProbeToneForUnit();
            foreach (TympGraphVm viewModel in _viewModels)
            {
                viewModel.TympUnit = EnumUtil.AdmittanceUnitToSaUnitString(unit, probeTone);
            }

            _cache.Unit = unit;
            _cache.SetTympUnitDataIsValid = true;
        }

        /// <summary>
        /// Computes the legend texts and brush once and applies them to every graph, then records
        /// the inputs in the cache.
        /// </summary>
        public void UpdateLegend(BaselineCompensation baselineCompensation, TympCurvePresentation curvePresentation, Ear ear, bool useBinauralView)
        {
            string firstLegendText = GetHeaderText(baselineCompensation, curvePresentation);
            string secondLegendText = GetFirstLegendText(curvePresentation);
            Brush brush = EnumUtil.EarToBrush(ear, useBinauralView);
            bool showTwoLegends = EnumUtil.ShowTwoLegends(curvePresentation);

            foreach (TympGraphVm viewModel in _viewModels)
            {
               viewModel.SetLegend(firstLegendText, secondLegendText, brush, showTwoLegends);
            }

            _cache.BaselineCompensation = baselineCompensation;
            _cache.CurvePresentation = curvePresentation;
            _cache.Ear = ear;
            _cache.UseBinauralView = useBinauralView;
            _cache.UpdateLegendDataIsValid = true;
        }
     
        /// <summary>
        /// Applies one pressure scale choice to all graphs and caches it.
        /// </summary>
        public void SetPressureScale(bool useDefaultPressureScale)
        {
            foreach (TympGraphVm viewModel in _viewModels)
            {
                viewModel.SetPressureScale(useDefaultPressureScale);
            }

            _cache.UseDefaultPressureScale = useDefaultPressureScale;
            _cache.SetPressureScaleDataIsValid = true;
        }

        /// <summary>
        /// Manual graphs get autoscaled values when the overall mode is fixed; otherwise every
        /// graph shares one set of values. Manual graphs therefore always use autoscaled values.
        /// ECV overflow is rechecked afterwards because the new values can move YMax.
        /// </summary>
        public void UpdateYAxis(VerticalTympScale basedlinedScale, VerticalTympScale notBaselinedScale, bool useBaselineCompensation, int probeToneFrequency, bool useAutoScaling)
        {
            DoubleCollection doubleValues = GetDoubleValues(basedlinedScale, notBaselinedScale, useBaselineCompensation, probeToneFrequency, useAutoScaling);

            foreach (TympGraphVm viewModel in _viewModels)
            {
                if (viewModel is ManualTympGraphVM && !useAutoScaling)
                {
                    // Recomputes with autoscaling forced on; the minimum still depends on baseline
                    // compensation.
                    var doubleValuesForManual = GetDoubleValues(basedlinedScale, notBaselinedScale, useBaselineCompensation, probeToneFrequency, true);
                    viewModel.UpdateYAxis(doubleValuesForManual);
                }
                else
                {
                    viewModel.UpdateYAxis(doubleValues);
                }
            }

            // Must run after the axis update, since it compares ECV values with the new YMax.
            UpdateEcvOverflowLimit();
            _cache.BaselinedScale = basedlinedScale;
            _cache.NotBaselinedScale = notBaselinedScale;
            _cache.UpdateYAxis_UseBaseLineCompensation = useBaselineCompensation;
            _cache.ProbeToneFrequency = probeToneFrequency;
            _cache.UseAutoScaling = useAutoScaling;
            _cache.UpdateYAxisDataIsValid = true;
        }

        /// <summary>
        /// Fixed mode example: compensation on and probe tone 1000 pick the baselined scale, and
        /// the multiply flag is true because 1000 &gt; 226. Auto mode example: visible curves
        /// reaching 12 give a scale from UiEnumUtil.GetScale with the flag true, because 12 &gt; 9.
        /// </summary>
        private DoubleCollection GetDoubleValues(VerticalTympScale basedlinedScale,
            VerticalTympScale notBaselinedScale, bool useBaselineCompensation, int probeToneFrequency, bool useAutoScaling)
        {
            double minValue = GetMinValueForAutoScaling(useBaselineCompensation, useAutoScaling);
            double maxValue = GetMaxValueForAutoScaling(useAutoScaling);
            VerticalTympScale appliedScale = GetAppliedScale(basedlinedScale, notBaselinedScale,
                useBaselineCompensation, useAutoScaling, minValue, maxValue);

            bool shouldWeMultiplyBy2 = ShouldWeMultiplyByTwo(useAutoScaling, probeToneFrequency, maxValue);
            DoubleCollection doubleValues = appliedScale.GetDoubles(shouldWeMultiplyBy2);

            return doubleValues;
        }

        /// <summary>
        /// In binaural view a graph compares the larger of its two ECV values with YMax; otherwise
        /// only the measured ear's value is used. UpdateCurves resets both values to -100 before
        /// drawing, so a graph without a thick curve stays below any YMax above -100.
        /// </summary>
        private void UpdateEcvOverflowLimit()
        {
            foreach (TympGraphVm viewModel in _viewModels)
            {
                double ecvValue = _tympScreeningVo.UseBinauralView
                    ? Math.Max(viewModel.RightECVBarGraphVm.ECVValue, viewModel.LeftECVBarGraphVm.ECVValue)
                    : (_generalMs.Ear == Ear.Right ? viewModel.RightECVBarGraphVm.ECVValue : viewModel.LeftECVBarGraphVm.ECVValue);

                if (ecvValue > viewModel.YMax)
                {
                    viewModel.EcvBarOverflowVisibility = true;
                }
                else
                {
                    viewModel.EcvBarOverflowVisibility = false;
                }
            }
        }

        /// <summary>
        /// Fixed scale: the flag follows the probe tone, so 226 gives false and 678 gives true; the
        /// -1 passed from AddViewModel gives false. Autoscale: it follows the curve maximum, so 9
        /// gives false and 9.5 gives true.
        /// </summary>
        private bool ShouldWeMultiplyByTwo(bool useAutoScaling, int probeToneFrequency, double maxValue)
        {
            if(!useAutoScaling)
            {
                return probeToneFrequency > 226;
            }

            return maxValue > 9;
        }

        /// <summary>
        /// Fixed mode picks the configured scale for the compensation state; auto mode builds one
        /// from the curve range.
        /// </summary>
        private VerticalTympScale GetAppliedScale(VerticalTympScale basedlinedScale, VerticalTympScale notBaselinedScale,
            bool useBaselineCompensation, bool useAutoScaling, double minValue, double maxValue)
        {
            if (!useAutoScaling)
            {
                return useBaselineCompensation ? basedlinedScale : notBaselinedScale;
            }

            return UiEnumUtil.GetScale(minValue, maxValue);
        }

        /// <summary>
        /// The minimum is 0 unless both compensation and autoscaling are on. Then it is the lowest
        /// point of the visible curves on the graph with the most curves, or 0 when there are no
        /// graphs or no visible curves.
        /// </summary>
        private double GetMinValueForAutoScaling(bool useBaselineCompensation, bool useAutoScaling)
        {
            if (!useBaselineCompensation  || !useAutoScaling) 
                return 0;

            if (!_viewModels.Any())
                return 0;

            var allCurves = GetViewModelWithMostTympCurves().GetShapes<TympCurveShape>().Where(curve => curve.IsVisibleShape).ToList();
            if (!allCurves.Any())
                return 0;

            return allCurves.Min(curve => curve.GetMinY());
        }

        /// <summary>
        /// The maximum is the highest point of the visible curves on the graph with the most
        /// curves. It is 0 when autoscaling is off, no graphs exist, or none of that graph's curves
        /// is visible.
        /// </summary>
        private double GetMaxValueForAutoScaling(bool useAutoScaling)
        {
            if (!useAutoScaling)
                return 0;

            if (!(_viewModels.Any()))
                return 0;

            var allCurves = GetViewModelWithMostTympCurves().GetShapes<TympCurveShape>().Where(curve => curve.IsVisibleShape).ToList();
            if (!allCurves.Any())
                return 0;

            return allCurves.Max(curve => curve.GetMaxY());
        }

        private TympGraphVm GetViewModelWithMostTympCurves()
        {
            // Callers must add at least one view model first. SetHorizontalScaleOnGraph, reached
            // through UpdateCurves, skips this call when the list is empty.
            var count = _viewModels.Count();
            if (count == 0)
            {
                throw new InvalidOperationException("_viewModels is empty!");
            }

            if (count == 1)
            {
                return _viewModels.Single();
            }
			
            // OrderBy is stable, so among graphs tied for the most curves the one added last is
            // returned.
            return _viewModels.OrderBy(vm => vm.GetShapes<TympCurveShape>().Count).Last();
        }
     
        /// <summary>
        /// Every graph first loses its curve and TPP shapes and has both ECV values reset to -100.
        /// A model whose Tests is null therefore leaves empty graphs and returns before the cache
        /// is updated. Curves are drawn per quantity: right ear, then left, then the current curve
        /// into reflex graphs.
        /// </summary>
        public void UpdateCurves(ITympReadModel tymp, LeftRightBoth viewSide, TympCurvePresentation curvePresentation, BaselineCompensation baselineCompensation, BaselineReference baselineReference)
        {
            foreach (TympGraphVm viewModel in _viewModels)
            {
                viewModel.RemoveShapes<TympCurveShape>();
                viewModel.RemoveShapes<TppLineShape>();
                viewModel.LeftECVBarGraphVm.ECVValue = -100;
                viewModel.RightECVBarGraphVm.ECVValue = -100;
            }

            if (tymp.Tests == null)
            {
                return;
            }

            // Example: presentation B with every test below the impedance data level sets this
            // true. The legends then show the no-license note and no curves are drawn; Y_X never
            // triggers it.
            bool showExtraInfoAsMissingLicense = curvePresentation != TympCurvePresentation.Y_X && !tymp.Tests.Any(t =>t.DataLevel == DataLevels.Impedance);
            if (showExtraInfoAsMissingLicense != _showExtraInfoAsMissingLicense)
            {
                _showExtraInfoAsMissingLicense = showExtraInfoAsMissingLicense;
                foreach (TympGraphVm viewModel in _viewModels)
                {
                    viewModel.SetLegendExtraInfo(StringResource.NoLicenseToShowBandG, showExtraInfoAsMissingLicense);
                }
            }

            if (showExtraInfoAsMissingLicense)
            {
                return;
            }

            // Graphs whose IsReflex is false receive every right and left curve; reflex graphs get
            // only the current curve further down.
            var reflectiveViewModels = _viewModels.Where(vm => !vm.IsReflex).ToList();

            IList<TympQuantity> quantities = ConvertPresentationToQuantities(curvePresentation);
            foreach (TympQuantity quantity in quantities)
            {
                // The operation depends on the quantity and on whether compensation is
                // SinusoidalWJ.
                ComplexOperation operationType = quantity.GetComplexOperation(baselineCompensation == BaselineCompensation.SinusoidalWJ);

                // Tests are walked from highest id to lowest, and each ear gets its own drawing
                // service that knows that ear's thick curve id.
                var testList = tymp.Tests.OrderByDescending(t => t.TestId);
                int? thickRightId = GetThickCurveNumber(testList, Ear.Right);
                var serviceRight = new TympCurveDrawingService(Ear.Right, thickRightId);
                // An excluded test is still drawn when it is the thick curve for its ear.
                foreach (ITympTest test in testList.Where(test => (test.Ear == Ear.Right) && (test.Included || test.TestId == thickRightId)))
                {
                    AddCurve(reflectiveViewModels, test, quantity, operationType, baselineCompensation, baselineReference, curvePresentation, serviceRight);
                }

                int? thickLeftId = GetThickCurveNumber(testList, Ear.Left);
                var serviceLeft = new TympCurveDrawingService(Ear.Left, thickLeftId);
                foreach (ITympTest test in testList.Where(test => (test.Ear == Ear.Left) && (test.Included || test.TestId == thickLeftId)))
                {
                    AddCurve(reflectiveViewModels, test, quantity, operationType, baselineCompensation, baselineReference, curvePresentation, serviceLeft);
                }

                // SingleOrDefault throws if two tests share the current curve number. The curve
                // reuses the service of its ear, so its drawing count continues from that ear's
                // curves.
                ITympTest currentTympTest = testList.SingleOrDefault(test => test.TestId == _derivedReadModel.GetCurrentCurveNumber());
                if (currentTympTest != null)
                {
                    var reflexViewModels = _viewModels.Where(vm => vm.IsReflex).ToList();
                    var service = (currentTympTest.Ear == Ear.Right) ? serviceRight : serviceLeft;
                    AddCurve(reflexViewModels, currentTympTest, quantity, operationType, baselineCompensation, baselineReference, curvePresentation, service);
                }
            }
            
            _cache.Tymp = tymp;
			_cache.ViewSide = viewSide;
            _cache.UpdateCurves_TympCurvePresentation = curvePresentation;
            _cache.UpdateCurves_BaselineCompensation = baselineCompensation;
            _cache.UpdateCurves_BaselineReference = baselineReference;
            _cache.UpdateCurvesDataIsValid = true;
        }

        /// <summary>
        /// The curve selected in the options is thick only for its own ear and only if it exists in
        /// these tests. Otherwise the derived read model's current curve for the ear is used.
        /// Example: curve 3 selected on the left, asked for the right ear, falls through to the
        /// derived model.
        /// </summary>
        private int? GetThickCurveNumber(IEnumerable<ITympTest> tests, Ear ear)
        {
            List<ITympTest> testList = tests.ToList();

            // The thick can be chosen in SA options
            int? numberFromOptions = _tympScreeningVo.MyTympSelectionState.GetSelectedCurveNumber();
            Ear earFromOptions = _tympScreeningVo.MyTympSelectionState.GetSelectedEar();
            if (!numberFromOptions.HasValue || ear != earFromOptions)
            {
                return GetThickCurveNumberFromDerivedReadModel(testList, ear);
            }

            bool curveOptionIsValid = testList.Any(test => test.TestId == numberFromOptions.Value);
            if(curveOptionIsValid)
            {
                return numberFromOptions.Value;
            }

            return GetThickCurveNumberFromDerivedReadModel(testList, ear);
        }

        /// <summary>
        /// A curve number of 0 or one not found among the tests yields no thick curve.
        /// </summary>
        private int? GetThickCurveNumberFromDerivedReadModel(List<ITympTest> testList, Ear ear)
        {
            int curveNumber = _derivedReadModel.GetCurrentCurveNumber(ear);

            if (curveNumber == 0)
            {
                return null;
            }

            bool curveIsValid = testList.Any(test => test.TestId == curveNumber);
            return (curveIsValid) ? (int?) curveNumber : null;
        }

        /// <summary>
        /// In monaural view, tests on the other ear are hidden; binaural view shows both ears. A
        /// hidden curve is still passed on to the drawing service with the flag false.
        /// </summary>
        private bool ShouldWeShow(ITympTest test, bool isReflex)
        {
            if(!_tympScreeningVo.UseBinauralView && test.Ear != _generalMs.Ear)
            {
                return false;
            }
            

            return true;
        }

        /// <summary>
        /// Returns zero when compensation is off. A running test that is not a single sweep uses
        /// its baseline while running; otherwise the stored derived baseline is used. If either
        /// part of that is NaN, zero is used instead.
        /// </summary>
        private static Complex ExtractBaselineForGraph(ITympTest test, BaselineCompensation baselineCompensation, BaselineReference baselineReference)
        {
            Complex baseline = new Complex(0, 0);
            if (!baselineCompensation.IsInUse())
            {
                return baseline;
            }

            if(test.IsRunning && test.SweepSpeed != TympSweepSpeed.SingleSweep)
            {
                return test.BaselineWhenRunning;
            }

            baseline = test.OriginalDerivedValues.Baseline;
            if (Double.IsNaN(baseline.Real) || Double.IsNaN(baseline.Imaginary))
            {
                baseline = new Complex(0, 0);
            }

            return baseline;
        }

        /// <summary>
        /// The drawn-curve counter rises once per test per call, not once per graph, and
        /// baseline-compensated points are computed once and shared by all graphs in the list. The
        /// first graph's IsReflex stands for the whole list.
        /// </summary>
        private void AddCurve(List<TympGraphVm> viewModels, ITympTest test, TympQuantity quantity, ComplexOperation operationType,
            BaselineCompensation baselineCompensation, BaselineReference baselineReference, 
            TympCurvePresentation curvePresentation, TympCurveDrawingService service)
        {
            if (!viewModels.Any())
            {
                return;
            }

            bool isReflex = viewModels.First().IsReflex;
            bool shouldWeShow = ShouldWeShow(test, isReflex);
            if (shouldWeShow)
            {
                service.IncrementNumberOfDrawnCurves();
            }

            Complex baseline = ExtractBaselineForGraph(test, baselineCompensation, baselineReference);
            List<ISymbol> valuePoints = TympCurveDrawingService.ExtractBaseLineCompPoints(test.Curve, baseline, operationType);

            foreach (TympGraphVm viewModel in viewModels)
            {
                AddCurveToGraph(viewModel, test, quantity, service, shouldWeShow, valuePoints, baselineCompensation, baselineReference, curvePresentation);
            }
        }

        /// <summary>
        /// Manual graphs skip tests that are not single sweeps. A curve shape is added even when
        /// hidden. The TPP line and ECV value are set only for shown curves on graphs whose
        /// IsReflex is false, and the ECV comes only from the thick curve.
        /// </summary>
        private void AddCurveToGraph(TympGraphVm viewModel, ITympTest test, TympQuantity quantity, TympCurveDrawingService service, bool shouldWeShow, List<ISymbol> valuePoints, 
            BaselineCompensation baselineCompensation, BaselineReference baselineReference,
            TympCurvePresentation curvePresentation)
        {
            if(viewModel.IsManual && test.SweepSpeed != TympSweepSpeed.SingleSweep)
            {
                return;
            }

            TympCurveShape tympCurveShape = service.GetCurveShape(quantity, test.TestId, true, shouldWeShow, valuePoints, viewModel.IsReflex);
            viewModel.AddShape(tympCurveShape);

            if (!shouldWeShow || viewModel.IsReflex)
            {
                return;
            }

            TympTestDerivedValues derivedValues = test.OriginalDerivedValues;
            if (test.Ear == Ear.Left)
            {
                // An existing left TPP shape on the graph is reused, and SetSingleShape keeps one
                // left TPP line per graph.
                TppLineShape tppLineShape = GetTppShape<TppLeftLineShape>(viewModel, test, service);
                if (tppLineShape != null)
                {
                    tppLineShape.MarkerMovedEvent -= TppShape_MarkerMovedEvent; // Do not subscribe twice
                    tppLineShape.MarkerMovedEvent += TppShape_MarkerMovedEvent;
                    viewModel.SetSingleShape<TppLeftLineShape>(tppLineShape);
                }

                // Only the thick curve's ECV reaches the bar; drawing order decides nothing here.
                if (service.IsThick(test.TestId, test.Ear))
                {
                    viewModel.LeftECVBarGraphVm.ECVValue = derivedValues.ECV;
                }
            }
            else
            {
                TppLineShape tppLineShape = GetTppShape<TppRightLineShape>(viewModel, test, service);
                if (tppLineShape != null)
                {
                    tppLineShape.MarkerMovedEvent -= TppShape_MarkerMovedEvent;  // Do not subscribe twice
                    tppLineShape.MarkerMovedEvent += TppShape_MarkerMovedEvent;
                    viewModel.SetSingleShape<TppRightLineShape>(tppLineShape);
                }

                if (service.IsThick(test.TestId, test.Ear))
                {
                    viewModel.RightECVBarGraphVm.ECVValue = derivedValues.ECV;
                }
            }
        }

        /// <summary>
        /// Returns the graph's existing shape of type T if any. Otherwise it creates one through
        /// the service, spanning YMin to YMax at the stored TPP, but only when a service and a test
        /// are given. Without a service, as in UpdateTppShapeValue, it returns null when none
        /// exists.
        /// </summary>
        private T GetTppShape<T>(TympGraphVm viewModel, ITympTest test, TympCurveDrawingService service = null) where T : TppLineShape
        {
            T tppLineShape = viewModel.Shapes.FirstOrDefault(x => x is T) as T;
            if (tppLineShape == null)
            {
                if (service != null && test != null)
                {
                    var derivedValues = test.OriginalDerivedValues;
                    tppLineShape = service.GetTppShape(test.TestId, test.Included,
                        derivedValues.Tpp, viewModel.YMin, viewModel.YMax) as T;
                }
            }
            return tppLineShape;
        }

        /// <summary>
        /// Moves an existing TPP marker back to the test's stored TPP, for example after an edit is
        /// refused on a read-only model.
        /// </summary>
        private void UpdateTppShapeValue(ITympTest test, TympGraphVm viewModel)
        {
            TppLineShape tppLine;
            if (test.Ear == Ear.Left)
            {
                tppLine = GetTppShape<TppLeftLineShape>(viewModel, test);
            }
            else
            {
                tppLine = GetTppShape<TppRightLineShape>(viewModel, test);
            }

            if (tppLine != null)
            {
                tppLine.Value = test.OriginalDerivedValues.Tpp;
            }
        }

        /// <summary>
        /// The marker tag carries the curve number; any other tag is ignored, as are unknown curve
        /// numbers. The new TPP is clamped to the X range of the first graph whose IsReflex is
        /// false. Example: range -400 to 200 and marker at 250 gives 200.
        /// </summary>
        private void TppShape_MarkerMovedEvent(object sender, MarkerMoveEventArgs e)
        {
            var curveNumber = e.Tag as int?;
            if (curveNumber != null)
            {
                ITympReadModel readModel = _tympController.GetCurrentModel();
                ITympTest test = readModel.Tests.FirstOrDefault(t => t.TestId == curveNumber.Value);
                if (test == null)
                {
                    return;
                }

                TympGraphVm tympGraphVm = _viewModels.FirstOrDefault(vm => !vm.IsReflex);
                if (tympGraphVm == null)
                {
                    return;
                }

                double min = tympGraphVm.XMin;
                double max = tympGraphVm.XMax;

                double tpp = Math.Min(Math.Max(min, e.MarkerValue), max);

                UpdateTppInModel(test, tpp, tympGraphVm);
            }
        }

        /// <summary>
        /// On a read-only model the marker snaps back to the stored value and no command is sent.
        /// Otherwise the model is made editable before the command is built, so the command carries
        /// the id of the editable model.
        /// </summary>
        private void UpdateTppInModel(ITympTest test, double tpp, TympGraphVm viewModel)
        {
            if (test == null)
            {
                return;
            }

            ITympReadModel readModel = _tympController.GetCurrentModel();
            if (readModel != null && readModel.IsReadOnly)
            {
                // Redraw the point where it belongs
                if (test != null)
                {
                    UpdateTppShapeValue(test, viewModel);
                }
                return;
            }

            _tympController.EnsureEditableModel();
            var command = new ChangeTympCurveCommand(new TransactionId(), _tympController.GetCurrentModelId(), test.TestId, tpp);
            _messenger.Send(command);
        }

        /// <summary>
        /// Full refresh after the data model changes; the norm area is computed before the curves,
        /// and header and unit follow because they depend on the tests.
        /// </summary>
        private void HandleEvent(DataModelUpdatedEvent<TympId, DateTime, List<TympTest>> ev)
        {
            UpdateNormAreaStatus();
            UpdateCurves();
            SetHeaderText();
            SetTympUnit(_generalVo.Unit ?? DefaultValueConstants.DefaultUnit);
        }

        /// <summary>
        /// A different active model needs new norm area, curves and unit label; the header is not
        /// recomputed here.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            UpdateNormAreaStatus();
            UpdateCurves();
            SetTympUnit(_generalVo.Unit ?? DefaultValueConstants.DefaultUnit);
        }

        /// <summary>
        /// Curve-only refreshes follow for completed curves, stored points, rearranged curves,
        /// received data and changed curves.
        /// </summary>
        private void HandleEvent(TympCurveCompletedEvent ev)
        {
            UpdateCurves();
        }

        private void HandleEvent(TympPointsStoredEvent ev)
        {
            UpdateCurves();
        }

        /// <summary>
        /// A deleted curve can change the selection, the probe tones present and the header, so all
        /// of these are recomputed.
        /// </summary>
        private void HandleEvent(TympCurveDeletedEvent ev)
        {
            UpdateNormAreaStatus();
            UpdateCurves();
            SetHeaderText();
            SetTympUnit(_generalVo.Unit ?? DefaultValueConstants.DefaultUnit);
        }

        /// <summary>
        /// An initialized curve may bring a new probe tone, so only the unit label and norm area
        /// are refreshed, not the curves.
        /// </summary>
        private void HandleEvent(TympCurveInitializedEvent ev)
        {
            SetTympUnit(_generalVo.Unit ?? DefaultValueConstants.DefaultUnit);
            UpdateNormAreaStatus();
        }

        private void HandleEvent(TympCurveRearrangedEvent ev)
        {
            UpdateCurves();
        }

        /// <summary>
        /// Inclusion changes the probe tones counted for the norm area and the curves drawn.
        /// </summary>
        private void HandleEvent(TympCurveIncludedChangedEvent ev)
        {
            UpdateNormAreaStatus();
            UpdateCurves();
        }

        /// <summary>
        /// A new probe tone changes the fixed vertical scale and the unit label. A new ear changes
        /// the legend colour, the header and which curves are shown. The norm area is recomputed in
        /// every case.
        /// </summary>
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            UpdateNormAreaStatus();
            if (ev.HasNewProbeTone())
            {
                SetVerticalScaleOnGraph(_tympScreeningVo.VerticalTympScaleBaselined ?? DefaultValueConstants.VerticalTympScaleBaselined,
                    _tympScreeningVo.VerticalTympScaleNotBaselined ?? DefaultValueConstants.VerticalTympScaleNotBaselined,
                    (_tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation).IsInUse());

                SetTympUnit(_generalVo.Unit ?? DefaultValueConstants.DefaultUnit);
            }

            if (ev.HasNewEar())
            {
                SetLegendOnGraph();
                SetHeaderText();
                UpdateCurves();
            }
        }

        /// <summary>
        /// Only a change that carries a unit updates the label.
        /// </summary>
        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            AdmittanceUnit? unit = ev.GetUnit();
            if (unit.HasValue)
            {
                SetTympUnit(unit.Value);
            }
        }

        /// <summary>
        /// Each changed option sets flags, and the work then runs in a fixed order: Y axis,
        /// pressure scale, legend, header, norm area and unit (always), and curves last.
        /// UpdateCurves sets both scales again itself.
        /// </summary>
        private void HandleEvent(TympScreeningViewOptionsUpdatedEvent ev)
        {
            bool updateYAxis = false;
            bool updateHorizontalScale = false;
            bool updateLegend = false;
            bool updateCurves = false;
            bool updateHeader = false;

            var baselineCompensation = ev.GetBaselineCompensation();
            var baselineReference = ev.GetBaselineReference();
            if (baselineCompensation.HasValue || baselineReference.HasValue)
            {
                updateCurves = updateLegend = updateYAxis = true;
            }

            var selectionState = ev.GetTympMeasurementSelectionState();
            if (selectionState.HasValue)
            {
                updateHeader = true;
            }

            var curvePresentation = ev.GetTympCurvePresentation();
            if (curvePresentation.HasValue)
            {
                updateLegend = updateCurves = true;
            }

            var verticalTympScaleBaselined = ev.GetVerticalTympScaleBaselined();
            if (verticalTympScaleBaselined.HasValue)
            {
                updateYAxis = updateCurves = true;
            }

            var verticalTympScaleNotBaselined = ev.GetVerticalTympScaleNotBaselined();
            if (verticalTympScaleNotBaselined.HasValue)
            {
                updateYAxis = updateCurves = true;
            }

            var useAutoScaling = ev.GetUseAutoScale();
            if(useAutoScaling.HasValue)
            {
                updateYAxis = updateCurves = true;
            }

            var useBinauralView = ev.GetUseBinauralView();
            if (useBinauralView.HasValue)
            {
                updateCurves = updateLegend = updateHeader = true;
            }

            var useDefaultPressureScale = ev.GetUseDefaultPressureScale();
            if (useDefaultPressureScale.HasValue)
            {
                updateHorizontalScale = true;
            }

            var selectionArgs = ev.TympSelectionArgs;
            if(selectionArgs.HasValue)
            {
                updateCurves = true;
            }

            if (updateYAxis)
            {
                SetVerticalScaleOnGraph(_tympScreeningVo.VerticalTympScaleBaselined ?? DefaultValueConstants.VerticalTympScaleBaselined,
                    _tympScreeningVo.VerticalTympScaleNotBaselined ?? DefaultValueConstants.VerticalTympScaleNotBaselined,
                    (_tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation).IsInUse());
            }

            if (updateHorizontalScale)
            {
                SetHorizontalScaleOnGraph();
            }

            if (updateLegend)
            {
                SetLegendOnGraph();
            }

            if (updateHeader)
            {
                SetHeaderText();
            }

            UpdateNormAreaStatus();
            SetTympUnit(_generalVo.Unit ?? DefaultValueConstants.DefaultUnit);
            if(updateCurves)
            {
                UpdateCurves();
            }
        }

        private void HandleEvent(TympCurvesDataReceivedEvent ev)
        {
            UpdateCurves();
        }

        private void HandleEvent(TympCurveChangedEvent ev)
        {
            UpdateCurves();
        }

        /// <summary>
        /// The vertical scale is set before the redraw, so autoscaling measures the shapes left
        /// from the previous drawing. The pressure scale follows, then the curves. ECV overflow is
        /// rechecked last because drawing resets the ECV values.
        /// </summary>
        protected void UpdateCurves()
        {
            ITympReadModel tymp = _tympController.GetCurrentModel();
            // Binaural view uses both sides; otherwise the measured ear is converted to its side.
            LeftRightBoth leftRightBoth = _tympScreeningVo.UseBinauralView ? LeftRightBoth.Both : _generalMs.Ear.FromEar();

            SetVerticalScaleOnGraph(_tympScreeningVo.VerticalTympScaleBaselined ?? DefaultValueConstants.VerticalTympScaleBaselined,
                _tympScreeningVo.VerticalTympScaleNotBaselined ?? DefaultValueConstants.VerticalTympScaleNotBaselined,
                (_tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation).IsInUse());

            SetHorizontalScaleOnGraph();
            UpdateCurves(tymp, leftRightBoth, 
                _tympScreeningVo.TympCurvePresentation, _tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation, _tympScreeningVo.BaselineReference);
            UpdateEcvOverflowLimit();
        }

        /// <summary>
        /// Autoscaling applies only when the option is on and the current model has at least one
        /// test.
        /// </summary>
        private void SetVerticalScaleOnGraph(VerticalTympScale baselinedScale, VerticalTympScale notBasedlinedScale, bool useBaselineCompensation)
        {
            ProbeToneFrequencyCalculator pfCalculator = new ProbeToneFrequencyCalculator( _tympController.GetCurrentModel(), _generalMs, _tympScreeningVo);
            int probeToneFrequency = pfCalculator.GetProbeToneFrequency();
            bool useAutoScaling = (_tympScreeningVo.UseAutoScale ?? DefaultValueConstants.UseAutoScale) && !IsCurrentTympEmpty();
            UpdateYAxis(baselinedScale, notBasedlinedScale, useBaselineCompensation, probeToneFrequency, useAutoScaling);
        }

        /// <summary>
        /// The empty check is needed because GetViewModelWithMostTympCurves throws on an empty
        /// list.
        /// </summary>
        private void SetHorizontalScaleOnGraph()
        {
            if (_viewModels.Count == 0)
            {
                return;
            }

            PressureScaleCalculator pressureCalculator = new PressureScaleCalculator(GetViewModelWithMostTympCurves(), _tympScreeningVo);
            bool useDefaultPressureScale = pressureCalculator.GetPressureScale();
            SetPressureScale(useDefaultPressureScale);
        }

        /// <summary>
        /// Rebuilds all legends from the current options and the measured ear.
        /// </summary>
        private void SetLegendOnGraph()
        {
            UpdateLegend(_tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation,
                _tympScreeningVo.TympCurvePresentation, _generalMs.Ear, _tympScreeningVo.UseBinauralView);
        }

        /// <summary>
        /// Treats a missing model or a null or empty test list as empty.
        /// </summary>
        private bool IsCurrentTympEmpty()
        {
            ITympReadModel model = _tympController.GetCurrentModel();
            return model == null || model.Tests == null || !model.Tests.Any();
        }

        /// <summary>
        /// Works out whether the norm area may show and for which probe tone, installs that
        /// overlay, then sets visibility. Visibility also requires compensation and the Y_X
        /// presentation.
        /// </summary>
        private void UpdateNormAreaStatus()
        {
            LeftRightBoth side = _tympScreeningVo.UseBinauralView ? LeftRightBoth.Both : _generalMs.Ear.FromEar();

            ITympReadModel tymp = _tympController.GetCurrentModel();

            int probeToneFrequency;
            bool allowShowNormArea = GetAllowShowNormArea(tymp, side, _tympScreeningVo.ShowNormArea ?? DefaultValueConstants.ShowNormArea, _generalMs.ProbeToneFrequency, out probeToneFrequency);
            TympNormDataOverlay data = GetNormDataFromProbeTone(probeToneFrequency);
            SetNormArea(data);

            UpdateShowNormArea(allowShowNormArea, (_tympScreeningVo.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation).IsInUse(), _tympScreeningVo.TympCurvePresentation);
        }

        /// <summary>
        /// The option off or no model gives false. No included tests gives true at the configured
        /// tone. A selected curve gives true at its tone. Otherwise the included tests on the side
        /// must share exactly one tone. Example: included tests at 226 and 1000 give false, and the
        /// overlay tone stays at the configured value.
        /// </summary>
        private bool GetAllowShowNormArea(ITympReadModel tymp, LeftRightBoth side, bool configuredShowNormArea, int configuredProbeToneFrequency, out int overlayFreq)
        {
            overlayFreq = configuredProbeToneFrequency;
            if (tymp == null || !configuredShowNormArea)
            {
                return false;
            }
          
            if (tymp.Tests == null || tymp.Tests.Count == 0 || !tymp.Tests.Any(t => t.Included))
            {
                return true;
            }

            int? probeToneFromOptions = GetSelectedProbeToneFrequency(tymp);
            if (probeToneFromOptions.HasValue)
            {
                overlayFreq = probeToneFromOptions.Value;
                return true;
            }

            var probeToneFrequencies = GetVisibleProbeToneFrequencies(tymp, side);
            bool showNormArea = probeToneFrequencies.Count() == 1;
            if (showNormArea)
            {
                overlayFreq = probeToneFrequencies.First();
            }
            return showNormArea;
        }

        private List<int> GetVisibleProbeToneFrequencies(ITympReadModel tymp, LeftRightBoth side)
        {
            // The selected curve's tone is added before duplicates are removed.
            IEnumerable<int> probeToneFrequencies = GetIncludedProbeToneFrequencies(tymp, side);

            int? probeToneFromOptions = GetSelectedProbeToneFrequency(tymp);
            if (probeToneFromOptions.HasValue)
            {
                probeToneFrequencies = probeToneFrequencies.Add(probeToneFromOptions.Value);
            }

            return probeToneFrequencies.Distinct().ToList();
        }

        /// <summary>
        /// Binaural view counts included tests of both ears; otherwise only those matching the
        /// side.
        /// </summary>
        private static IEnumerable<int> GetIncludedProbeToneFrequencies(ITympReadModel tymp, LeftRightBoth side)
        {
            if (side == LeftRightBoth.Both)
            {
                return tymp.Tests.Where(t => t.Included)
                               .Select(p => p.ProbeToneFrequency); 
            }

            return tymp.Tests.Where(t => t.Included && Match(t.Ear, side))
                           .Select(p => p.ProbeToneFrequency);
        }
        
        private int? GetSelectedProbeToneFrequency(ITympReadModel tymp)
        {
            int? curveNumber = _tympScreeningVo.MyTympSelectionState.GetSelectedCurveNumber();
            if (!curveNumber.HasValue)
            {
                return null;
            }

            return GetSelectedProbeToneFrequency(tymp, curveNumber.Value);
        }

        /// <summary>
        /// SingleOrDefault throws if two tests share the curve number; no match returns null.
        /// </summary>
        private int? GetSelectedProbeToneFrequency(ITympReadModel tymp, int curveNumber)
        {
            ITympTest test = tymp.Tests.SingleOrDefault(t => t.TestId == curveNumber);
            if(test == null)
            {
                return null;
            }

            return (int?)test.ProbeToneFrequency;
        }

        /// <summary>
        /// Both never matches here, which is why GetIncludedProbeToneFrequencies handles it first.
        /// </summary>
        private static bool Match(Ear ear, LeftRightBoth lbr)
        {
            return ear == Ear.Left && lbr == LeftRightBoth.left ||
                ear == Ear.Right && lbr == LeftRightBoth.right;
        }

        /// <summary>
        /// Looks up the configured overlay by index. Any probe tone other than 678, 800 or 1000
        /// falls to the 226 entry, so 500 gives the 226 overlay.
        /// </summary>
        private TympNormDataOverlay GetNormDataFromProbeTone(int probeToneFrequency)
        {
            switch (probeToneFrequency)
            {
                case 678:
                    {
                        return _tympScreeningVo.NormAreas[(int) TympNormDataPresentationIndex.P678];
                    }
                case 800:
                    {
                        return _tympScreeningVo.NormAreas[(int)TympNormDataPresentationIndex.P800];
                    }
                case 1000:
                    {
                        return _tympScreeningVo.NormAreas[(int)TympNormDataPresentationIndex.P1000];
                    }
                    case 226:
                default:
                    {
                        return _tympScreeningVo.NormAreas[(int)TympNormDataPresentationIndex.P226];
                    }
            }
        }

        /// <summary>
        /// Used as the first legend text, not for the graph header. Compensation off gives an empty
        /// label. Y_X shows the component label for SinusoidalWJ and the magnitude label for other
        /// compensation, while B, G and B_and_G always show the component label. Unknown
        /// presentations throw.
        /// </summary>
        private static string GetHeaderText(BaselineCompensation baselineCompensation, TympCurvePresentation curvePresentation)
        {
            if (!baselineCompensation.IsInUse())
            {
                return string.Empty; // no compensation at all, so do not show any labels
            }

            switch (curvePresentation)
            {
                case TympCurvePresentation.Y_X:
                {
                    return (baselineCompensation == BaselineCompensation.SinusoidalWJ) 
                        ? EnumStrings.ComponentCompensated
                        : EnumStrings.MagCompensated;
                }
                case TympCurvePresentation.B_and_G:
                case TympCurvePresentation.B:
                case TympCurvePresentation.G:
                {
                    return EnumStrings.ComponentCompensated;
                }
            }

            throw new ArgumentOutOfRangeException("curvePresentation");
        }

        /// <summary>
        /// B_and_G shares the B label; an unknown presentation throws.
        /// </summary>
        private static string GetFirstLegendText(TympCurvePresentation curvePresentation)
        {
            switch (curvePresentation)
            {
                case TympCurvePresentation.Y_X: return EnumStrings.Y;
                case TympCurvePresentation.B_and_G:
                case TympCurvePresentation.B:
                    return EnumStrings.B;
                case TympCurvePresentation.G:
                    return EnumStrings.G;
            }
            throw new ArgumentOutOfRangeException("curvePresentation");
        }
        /// <summary>
        /// B_and_G yields susceptance then conductance, so UpdateCurves draws every test twice in
        /// that order.
        /// </summary>
        private static IList<TympQuantity> ConvertPresentationToQuantities(TympCurvePresentation presentation)
        {
            switch (presentation)
            {
                case TympCurvePresentation.Y_X:
                    {
                        return new List<TympQuantity> { TympQuantity.Admittance };
                    }
                case TympCurvePresentation.G:
                    {
                        return new List<TympQuantity> { TympQuantity.Conductance };
                    }
                case TympCurvePresentation.B:
                    {
                        return new List<TympQuantity> { TympQuantity.Susceptance };
                    }
                case TympCurvePresentation.B_and_G:
                    {
                        return new List<TympQuantity> { TympQuantity.Susceptance, TympQuantity.Conductance };
                    }
            }
            throw new ArgumentException("ConvertPresentationToQuantities says " + presentation + " unknown");
        }
    }
}
