/*
 * Drives the tymp screening screen. It keeps a tymp graph and a result table attached to their
 * updaters, shows the live probe status from online device values, and builds one reflex screening
 * graph for each probe-tone frequency and ear. Messenger events are registered in Initialize and
 * dropped in Uninitialize, and VisibleChanged calls these when the view is shown or hidden. Each
 * reflex-related event ends in UpdateReflexScreeningData, which balances the set of per-frequency
 * graphs, sorts them, then fills each ear's graphs with shapes. Each shape keeps its test in
 * CurveTag, so the delete, swap-ear and no-response handlers can read the test back and send
 * commands through the messenger. AlwaysShowTests adds locally built screening tests for the
 * stimulus types chosen in the view options, so those graphs appear before anything is measured.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using SweepDirection = IxbeVel.Immittance.Interface.SweepDirection;
using ProbeStatusKind = IxbeVel.Immittance.TestModel.Interface.ProbeStatus;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    /// <summary>
    /// Every bindable property below reads and writes through GetValue/SetValue, keyed by a string
    /// equal to its own name, so a property and its key string must be renamed together.
    /// </summary>
    [RegisterType(typeof(ITympScreeningVm))]
    [RegisterResource("TmResources.xaml")]
    public class TympScreeningVm : ViewModelBase, ITympScreeningVm, IDependency
    {
        #region Private Events

        /// <summary>
        /// Ignores the event's payload and reads the injected _onlineValues instance instead.
        /// Updates are dropped while the device is disconnected, so the probe status stays as the
        /// disconnect handler left it.
        /// </summary>
        private void HandleEvent(OnlineValuesUpdatedEvent ev)
        {
            if (!_deviceDetails.Connected) return;
            UpdateFromOnlineValues(_onlineValues);
        }

        /// <summary>
        /// Maps the online values onto a probe status and an admittance. A null source reports
        /// Unknown, which hides every indicator. A NaN magnitude keeps only Occlusion; any other
        /// status becomes Unknown, so a leak with no admittance reading is hidden.
        /// </summary>
        private void UpdateFromOnlineValues(IOnlineValues onlineValues)
        {
            if (onlineValues == null)
            {
                UpdateProbeStatus(ProbeStatusKind.Unknown, 0);
                return;
            }

            // A NaN magnitude means there is no number to display, so only the occlusion state is
            // worth showing.
            if (double.IsNaN(_onlineValues.CurrentAdmittance.Magnitude))
            {
                ProbeStatus probeStatus = onlineValues.ProbeStatus == ProbeStatusKind.Occlusion ? ProbeStatusKind.Occlusion : ProbeStatusKind.Unknown;
                UpdateProbeStatus(probeStatus, double.NaN);
            }
            else
            {
                UpdateProbeStatus(onlineValues.ProbeStatus, _onlineValues.CurrentAdmittance.Magnitude);
            }
        }

        /// <summary>
        /// Sets the four indicator flags as one consistent group per status. Only the default
        /// branch, used for any status other than Unknown, Occlusion or Leak, writes the
        /// ProbeStatus text; the other branches leave the last text in place and rely on the flags
        /// to hide or replace it.
        /// </summary>
        private void UpdateProbeStatus(ProbeStatus probeStatus, double currentAdmittance)
        {
            switch (probeStatus)
            {
                case ProbeStatusKind.Unknown:
                    ShowProbeStatus = false;
                    ShowProbeStatusAsLeak = false;
                    ShowProbeStatusAsOccluded = false;
                    IsLeakedOrOccluded = false;
                    break;
                case ProbeStatusKind.Occlusion:
                    ShowProbeStatus = true;
                    ShowProbeStatusAsLeak = false;
                    ShowProbeStatusAsOccluded = true;
                    IsLeakedOrOccluded = true;
                    break;
                case ProbeStatusKind.Leak:
                    ShowProbeStatus = true;
                    ShowProbeStatusAsLeak = true;
                    ShowProbeStatusAsOccluded = false;
                    IsLeakedOrOccluded = true;
                    break;
                default:
                    // The flag chooses the precision; for example, 0.4567 is shown as "0.457" when
                    // it is set and as "0.5" otherwise.
                    ProbeStatus = DevelopmentTweaks.JALTATEC_PE ? currentAdmittance.ToString("F3") : currentAdmittance.ToString("F1");
                    // NaN admittance hides the indicator, so "NaN" is never displayed as a
                    // reading.
                    ShowProbeStatus = !Double.IsNaN(currentAdmittance);
                    ShowProbeStatusAsLeak = false;
                    ShowProbeStatusAsOccluded = false;
                    IsLeakedOrOccluded = false;
                    break;
            }
        }

        /// <summary>
        /// The same flag also switches the probe status text to three decimals.
        /// </summary>
        public bool ShowCurrentAdmittance
        {
            get { return DevelopmentTweaks.JALTATEC_PE; }
        }

        /// <summary>
        /// Only a disconnect is handled. It hides the tymp settings, resets the reflex settings to
        /// the current probe tone with no measurement condition, and clears the probe status. After
        /// a reconnect, the indicators come back with the next online values update.
        /// </summary>
        private void HandleEvent(DeviceConnectionStateChangedEvent ev)
        {
            if (!ev.Connected)
            {
                UpdateOnlineTympMeasurementSettings(false, null, SweepDirection.PositiveToNegative);
                UpdateOnlineReflexMeasurementSettings(false, CurrentProbeToneFrequencyTs, null);
                UpdateFromOnlineValues(null);
            }
        }

        private void HandleEvent(TympCurveCompletedEvent ev)
        {
            // Tymp events for a model other than the active one are ignored.
            if (GetCurrentTympId() != ev.AggregateId) return;
            // Hides the settings panel but keeps the current sweep direction, so only the
            // visibility and the speed change.
            UpdateOnlineTympMeasurementSettings(false, null, SweepDirection);
        }

        /// <summary>
        /// Covers the case where points arrive while the settings panel is hidden, for example when
        /// the curve started before this view registered. The panel is then shown from the running
        /// test's own sweep speed and direction.
        /// </summary>
        private void HandleEvent(TympPointsStoredEvent ev)
        {
            if (GetCurrentTympId() != ev.AggregateId) return;

            ITympTest testTemp = _tympController.GetCurrentModel().GetCurrentTest(true);

            // Checking ShowTympMeasurementSettings keeps this from rewriting the settings on every
            // stored batch of points once they are visible.
            if (testTemp != null && testTemp.IsRunning && !ShowTympMeasurementSettings)
            {
                var tympSweepSpeed = IxbeVel.Immittance.Interface.EnumUtil.Convert(testTemp.SweepSpeed);
                UpdateOnlineTympMeasurementSettings(true, tympSweepSpeed, testTemp.SweepDirection);
            }
        }

        private void HandleEvent(TympCurveInitializedEvent ev)
        {
            if (GetCurrentTympId() != ev.AggregateId) return;

            var sweepSpeed = IxbeVel.Immittance.Interface.EnumUtil.Convert(ev.SweepSpeed);
            UpdateOnlineTympMeasurementSettings(true, sweepSpeed, ev.SweepDirection);
        }

        /// <summary>
        /// Handles ear and probe-tone changes separately, because one settings event can carry
        /// either change or both.
        /// </summary>
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            if (ev.HasNewEar())
            {
                SelectedEar = ev.GetEar();
                // With the binaural view, both ears are already on screen, so an ear change needs
                // no reflex refresh.
                if (!_tympScreeningViewOptions.UseBinauralView)
                    UpdateReflexScreeningData(ReflexType.Screening);
            }

            // Everything below compares the old probe tone, still held in
            // CurrentProbeToneFrequencyTs, with the new one. That property is only assigned at the
            // end, which also refreshes the unit text.
            if (!ev.HasNewProbeTone()) return;

            int newProbeTone = ev.GetProbeTone();

            // Remove Reflex Graphs with no data.
            if (!GetCurrentReflex().Tests.Any(t => t.ReflexType == ReflexType.Screening && t.ProbeToneFrequency == CurrentProbeToneFrequencyTs) && (CurrentProbeToneFrequencyTs != ProbeToneFrequencyConstants.AlwaysShowProbeToneFrequency) && ReflexProbeToneGraphVm.Graphs.Any(g => (g.Shapes.Count > 0 && g.ProbeToneFrequency == CurrentProbeToneFrequencyTs)))
            {
                // RemoveFromGraph uses Single, so exactly one graph per ear must exist for the old
                // tone. Otherwise it throws.
                RemoveFromGraph(ReflexProbeToneGraphVm, CurrentProbeToneFrequencyTs, Ear.Left);
                RemoveFromGraph(ReflexProbeToneGraphVm, CurrentProbeToneFrequencyTs, Ear.Right);
            }

            // Add empty Reflex Graph for new ProbeToneFrequency.
            if ((ReflexProbeToneGraphVm.Graphs.All(g => g.ProbeToneFrequency != newProbeTone)) && (AlwaysShowTests.Count > 0))
            {
                ReflexProbeToneGraphVm.AddToGraphs(CreateGraphVm(newProbeTone, Ear.Right));
                ReflexProbeToneGraphVm.AddToGraphs(CreateGraphVm(newProbeTone, Ear.Left));

                UpdateReflexScreeningData(ReflexType.Screening); // To make sure the new tests are showed
            }

            CurrentProbeToneFrequencyTs = newProbeTone;
        }

        /// <summary>
        /// Either option change triggers a full reflex refresh. A frequency change must rebuild
        /// AlwaysShowTests first, because the refresh reads that list.
        /// </summary>
        private void HandleEvent(TympScreeningViewOptionsUpdatedEvent ev)
        {
            if (ev.GetUseBinauralView().HasValue)
            {
                UpdateReflexScreeningData(ReflexType.Screening);
            }

            if (ev.GetAlwaysShowFreqencies() != null)
            {
                LoadAlwaysShowTests();
                UpdateReflexScreeningData(ReflexType.Screening);
            }
        }

        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            if (ev.GetUnit().HasValue)
            {
                UpdateTympUnitText();
            }
        }

        /// <summary>
        /// A change of the active tymp model clears the tymp selection without extra side effects
        /// (false), then redraws the reflex screening graphs.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            if (GetCurrentTympId() != ev.AggregateId) return;
            _tympModelUpdater.ResetTympSelection(false);

            UpdateReflexScreeningData(ReflexType.Screening);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Ignores the event's payload and redraws from whatever reflex model the controller
        /// currently holds.
        /// </summary>
        private void HandleEvent(DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>> dataUpdatedEvent)
        {
            IReflexReadModel reflex = _reflexController.GetCurrentModel();
            UpdateReflexScreeningData(reflex);
        }

        private void HandleEvent(ReflexCurvesDataReceivedEvent ev)
        {
            // Only events that contain at least one screening test cause a redraw.
            if (ev.Tests.Any(t => t.ReflexType == ReflexType.Screening))
            {
                IReflexReadModel reflex = _reflexController.GetCurrentModel();
                UpdateReflexScreeningData(reflex);
            }
        }

        /// <summary>
        /// A null unit falls back to DefaultValueConstants.DefaultUnit. The probe tone is passed
        /// too, so the text has to be rebuilt whenever the tone changes; the
        /// CurrentProbeToneFrequencyTs setter does this.
        /// </summary>
        private void UpdateTympUnitText()
        {
            AdmittanceUnit? unit = _generalViewOptions.Unit;
            TympUnitText = EnumUtil.AdmittanceUnitToSaUnitString(unit ?? DefaultValueConstants.DefaultUnit, CurrentProbeToneFrequencyTs);
        }

        #region Reflex

        /// --------------------------------------------------------------------------------
        /// <summary>
        ///   Update the Reflex Test graphs and tables in the Screening view.
        /// </summary>
        /// <param name = "reflexType">Type of Reflex.</param>
        /// --------------------------------------------------------------------------------
        private void UpdateReflexScreeningData(ReflexType reflexType)
        {
            // Only screening reflex events touch this view. Any other ReflexType passed by the
            // reflex event handlers is ignored here.
            switch (reflexType)
            {
                case ReflexType.Screening:
                    IReflexReadModel reflex = GetCurrentReflex();
                    UpdateReflexScreeningData(reflex);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The order matters. Graphs for every needed frequency must exist, and be sorted, before
        /// shapes are placed, because the fill step looks graphs up by frequency and ear and skips
        /// any it cannot find. The data is editable only when the model is not read-only.
        /// </summary>
        private void UpdateReflexScreeningData(IReflexReadModel reflex)
        {
            if (reflex == null) return;
            BalanceProbeToneGraphsAndProbeToneFrequencies(ReflexProbeToneGraphVm, reflex.Tests);
            ReflexProbeToneGraphVm.SortGraphs();

            FillProbeToneGraphsWithShapes(Ear.Right, ReflexProbeToneGraphVm, reflex.Tests, !reflex.IsReadOnly);
            FillProbeToneGraphsWithShapes(Ear.Left, ReflexProbeToneGraphVm, reflex.Tests, !reflex.IsReadOnly);
        }

        /// <summary>
        /// Keeps exactly one right graph and one left graph for each incoming probe tone. For
        /// example, existing graphs for 678 and 1000 with incoming tones 678 and 800 add a
        /// right/left pair for 800, remove the pair for 1000, and leave 678 untouched. Null tests
        /// clear every graph.
        /// </summary>
        private void BalanceProbeToneGraphsAndProbeToneFrequencies(ReflexScreeningProbeToneGraphVM graphVm, IEnumerable<IReflexTest> tests)
        {
            if (tests == null)
            {
                graphVm.ClearGraphs();
                return;
            }

            List<int> incomingProbeTones = GetIncomingProbeTones(tests);

            List<int> remainingProbeTones = graphVm.Graphs.Select(ept => ept.ProbeToneFrequency).Distinct().ToList();

            int[] addedProbeTonesTs = incomingProbeTones.Except(remainingProbeTones).ToArray();

            // First add a graph
            Array.ForEach(addedProbeTonesTs, p => graphVm.AddToGraphs(CreateGraphVm(p, Ear.Right)));
            Array.ForEach(addedProbeTonesTs, p => graphVm.AddToGraphs(CreateGraphVm(p, Ear.Left)));

            int[] deletedProbeTonesTs = remainingProbeTones.Except(incomingProbeTones).ToArray();

            Array.ForEach(deletedProbeTonesTs, p => RemoveFromGraph(graphVm, p, Ear.Left));
            Array.ForEach(deletedProbeTonesTs, p => RemoveFromGraph(graphVm, p, Ear.Right));
        }

        /// <summary>
        /// Collects the distinct probe tones of the screening tests, plus the tones of always-show
        /// tests matching the configured probe tone while a probe is active. When any always-show
        /// tests exist, AlwaysShowProbeToneFrequency is always included, so its graphs survive even
        /// without data or an active probe.
        /// </summary>
        private List<int> GetIncomingProbeTones(IEnumerable<IReflexTest> tests)
        {
            List<IReflexTest> screeningTests = tests.Where(t => t.ReflexType == ReflexType.Screening).ToList();

            // Check if not connected to a BFT or BFL
            if (_deviceDetails.ActiveProbe != ProbeType.None)
            {
                screeningTests.AddRange(AlwaysShowTests.Where(t => t.ProbeToneFrequency == _generalMeasurementSettings.ProbeToneFrequency));
            }

            List<int> incomingProbeTones = screeningTests.Select(t => t.ProbeToneFrequency).Distinct().ToList();

            if ((AlwaysShowTests.Count > 0) && (!incomingProbeTones.Contains(ProbeToneFrequencyConstants.AlwaysShowProbeToneFrequency)))
            {
                incomingProbeTones.Add(ProbeToneFrequencyConstants.AlwaysShowProbeToneFrequency);
            }

            return incomingProbeTones;
        }

        /// <summary>
        /// Every graph gets the three context-menu handlers. RemoveFromGraph detaches the same
        /// three, so the two methods must change together.
        /// </summary>
        private ReflexScreeningGraphVM CreateGraphVm(int probeToneFrequency, Ear ear)
        {
            string debugString = GetDebugStringForScreeningGraph(ear, probeToneFrequency);
            var graphVm = new ReflexScreeningGraphVM(ear == Ear.Right, debugString)
            {
                ProbeToneFrequency = probeToneFrequency,
                Ear = IxbeVel.Immittance.Interface.EnumUtil.Convert(ear)
            };
            graphVm.DeleteEvent += HandleDeleteEvent;
            graphVm.SwapEarEvent += HandleSwapEarEvent;
            graphVm.SetNREvent += HandleSetNoResponseEvent;
            return graphVm;
        }

        /// <summary>
        /// Single throws if no graph, or more than one graph, matches the frequency and ear.
        /// Callers only pass tones whose right/left pair was created by CreateGraphVm.
        /// </summary>
        private void RemoveFromGraph(ReflexScreeningProbeToneGraphVM graphVm, int probeToneFrequency, Ear ear)
        {
            var graph = graphVm.Graphs.Single(r => r.ProbeToneFrequency == probeToneFrequency && r.Ear == IxbeVel.Immittance.Interface.EnumUtil.Convert(ear));
            graph.DeleteEvent -= HandleDeleteEvent;
            graph.SwapEarEvent -= HandleSwapEarEvent;
            graph.SetNREvent -= HandleSetNoResponseEvent;
            graphVm.RemoveFromGraphs(graph);
        }

        /// <summary>
        /// Rebuilds the shapes of one ear's graphs. If that ear has neither screening tests nor
        /// always-show tests, its side is cleared. Otherwise the screening tests of the model (both
        /// ears) and this ear's always-show tests are grouped by probe tone. The presentation
        /// service picks, for each group and this ear, the tests to draw, and each one is written
        /// into the shape at the same index.
        /// </summary>
        private void FillProbeToneGraphsWithShapes(Ear ear, ReflexScreeningProbeToneGraphVM probeToneGraphVm, IEnumerable<IReflexTest> tests, bool? editAllowed)
        {
            if (tests == null)
            {
                return;
            }

            var testList = tests.ToList();

            if (!testList.Any(t => t.Ear == ear && t.ReflexType == ReflexType.Screening) && !AlwaysShowTests.Any(t => t.Ear == ear))
            {
                bool isRightSide = ear == Ear.Right;
                probeToneGraphVm.ClearSide(isRightSide);
                return;
            }

            // These are not filtered by ear; the ear goes to GetScreeningTestsForPresentation
            // along with each group.
            var testsToShow = testList.Where(t => t.ReflexType == ReflexType.Screening).ToList();

            foreach (ReflexTest alwaysTest in AlwaysShowTests.Where(t => t.Ear == ear))
            {
                testsToShow.Add(alwaysTest);
            }

            foreach (var testsWithCurrentProbeTone in GroupScreeningTestsByProbeToneFrequency(testsToShow).ToList())
            {
                var probeFreq = testsWithCurrentProbeTone.First().ProbeToneFrequency;

                IEnumerable<IReflexTest> testsFromTestsModel = _reflexPresentationService.GetScreeningTestsForPresentation(testsWithCurrentProbeTone, ear);

                // SingleOrDefault returns null when no graph exists for this tone and ear, and
                // that group is then skipped. It throws if more than one graph matches.
                var probeToneGrVm = probeToneGraphVm.Graphs.SingleOrDefault(rsGraphVm => rsGraphVm.ProbeToneFrequency == probeFreq && rsGraphVm.Ear == IxbeVel.Immittance.Interface.EnumUtil.Convert(ear));
                if (probeToneGrVm != null)
                {
                    // Makes the shape count equal to the number of presented tests, so Shapes[i++]
                    // below stays in range.
                    BalanceTestAndShapes(ear, probeToneGrVm, testsFromTestsModel);

                    int i = 0;
                    foreach (IReflexTest trs in testsFromTestsModel)
                    {
                        // A shape that is not a ReflexShapeVM still uses up its index, so tests
                        // and shapes stay aligned by position.
                        var shapeVm = probeToneGrVm.Shapes[i++] as ReflexShapeVM;
                        if (shapeVm == null)
                        {
                            continue;
                        }
                        var points = new List<Point>();

                        // Only show tests with threshold status normal or threshold.
                        if ((trs.ThresholdStatus == ThresholdStatus.Normal) || (trs.ThresholdStatus == ThresholdStatus.Threshold) || DevelopmentTweaks.ShowNRScreeningCurves)
                        {
                            shapeVm.LineBrush = _sideBrush[ear];
                        }
                        else
                        {
                            // A transparent line keeps the shape and its labels in place while the
                            // curve itself is not drawn, for example for a no-response result.
                            shapeVm.LineBrush = Brushes.Transparent;
                        }

                        foreach (DeflectionTimePoint p in trs.Curve)
                        {
                            // Deflections outside the graph's Y range are clamped to its edges, so
                            // no point is drawn off the plot.
                            points.Add(new Point(p.Time, LimitToRange(p.Deflection, probeToneGrVm.YMin, probeToneGrVm.YMax)));
                        }

                        shapeVm.StimulusTypeText = _typeConverter.ConvertToString(trs.StimulusType.GetType(), trs.StimulusType);
                        string levelText = GetText(trs);
                        // A level of "0" is shown as blank. A check-marked level never equals "0",
                        // so it is kept.
                        shapeVm.StimulusLevelText = levelText == "0" ? "" : levelText;
                        shapeVm.ValuePoints = points;
                        shapeVm.StimBeginValue = 0;
                        shapeVm.StimEndValue = 0;
                        // StimEndValue was just set to 0, so TotalTime always becomes 2.1 here.
                        shapeVm.TotalTime = shapeVm.StimEndValue == 0 ? 2.1 : shapeVm.StimEndValue + trs.PostTime;
                        // The test is stored on the shape so the delete, swap-ear and no-response
                        // handlers and GetShapeVm can recover it.
                        shapeVm.CurveTag = trs;
                        // A null editAllowed counts as not editable.
                        shapeVm.DataEditable = editAllowed ?? false;
                    }
                }
            }
        }

        /// <summary>
        /// Clamps into [min, max]. With min -1 and max 1: -1.5 gives -1, 1.2 gives 1, and 0.3 is
        /// returned unchanged.
        /// </summary>
        private static double LimitToRange(double value, double min, double max)
        {
            if (value < min) return min;
            if (value >= max) return max;
            return value;
        }

        /// <summary>
        /// Returns the stimulus level text, prefixed with a check mark once the test has finished
        /// and ThresholdStatusUtil counts its status as a threshold. A null test gives an empty
        /// string.
        /// </summary>
        public string GetText(IReflexTest test)
        {
            if (test == null) return "";

            string text = EnumUtil.GetStimulusLevelText(test);

            if (!test.IsRunning && ThresholdStatusUtil.IsThreshold(test.ThresholdStatus))
            {
                text = "✓ " + text;
            }

            return text;
        }

        /// <summary>
        /// Filters to screening tests again, so anything of another type added to the input is
        /// dropped before grouping; the final Select returns the groups unchanged.
        /// </summary>
        private static IEnumerable<IGrouping<int, IReflexTest>> GroupScreeningTestsByProbeToneFrequency(IEnumerable<IReflexTest> testList)
        {
            return testList.Where(test => test.ReflexType == ReflexType.Screening).GroupBy(t => t.ProbeToneFrequency).Select(g => g);
        }

        /// <summary>
        /// Trims shapes from the end, or appends new ear-coloured shapes with a line width of 2,
        /// until their count equals the test count. For example, 3 shapes and 1 test remove the
        /// last two shapes. Only shapes whose test has a positive TestId are editable. The cast
        /// assumes every shape is a ReflexShapeVM.
        /// </summary>
        private void BalanceTestAndShapes(Ear ear, ReflexScreeningGraphVM graphVm, IEnumerable<IReflexTest> tests)
        {
            int noOfTestToRepresent = tests.Count();
            while (graphVm.Shapes.Count > noOfTestToRepresent)
            {
                graphVm.RemoveShape(graphVm.Shapes[graphVm.Shapes.Count - 1]);
            }

            while (graphVm.Shapes.Count < noOfTestToRepresent)
            {
                var shape = new ReflexShapeVM(Ear.Right == ear ? "Right" : Ear.Left == ear ? "Left" : "Unknown");
                shape.SetFormatting(_sideBrush[ear], 2, null);
                graphVm.AddShape(shape);
            }

            for (int i = 0; i < noOfTestToRepresent; i++)
            {
                ((ReflexShapeVM) graphVm.Shapes[i]).IsEditable = tests.ElementAt(i).TestId > 0;
            }
        }

        /// <summary>
        /// The refresh runs first so that the shape for the starting curve exists before the
        /// animation looks for it by ear, probe tone and stimulus type.
        /// </summary>
        private void HandleEvent(ReflexCurveInitializedEvent ev)
        {
            UpdateReflexScreeningData(ev.ReflexType);
            UpdateOnlineReflexMeasurementSettings(true, ev.ReflexMeasCond.ProbeToneFrequency, ev.ReflexMeasCond);
            EnableMeasuringAnimation(ev.Ear, ev.ReflexMeasCond.ProbeToneFrequency, ev.ReflexMeasCond.StimulusType);
        }

        private void HandleEvent(ReflexPointsStoredEvent ev)
        {
            UpdateReflexScreeningData(ev.ReflexType);
        }

        /// <summary>
        /// Every completed curve stops the animation, but the reflex settings panel is hidden only
        /// after the last curve of the group.
        /// </summary>
        private void HandleEvent(ReflexCurveCompletedEvent ev)
        {
            UpdateReflexScreeningData(ev.ReflexType);
            if (ev.LastCurveInGroup)
            {
                UpdateOnlineReflexMeasurementSettings(false, CurrentProbeToneFrequencyTs, null);
            }
            DisableMeasuringAnimation();
        }

        /// <summary>
        /// An abort always hides the reflex settings panel, whether or not more curves were
        /// pending.
        /// </summary>
        private void HandleEvent(ReflexCurveAbortedEvent ev)
        {
            UpdateReflexScreeningData(ev.ReflexType);
            UpdateOnlineReflexMeasurementSettings(false, CurrentProbeToneFrequencyTs, null);
            DisableMeasuringAnimation();
        }

        private void HandleEvent(ReflexCurveDeleteEvent ev)
        {
            UpdateReflexScreeningData(ev.ReflexType);
        }

        private void HandleEvent(ReflexCurveEarSwappedEvent ev)
        {
            UpdateReflexScreeningData(ev.ReflexType);
        }

        private void HandleEvent(ReflexCurveSetThresholdEvent ev)
        {
            UpdateReflexScreeningData(ev.ReflexType);
        }
        #endregion Reflex

        /// <summary>
        /// The refresh re-runs the active-probe check in GetIncomingProbeTones, which decides
        /// whether always-show tests for the current probe tone are added.
        /// </summary>
        private void HandleEvent(ActiveProbeChangedEvent ev)
        {
            ActiveProbe = ev.ActiveProbe;
            UpdateReflexScreeningData(ReflexType.Screening);
        }

        private void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
        {
            IReflexReadModel reflex = _reflexController.GetCurrentModel();
            UpdateReflexScreeningData(reflex);
        }

        /// <summary>
        ///   Deletes the reflex curve attached to the event.
        /// </summary>
        private void HandleDeleteEvent(object sender, ReflexCurveArgs e)
        {
            // Make the tests editable.
            _reflexController.EnsureEditableModel();

            // CurveTag was set to the test when the shape was filled, so the cast recovers it.
            // Nothing here changes the graphs directly; the command only goes out through the
            // messenger with a fresh transaction id.
            var test = (IReflexTest)e.CurveTag;
            var reflexId = _reflexController.GetCurrentModelId();
            var reflexCurveDeleteCommand = new ReflexCurveDeleteCommand(new TransactionId(), reflexId, test.TestId, test.ReflexType);

            _messenger.Send(reflexCurveDeleteCommand);
        }

        /// <summary>
        ///   Swaps the ear of the reflex curve attached to the event.
        /// </summary>
        private void HandleSwapEarEvent(object sender, ReflexCurveArgs e)
        {
            // Make the tests editable.
            _reflexController.EnsureEditableModel();

            // Same pattern as the delete handler: the test comes from CurveTag and only its id and
            // reflex type are sent.
            var test = (IReflexTest)e.CurveTag;
            var reflexId = _reflexController.GetCurrentModelId();
            var reflexCurveSwapEarCommand = new ReflexCurveSwapEarCommand(new TransactionId(), reflexId, test.TestId, test.ReflexType);

            _messenger.Send(reflexCurveSwapEarCommand);
        }

        /// <summary>
        /// Marks the clicked curve as no response by sending a threshold command with
        /// ThresholdStatus.SetToNR, after making the model editable.
        /// </summary>
        private void HandleSetNoResponseEvent(object sender, ReflexCurveArgs e)
        {
            // Make the tests editable.
            _reflexController.EnsureEditableModel();

            var test = (IReflexTest)e.CurveTag;
            var reflexId = _reflexController.GetCurrentModelId();
            var reflexCurveSetThresholdCommand = new ReflexCurveSetThresholdCommand(new TransactionId(), reflexId, test.TestId, test.ReflexType, ThresholdStatus.SetToNR);

            _messenger.Send(reflexCurveSetThresholdCommand);
        }
        #endregion Private methods

        #region Properties

        public Ear SelectedEar
        {
            get { return GetValue<Ear>("SelectedEar"); }
            protected set { SetValue("SelectedEar", value); }
        }

        public TympGraphVm TympGraphVmInTympScreening
        {
            get { return GetValue<TympGraphVm>("TympGraphVmInTympScreening"); }
            set { SetValue("TympGraphVmInTympScreening", value); }
        }

        public bool ShowTympMeasurementSettings
        {
            get { return GetValue<bool>("ShowTympMeasurementSettings"); }
            set { SetValue("ShowTympMeasurementSettings", value); }
        }

        public int? TympSweepSpeed
        {
            get { return GetValue<int?>("TympSweepSpeed"); }
            set { SetValue("TympSweepSpeed", value); }
        }

        public SweepDirection SweepDirection
        {
            get { return GetValue<SweepDirection>("SweepDirection"); }
            set { SetValue("SweepDirection", value); }
        }

        public int CurrentProbeToneFrequencyTs
        {
            get { return GetValue<int>("CurrentProbeToneFrequencyTs"); }
            set
            {
                // Returning early on an equal value avoids a redundant change notification and a
                // pointless rebuild of the unit text.
                if (value == CurrentProbeToneFrequencyTs) return;

                SetValue("CurrentProbeToneFrequencyTs", value);
                UpdateTympUnitText();
            }
        }

        public bool ShowReflexMeasurementSettings
        {
            get { return GetValue<bool>("ShowReflexMeasurementSettings"); }
            set { SetValue("ShowReflexMeasurementSettings", value); }
        }

        public StimulusOutput MeasuringReflexSignalRoutning
        {
            get { return GetValue<StimulusOutput>("MeasuringReflexSignalRoutning"); }
            set { SetValue("MeasuringReflexSignalRoutning", value); }
        }

        public string MeasuringReflexSignalType
        {
            get { return GetValue<string>("MeasuringReflexSignalType"); }
            set { SetValue("MeasuringReflexSignalType", value); }
        }

        public string MeasuringReflexSignalLevel
        {
            get { return GetValue<string>("MeasuringReflexSignalLevel"); }
            set { SetValue("MeasuringReflexSignalLevel", value); }
        }

        public bool ShowProbeStatus
        {
            get { return GetValue<bool>("ShowProbeStatus"); }
            set { SetValue("ShowProbeStatus", value); }
        }

        public bool ShowProbeStatusAsLeak
        {
            get { return GetValue<bool>("ShowProbeStatusAsLeak"); }
            set { SetValue("ShowProbeStatusAsLeak", value); }
        }

        public bool ShowProbeStatusAsOccluded
        {
            get { return GetValue<bool>("ShowProbeStatusAsOccluded"); }
            set { SetValue("ShowProbeStatusAsOccluded", value); }
        }

        public bool IsLeakedOrOccluded
        {
            get { return GetValue<bool>("IsLeakedOrOccluded"); }
            set { SetValue("IsLeakedOrOccluded", value); }
        }

        public string ProbeStatus
        {
            get { return GetValue<string>("ProbeStatus"); }
            set { SetValue("ProbeStatus", value); }
        }

        public ProbeType ActiveProbe
        {
            get { return GetValue<ProbeType>("ActiveProbe"); }
            set { SetValue("ActiveProbe", value); }
        }

        public string TympUnitText
        {
            get { return GetValue<string>("TympUnitText"); }
            set { SetValue("TympUnitText", value); }
        }

        public TympResultTableVM TympResultTable
        {
            get { return GetValue<TympResultTableVM>("TympResultTable"); }
            set { SetValue("TympResultTable", value); }
        }

        public ReflexScreeningProbeToneGraphVM ReflexProbeToneGraphVm
        {
            get { return GetValue<ReflexScreeningProbeToneGraphVM>("ReflexProbeToneGraphVm"); }
            set { SetValue("ReflexProbeToneGraphVm", value); }
        }

        #endregion Properties

        internal TympId GetCurrentTympId()
        {
            return _tympController.GetCurrentModelId();
        }

        internal ITympReadModel GetCurrentTymp()
        {
            return _tympController.GetCurrentModel();
        }

        internal IReflexReadModel GetCurrentReflex()
        {
            // Returns null when no reflex controller was injected. Callers such as
            // UpdateReflexScreeningData(IReflexReadModel) return early on null.
            if (_reflexController == null) return null;
            return _reflexController.GetCurrentModel();
        }

        internal ITympScreeningResultTableUpdater ResultTableUpdater
        {
            get { return _resultTableUpdater; }
        }

        /// <summary>
        /// The order of construction matters. Each graph and table view model is created before the
        /// updater, handler or runner that receives it, and ReflexProbeToneGraphVm must exist
        /// before Initialize, because Initialize already fills the reflex graphs.
        /// </summary>
        public TympScreeningVm(ITympController tympController, IReflexController reflexController,
            IGUIMessenger messenger, IOnlineValues onlineValues, ILogger logger,
            ISettingsRepository msRepo, IDeviceDetailsProvider deviceDetailsProvider, ITympScreeningTympGraphUpdater tympGraphUpdater, ITympScreeningResultTableUpdater tableUpdater, IReflexPresentationService reflexPresentationService)
        {
            _logger = logger;
            _tympController = tympController;
            _reflexController = reflexController;
            _onlineValues = onlineValues;
            _messenger = messenger;
            _tympGraphUpdater = tympGraphUpdater;
            _reflexPresentationService = reflexPresentationService;

            // The three settings objects are fetched by their model ids and cast; each cast throws
            // if the repository returns a different type.
            _generalMeasurementSettings = (IGeneralMeasurementSettings)msRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            _generalViewOptions = (IGeneralViewOptions)msRepo.GetSettings(GeneralViewOptionModelId.UniqueId);
            _tympScreeningViewOptions = (ITympScreeningViewOptions)msRepo.GetSettings(TympScreeningViewOptionsModelId.UniqueId);

            _deviceDetails = deviceDetailsProvider.DeviceDetails;
            SelectedEar = _generalMeasurementSettings.Ear;

            TympGraphVmInTympScreening = new TympGraphVm(_tympScreeningViewOptions.UseDefaultPressureScale, false, false, true, "TympScreening");
            _tympGraphEventHandler = new TympGraphEventHandler(TympGraphVmInTympScreening, _tympController, _tympScreeningViewOptions, _messenger);
            _tympGraphUpdater.AddTarget(TympGraphVmInTympScreening);


            TympResultTable = new TympResultTableVM(false, "TympScreening")
            {
                ResultListMaxHeight = 229.7
            };
            _resultTableUpdater = tableUpdater;
            _resultTableUpdater.AddTarget(TympResultTable);

            _tympModelUpdater = new TympModelUpdater(messenger, _tympController, _tympScreeningViewOptions, _generalMeasurementSettings);

            _tympCommandRunner = new TympCommandRunner(_messenger, _tympController, TympResultTable);

            ReflexProbeToneGraphVm = new ReflexScreeningProbeToneGraphVM();

            _tympCommandRunner.SetupTableForTympScreening();

            SetupScrollbarHandling();

            Initialize();
        }

        /// <summary>
        /// Runs only once until Uninitialize resets the flag. It does a full refresh first and then
        /// registers for events. LoadAlwaysShowTests must run before UpdateReflexScreeningData,
        /// because the refresh reads AlwaysShowTests.
        /// </summary>
        private void Initialize()
        {
            if (!_initialized)
            {
                UpdateTympUnitText();
                UpdateOnlineTympMeasurementSettings(false, null, SweepDirection);
                UpdateOnlineReflexMeasurementSettings(false, _generalMeasurementSettings.ProbeToneFrequency, null);
                UpdateFromOnlineValues(_onlineValues);
                LoadAlwaysShowTests();
                UpdateReflexScreeningData(ReflexType.Screening);

                _tympGraphUpdater.Initialize();
                SetupMessenger();
                ActiveProbe = _deviceDetails.ActiveProbe;
                _initialized = true;
            }
        }

        /// <summary>
        /// Unregistering stops every handler of this instance at once. Events raised while the view
        /// is hidden are missed, and the next Initialize makes up for them with a full refresh.
        /// </summary>
        private void Uninitialize()
        {
            if (_initialized)
            {
                _messenger.Unregister(this);
                _tympGraphUpdater.Uninitialize();
                _initialized = false;
            }
        }

        private void SetupScrollbarHandling()
        {
            TympResultTableSizeChangedCommand = new DelegateCommand<RoutedEventArgs>(TympResultTableSizeChangedCommandExecute);
        }

        /// <summary>
        /// Each registration binds to the HandleEvent overload chosen by the event type, so every
        /// new handled event type needs its own overload and its own line here.
        /// </summary>
        private void SetupMessenger()
        {
            _messenger.Register<ActiveModelChangedEvent<TympId>>(this, HandleEvent);
            _messenger.Register<ActiveModelChangedEvent<ReflexId>>(this, HandleEvent);
            _messenger.Register<TympCurveCompletedEvent>(this, HandleEvent);
            _messenger.Register<TympPointsStoredEvent>(this, HandleEvent);
            _messenger.Register<TympCurveInitializedEvent>(this, HandleEvent);
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<TympScreeningViewOptionsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveInitializedEvent>(this, HandleEvent);
            _messenger.Register<ReflexPointsStoredEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveCompletedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveAbortedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveDeleteEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveEarSwappedEvent>(this, HandleEvent);
            _messenger.Register<ReflexCurveSetThresholdEvent>(this, HandleEvent);
            _messenger.Register<DataModelUpdatedEvent<ReflexId, DateTime, List<ReflexTest>>>(this, HandleEvent);
            _messenger.Register<ReflexCurvesDataReceivedEvent>(this, HandleEvent);
            _messenger.Register<OnlineValuesUpdatedEvent>(this, HandleEvent);
            _messenger.Register<DeviceConnectionStateChangedEvent>(this, HandleEvent);
            _messenger.Register<ActiveProbeChangedEvent>(this, HandleEvent);
        }

        /// <summary>
        /// Rebuilds AlwaysShowTests from scratch. Each of the five AlwaysShowScreeningFrequencies
        /// flags, at indexes 0 to 4, enables one stimulus type for the four listed tones and both
        /// ears. For example, enabling flags 0 and 2 gives 2 × 4 × 2 = 16 tests. The options array
        /// must therefore hold at least five entries.
        /// </summary>
        private void LoadAlwaysShowTests()
        {
            var frequencies = new List<int>
            {
                ProbeToneFrequencyConstants.AlwaysShowProbeToneFrequency,
                678,
                800,
                1000
            };


            AlwaysShowTests = new List<ReflexTest>();

            if (_tympScreeningViewOptions.AlwaysShowScreeningFrequencies[0])
            {
                foreach (int f in frequencies)
                {
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Left, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.AL100ms1k });
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Right, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.AL100ms1k });
                }
            }

            if (_tympScreeningViewOptions.AlwaysShowScreeningFrequencies[1])
            {
                foreach (int f in frequencies)
                {
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Left, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.NBN90dB });
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Right, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.NBN90dB });
                }
            }

            if (_tympScreeningViewOptions.AlwaysShowScreeningFrequencies[2])
            {
                foreach (int f in frequencies)
                {
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Left, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.TriPip2kHz });
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Right, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.TriPip2kHz });
                }
            }

            if (_tympScreeningViewOptions.AlwaysShowScreeningFrequencies[3])
            {
                foreach (int f in frequencies)
                {
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Left, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.TriPip4kHz });
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Right, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.TriPip4kHz });
                }
            }

            if (_tympScreeningViewOptions.AlwaysShowScreeningFrequencies[4])
            {
                foreach (int f in frequencies)
                {
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Left, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.RandomContralateralPreBurst });
                    AlwaysShowTests.Add(new ReflexTest(0, Ear.Right, ReflexType.Screening) { ProbeToneFrequency = f, StimulusType = ReflexSignalType.RandomContralateralPreBurst });
                }
            }
        }

        /// <summary>
        /// Refreshes only the reflex screening graphs; the tymp graph and table are left to their
        /// updaters.
        /// </summary>
        internal void UpdateAll()
        {
            UpdateReflexScreeningData(ReflexType.Screening);
        }

        private void UpdateOnlineTympMeasurementSettings(bool showSettings, int? tympSweepSpeed, SweepDirection sweepDirection)
        {
            ShowTympMeasurementSettings = showSettings;
            TympSweepSpeed = tympSweepSpeed;
            SweepDirection = sweepDirection;
        }

        /// <summary>
        /// Setting the probe tone may also rebuild the unit text through the property setter. With
        /// no measurement condition, the routing and type are reset, but MeasuringReflexSignalLevel
        /// keeps its previous text.
        /// </summary>
        private void UpdateOnlineReflexMeasurementSettings(bool showSettings, int probeToneFreq,
                                                           IReflexMeasCond measCond)
        {
            ShowReflexMeasurementSettings = showSettings;
            CurrentProbeToneFrequencyTs = probeToneFreq;

            if (measCond != null)
            {
                MeasuringReflexSignalRoutning = measCond.StimulusOutput;
                MeasuringReflexSignalType = EnumUtil.ReflexSignalTypeToString(measCond.StimulusType);
                MeasuringReflexSignalLevel = measCond.StimulusLevel + " dB";
            }
            else
            {
                MeasuringReflexSignalRoutning = StimulusOutput.None;
                MeasuringReflexSignalType = "None";
            }
        }

        #region ShowTest / Screening tab
        /// <summary>
        /// Takes the first graph matching the ear and probe tone, then returns its first shape
        /// whose tagged test has the given stimulus type. It returns null when there is no such
        /// graph or shape. Only the stimulus type is compared within the graph.
        /// </summary>
        private ReflexShapeVM GetShapeVm(Ear ear, int probeToneFrequency, ReflexSignalType signalType)
        {
            ReflexScreeningGraphVM gvm = ReflexProbeToneGraphVm.Graphs.FirstOrDefault(x => x.Ear == IxbeVel.Immittance.Interface.EnumUtil.Convert(ear) && x.ProbeToneFrequency == probeToneFrequency);
            if (gvm != null)
            {
                foreach (var layer in gvm.Shapes)
                {
                    var shVm = layer as ReflexShapeVM;
                    if (shVm != null)
                    {
                        var test = shVm.CurveTag as IReflexTest;
                        if (test != null)
                        {
                            if (test.StimulusType == signalType)
                            {
                                return shVm;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private void EnableMeasuringAnimation(Ear ear, int probeToneFrequency, ReflexSignalType signalType)
        {
            ReflexShapeVM shapeVm = GetShapeVm(ear, probeToneFrequency, signalType);
            if (shapeVm != null)
            {
                shapeVm.IsMeasuring = true;
            }
        }

        /// <summary>
        /// Clears the measuring flag on every shape of every graph, not only on the one that
        /// EnableMeasuringAnimation marked.
        /// </summary>
        private void DisableMeasuringAnimation()
        {
            foreach (ReflexScreeningGraphVM gvm in ReflexProbeToneGraphVm.Graphs)
            {
                if (gvm != null)
                {
                    foreach (var layer in gvm.Shapes)
                    {
                        var svm = layer as ReflexShapeVM;
                        if (svm != null)
                        {
                            if (svm.IsMeasuring)
                            {
                                svm.IsMeasuring = false;
                            }
                        }
                    }
                }
            }
        }
        #endregion ShowTest / Screening tab

        [ExcludeFromCodeCoverage]
        static string GetDebugStringForScreeningGraph(Ear ear, int probeToneFrequency)
        {
            // For example, a right ear at 1000 gives "ScreeningGraphVM. Ear: Red. Probe Tone:
            // 1000"; any other ear is labelled Blue.
            string side = ear == Ear.Right ? "Red" : "Blue";
            return "ScreeningGraphVM. Ear: " + side + ". Probe Tone: " + probeToneFrequency;
        }

        public ICommand TympResultTableSizeChangedCommand
        {
            get { return GetValue<ICommand>("TympResultTableSizeChangedCommand"); }
            set { SetValue("TympResultTableSizeChangedCommand", value); }
        }

        /// <summary>
        /// Fits the result list to the table's rendered height; for example, an ActualHeight of 400
        /// gives a maximum of 314. Sources that are not FrameworkElements are ignored.
        /// </summary>
        private void TympResultTableSizeChangedCommandExecute(RoutedEventArgs eventArgs)
        {
            FrameworkElement element = eventArgs.Source as FrameworkElement;
            if (element == null) return;
            double height = element.ActualHeight - 86;
            TympResultTable.ResultListMaxHeight = height;
        }

        /// <summary>
        /// Showing the view registers for events and refreshes, and hiding it unregisters. Both
        /// calls are guarded, so repeating the same visibility does nothing.
        /// </summary>
        public void VisibleChanged(bool isVisible)
        {
            if (isVisible)
            {
                Initialize();
            }
            else
            {
                Uninitialize();
            }
        }

        readonly ILogger _logger;
        readonly LocalEnumTypeConverter _typeConverter = new LocalEnumTypeConverter();
        readonly ITympController _tympController;
        readonly IReflexController _reflexController;
        readonly ITympScreeningViewOptions _tympScreeningViewOptions;
        readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        readonly IGeneralViewOptions _generalViewOptions;
        readonly IDeviceDetails _deviceDetails;
        IGUIMessenger _messenger;
        readonly IOnlineValues _onlineValues;
        /// <summary>
        /// Ear colours shared by shape lines and new shapes. Any ear missing from this map would
        /// throw on lookup.
        /// </summary>
        readonly Dictionary<Ear, Brush> _sideBrush = new Dictionary<Ear, Brush>() { { Ear.Left, Brushes.Blue }, { Ear.Right, Brushes.Red }, { Ear.Unknown, Brushes.LightGray } };
        /// <summary>
        /// Replaced as a whole by LoadAlwaysShowTests and read by every reflex refresh.
        /// </summary>
        internal List<ReflexTest> AlwaysShowTests = new List<ReflexTest>();
        readonly ITympScreeningResultTableUpdater _resultTableUpdater;
        readonly TympModelUpdater _tympModelUpdater;
        readonly TympCommandRunner _tympCommandRunner;
        readonly ITympScreeningTympGraphUpdater _tympGraphUpdater;
        /// <summary>
        /// Guards Initialize and Uninitialize so that registration and unregistration each happen
        /// only once per visibility change.
        /// </summary>
        bool _initialized;
        readonly IReflexPresentationService _reflexPresentationService;
        readonly TympGraphEventHandler _tympGraphEventHandler;
    }
}
