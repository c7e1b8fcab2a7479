/*
 * Keeps an observable collection of reflex graph view models in step with a set of reflex tests.
 * UpdateReflexGraphs filters the tests down to those matching the selected subtable and ear, then
 * lays their curves end to end across graphs by accumulated time, reusing existing graphs and
 * shape slots and creating or trimming them as needed. Every graph that enters the collection
 * through this class gets its events subscribed, and those events are re-raised through the
 * updater's own public events. Reflex criteria, the admittance unit string and the y-axis are
 * pushed into every graph, and the criteria are stored so graphs created later get the same
 * reference lines. The updater's own removals never take the collection below two graphs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using Shape = NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    
    public sealed class ReflexGraphCollectionUpdater
    {
        /// <summary>
        /// Chains to the main constructor with a new, empty collection, which that constructor then
        /// pads to two graphs.
        /// </summary>
        public ReflexGraphCollectionUpdater(IGeneralMeasurementSettings generalMs, IReflexThresholdViewOptions thresholdViewOptions, string debugString = "No debug string")
            : this(new ObservableCollection<ReflexGraphVM>(), generalMs, thresholdViewOptions, debugString)
        {

        }


        /// <summary>
        /// Used both when checking whether a shape differs from a test and when writing the shape,
        /// so the stimulus type text compared is the same text that was written.
        /// </summary>
        private readonly LocalEnumTypeConverter _typeConverter = new LocalEnumTypeConverter();
        /// <summary>
        /// Graphs created inside UpdateReflexGraphs receive reference lines at this value. It is 0
        /// until UpdateReflexCriteria is called, so all three lines would then sit at zero.
        /// </summary>
        private double _currentReflexCriteria;
        private string _admittanceUnitString = "";
        /// <summary>
        /// Curve colour per ear, also used in the change check. An Ear value outside these three
        /// keys would make the lookup throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Ear, Brush> _sideBrush = new Dictionary<Ear, Brush>() { { Ear.RIGHT, Brushes.Blue }, { Ear.LEFT, Brushes.Red }, { Ear.NONE, Brushes.LightGray } };

        public string AdmittanceUnitString
        {
            get
            {
                return this._admittanceUnitString;
            }
            set
            {
                // Stores the value first so that graphs added later through AddToGraphs pick it
                // up, then updates every graph already present.
                this._admittanceUnitString = value;
                foreach (var vm in this._graphs)
                {
                    vm.AdmittanceUnitString = this._admittanceUnitString;
                }
            }
        }

        /// <summary>
        /// The fields must be assigned before the padding loop, because CreateAndInitializeGraph
        /// reads _thresholdViewOptions and, through GetCurrentProbeTone, _generalMs and _graphs.
        /// </summary>
        public ReflexGraphCollectionUpdater(ObservableCollection<ReflexGraphVM> graphs, IGeneralMeasurementSettings generalMs, IReflexThresholdViewOptions thresholdViewOptions, string debugString = "No debug string")
        {
            this._graphs = graphs;
            this._generalMs = generalMs;
            this._thresholdViewOptions = thresholdViewOptions;
            DebugString = debugString;

            // Only graphs passed in need handlers here; graphs created by the padding loop get
            // theirs in CreateAndInitializeGraph.
            Array.ForEach(graphs.ToArray(), AssignEventHandlers);

            while (this._graphs.Count < 2)
            {
                AddToGraphs(CreateAndInitializeGraph());
            }
        }

        private void AssignEventHandlers(ReflexGraphVM graphVm)
        {
            graphVm.DeleteEvent += this.graphVm_DeleteEvent;
            graphVm.SetThresHoldEvent += this.graphVm_SetThresHoldEvent;
            graphVm.SetNREvent += graphVm_SetNREvent;
            graphVm.RemoveThresholdInfoEvent += graphVm_RemoveThresholdInfoEvent;
            graphVm.SwapEarEvent += graphVm_SwapEarEvent;
            graphVm.CurveSelectedEvent += this.GraphVm_CurveSelectedEvent;
        }

        /// <summary>
        /// Keeps a single selection across graphs: when a curve is picked on one graph, every other
        /// graph clears its selected shape. A null argument leaves all selections as they are.
        /// </summary>
        void GraphVm_CurveSelectedEvent(object sender, ReflexGraphVM e)
        {
            if (null != e)
            {
                Array.ForEach(this._graphs.Except(new ReflexGraphVM[] { e }).ToArray(), x =>
                {
                    x.ClearSelectedShape();
                });
            }
        }

        /// <summary>
        /// This handler and the four below forward a graph's event unchanged, keeping the original
        /// sender; with no subscriber the event is dropped.
        /// </summary>
        internal void graphVm_SetNREvent(object sender, ReflexCurveArgs e)
        {
            if (this.SetNROnCurveEvent != null)
            {
                this.SetNROnCurveEvent(sender, e);
            }
        }

        internal void graphVm_RemoveThresholdInfoEvent(object sender, ReflexCurveArgs e)
        {
            if (this.RemoveThresholdInfoFromCurveEvent != null)
            {
                this.RemoveThresholdInfoFromCurveEvent(sender, e);
            }
        }

        internal void graphVm_SetThresHoldEvent(object sender, ReflexCurveArgs e)
        {
            if (this.SetThresHoldOnCurveEvent != null)
            {
                this.SetThresHoldOnCurveEvent(sender, e);
            }
        }

        internal void graphVm_DeleteEvent(object sender, ReflexCurveArgs e)
        {
            if (this.DeleteCurveEvent != null)
            {
                this.DeleteCurveEvent(sender, e);
            }
        }

        internal void graphVm_SwapEarEvent(object sender, ReflexCurveArgs e)
        {
            if (this.SwapEarEvent != null)
            {
                this.SwapEarEvent(sender, e);
            }
        }

        /// <summary>
        /// Stores the criteria for graphs created later, then rebuilds the reference lines on every
        /// current graph.
        /// </summary>
        public void UpdateReflexCriteria(double criteria)
        {
            this._currentReflexCriteria = criteria;
            foreach (var viewModel in _graphs)
            {
                UpdateReflexCriteriaInModel(viewModel, criteria);
            }
        }

        private void UpdateReflexCriteriaInModel(ReflexGraphVM viewModel, double criteria)
        {
            // Clearing first replaces every shape in OtherShapes, not just earlier reference
            // lines. For criteria 0.02 the result is a solid line at 0 and dashed lines at 0.02
            // and -0.02.
            viewModel.OtherShapes.Clear();
            viewModel.AddToOtherShapes(CreateZeroLevelLineShape());
            viewModel.AddToOtherShapes(CreateReflexThresholdLineShape(criteria));
            viewModel.AddToOtherShapes(CreateReflexThresholdLineShape(-criteria));
        }

        private IGraphLayer CreateZeroLevelLineShape()
        {
            var lineShape = new Shape.LineShape(Shape.CurveTypes.Vertical);
            lineShape.SetAliasedRenderMode(true);
            const double lineThickness = 2;
            const double dashOffset = 0;
            DoubleCollection dasharray = null;
            // A null dash array gives a solid line, which tells the zero line apart from the
            // dashed threshold lines.
            lineShape.SetFormatting(Brushes.DarkGray, lineThickness, dashOffset, dasharray);


            // The line runs from x 0 to x 1000 at height 0.
            lineShape.SetLine(new List<ISymbol>()
                                  {
                                      new ImmittanceShapeSymbol(0, 0),
                                      new ImmittanceShapeSymbol(1000, 0)
                                  });
            return lineShape;
        }

        private IGraphLayer CreateReflexThresholdLineShape(double criteria)
        {
            var lineShape = new Shape.LineShape(Shape.CurveTypes.Vertical);
            lineShape.SetAliasedRenderMode(true);
            const double lineThickness = 2;
            const double dashOffset = 0;
            // Dash pattern of 6 on, 3 off; used for both the positive and the negative criteria
            // line.
            var dashArray = new DoubleCollection();
            dashArray.Add(6);
            dashArray.Add(3);
            lineShape.SetFormatting(Brushes.DarkGray, lineThickness, dashOffset, dashArray);

            lineShape.SetLine(new List<ISymbol>()
                                  {
                                      new ImmittanceShapeSymbol(0, criteria),
                                      new ImmittanceShapeSymbol(1000, criteria)
                                  });
            return lineShape;
        }

        /// <summary>
        /// Fills graph 0 first and moves to the next graph whenever the summed test durations
        /// exceed the current graph's XMax. Shapes already in a slot are reused and updated only
        /// when they differ. Surplus shapes and graphs are then trimmed, keeping at least two
        /// graphs. After placement, the threshold is marked on the shape of the matching test.
        /// </summary>
        public void UpdateReflexGraphs(IReflexTests tests, bool? editingAllowed, Ear ear, ReflexResultTableVM selectedSubtable)
        {

            // With no tests, every graph loses its curve shapes but keeps its reference lines, and
            // the collection is cut back to two graphs.
            if (tests == null || tests.Count == 0)
            {
                Array.ForEach(_graphs.ToArray(), g => g.Shapes.Clear());
                while (_graphs.Count > 2)
                {
                    var vm = _graphs.Last();
                    RemoveFromGraphs(vm);
                }
                return;
            }
            // Without a selected subtable or result the list is empty, so the steps after the loop
            // strip all curves and leave two empty graphs.
            var testsInScope = selectedSubtable == null || selectedSubtable.SelectedResult == null ? new List<IReflexTest>() : ExtractTestInScope(tests, ear, selectedSubtable.ProbeToneFrequency, selectedSubtable.SelectedResult.Frequency, selectedSubtable.SelectedResult.IsIpsiSelected);
            


            // Indexing needs at least one graph; the constructor guarantees two.
            var currentGraph = _graphs[0];
            if (null == currentGraph)
            {
                return;
            }
            // GraphIndex holds the index of the graph to switch to next, one past currentGraph
            // (_graphs[0]), while ShapeIndex is the slot within currentGraph.
            var index = new GraphAndShapeIndex(1, 0); //Skip over threshold graph (index = 0)
            // Time used so far on the current graph.
            var runningTime = 0.0;

            var testIdToShape = new Dictionary<int, Tuple<ReflexShapeVM, ReflexGraphVM>>();
            foreach (var test in testsInScope)
            {
                runningTime += (test.PreTime + test.StimTime + test.PostTime);
                // Example with XMax 10 and durations 4, 4, 4: running time 4 and 8 fit graph 0;
                // the third gives 12, so graph 0 is trimmed to two shapes, graph 1 becomes current
                // with running time 4, and index becomes (2, 0). A first test longer than XMax
                // leaves graph 0 with no curves.
                if (null != currentGraph && runningTime > currentGraph.XMax)
                {
                    // Drops shapes left over from an earlier update in the graph being left.
                    currentGraph.RemoveFromTail(index.ShapeIndex);
                    if (index.GraphIndex < _graphs.Count)
                    {
                        currentGraph = _graphs[index.GraphIndex];
                    }
                    else
                    {
                        currentGraph = CreateAndInitializeGraph();
                        // New graphs need reference lines added here because
                        // CreateAndInitializeGraph does not add them.
                        UpdateReflexCriteriaInModel(currentGraph, this._currentReflexCriteria);
                        AddToGraphs(currentGraph);
                    }
                    // The test that caused the switch is the first one on the new graph, so the
                    // running time restarts at its duration.
                    runningTime = test.PreTime + test.StimTime + test.PostTime;
                    index = index.GetNextGraphIndex();
                }

                if (null != currentGraph)
                {
                    ReflexShapeVM shape;
                    // The cast throws InvalidCastException if the slot holds a shape that is not a
                    // ReflexShapeVM.
                    if (index.ShapeIndex < currentGraph.Shapes.Count)
                    {
                        shape = (ReflexShapeVM)currentGraph.Shapes[index.ShapeIndex];
                    }
                    else
                    {
                        shape = new ReflexThesholdShapeVM();
                        currentGraph.AddShape(shape);
                    }
                    // A null editingAllowed is treated as not editable.
                    shape.DataEditable = editingAllowed.HasValue ? editingAllowed.Value : false;
                    PossiblyAssignShapeWithTest(ear, test, shape);

                    // The exception is raised after this test's shape has already been written.
                    if (testIdToShape.ContainsKey(test.TestId))
                    {
                        throw new InvalidOperationException("UpdateReflexGraphs says: Multiple IReflexTest's with the same curve number. The number is " + test.TestId);
                    }
                    testIdToShape.Add(test.TestId, new Tuple<ReflexShapeVM, ReflexGraphVM>(shape, currentGraph));
                }
                index = index.GetNextShapeIndex();
            }


            if (currentGraph != null)
            {
                // The dictionary holds only shapes placed during this pass, so a threshold test
                // outside the filtered set is not marked.
                SetThresholdOnGraph(_graphs, ear, tests, selectedSubtable, testIdToShape);
                // Trims surplus shapes from the last graph used.
                currentGraph.RemoveFromTail(index.ShapeIndex);

                // index.GraphIndex equals the number of graphs used, so graphs past that are
                // removed, but never below two.
                while (_graphs.Count > 2 && _graphs.Count > index.GraphIndex)
                {
                    RemoveFromGraphs(_graphs.Last());
                }
            }

            // Clears curves on graphs kept only to make up the minimum of two. Example: if all
            // tests fit graph 0, index.GraphIndex is 1 and graph 1 is cleared.
            for (var i = index.GraphIndex; i < _graphs.Count; i++)
            {
                _graphs[i].ClearShapes();
            }
        }

        /// <summary>
        /// Clears the threshold on every graph, then finds the test flagged as threshold for the
        /// selected ear, probe tone, stimulus and ipsi/contra setting. Single throws if more than
        /// one test matches. Nothing is marked if none matches or the test was not placed in this
        /// pass.
        /// </summary>
        private static void SetThresholdOnGraph(IEnumerable<ReflexGraphVM> graphs, Ear ear, IReflexTests tests,
            ReflexResultTableVM selectedSubTable, Dictionary<int, Tuple<ReflexShapeVM, ReflexGraphVM>> shapeDict)
        {
            ClearThreshold(graphs);
            if (selectedSubTable == null || selectedSubTable.SelectedResult == null)
            {
                return;
            }
            var info = GetInfoFrom(ear, selectedSubTable);
            var threshCurve = tests.GetTestWithThreshold(info);
            if (!threshCurve.Any())
            {
                return;
            }
            var index = threshCurve.Single().TestId;
            Tuple<ReflexShapeVM, ReflexGraphVM> shapeGraphPair;
            if (!shapeDict.TryGetValue(index, out shapeGraphPair))
            {
                return;
            }
            shapeGraphPair.Item2.SetThreshold(shapeGraphPair.Item1);
        }

        private static ReflexTestInfo GetInfoFrom(Ear ear, ReflexResultTableVM vm)
        {
            // FrequencyObject is unboxed to ReflexSignalType, which throws InvalidCastException if
            // it holds a different type.
            return new ReflexTestInfo(ear == Ear.LEFT, vm.ProbeToneFrequency, (ReflexSignalType)vm.SelectedResult.FrequencyObject, vm.SelectedResult.IsIpsiSelected, ReflexType.Reflex);
        }


        private static void ClearThreshold(IEnumerable<ReflexGraphVM> graphs)
        {
            foreach (var graph in graphs)
            {
                graph.ClearThreshold();
            }
        }

        private ReflexGraphVM CreateAndInitializeGraph()
        {
            var yAxis = GetYAxis(GetCurrentProbeTone(), this._thresholdViewOptions.DeflectionScale);
            var reflexGraphVm = new ReflexThresholdGraphVM(yAxis);

            AssignEventHandlers(reflexGraphVm);

            return reflexGraphVm;
        }


        /// <summary>
        /// Returns true when any compared property differs from what the test would produce. The
        /// point values themselves are not compared, only their count, together with colour,
        /// formatting, texts, timing and side.
        /// </summary>
        private bool ShouldWeAssignShapeWithTest(ReflexShapeVM shape, IReflexTest test, Ear ear)
        {
            if (shape == null)
            {
                return false;
            }
            // The non-short-circuit & evaluates every comparison, and the whole result is negated
            // by the trailing == false.
            return (shape.ValuePoints.Count == test.Curve.Count()
                    & shape.LineBrush == this._sideBrush[ear]
                    & shape.LineThickness == 1
                    & shape.LineDashArray == null
                    & shape.StimulusTypeText == _typeConverter.ConvertToString(test.StimulusType.GetType(), test.StimulusType)
                    & shape.StimulusLevelText == test.StimulusLevel.ToString()
                    & shape.StimBeginValue == test.PreTime
                    & shape.StimEndValue == (test.PreTime + test.StimTime)
                    & shape.TotalTime == (shape.StimEndValue + test.PostTime)
                    & shape.IsIpsi == (test.StimulusOutput == StimulusOutput.Ipsilateral)) == false;

        }
        private bool PossiblyAssignShapeWithTest(Ear ear, IReflexTest test, ReflexShapeVM shape)
        {
            if (!this.ShouldWeAssignShapeWithTest(shape, test, ear))
            {
                return false; //No change - reduces flicker
            }
            shape.SetFormatting(this._sideBrush[ear], 2);

            var pts = new List<System.Windows.Point>();
            foreach (var p in test.Curve)
            {
                pts.Add(new System.Windows.Point(p.Time, p.Deflection));
            }
            // An empty curve still gets one point at the origin, so ValuePoints is never empty
            // after assignment.
            if (pts.Count == 0)
            {
                pts.Add(new System.Windows.Point(0, 0));
            }
            shape.StimulusTypeText = _typeConverter.ConvertToString(test.StimulusType.GetType(), test.StimulusType);

            shape.Deflection = test.Deflection.Magnitude;
            // NaN shows as "-"; other values are floored to two decimals, so 0.267 gives "0.26"
            // and -0.261 gives "-0.27".
            shape.DeflectionString = double.IsNaN(shape.Deflection) ? "-" : (.01 * (Math.Floor(shape.Deflection * 100))).ToString("F2");
            shape.StimulusLevelText = test.StimulusLevel.ToString();
            shape.ValuePoints = pts;
            shape.StimBeginValue = test.PreTime;
            shape.StimEndValue = (test.PreTime + test.StimTime);
            shape.TotalTime = (shape.StimEndValue + test.PostTime);
            shape.IsIpsi = test.StimulusOutput == StimulusOutput.Ipsilateral;
            // The stored test is what GetCurrentProbeTone reads later.
            shape.CurveTag = test;
            return true;
        }

        /// <summary>
        /// Keeps reflex tests for the given ear, stimulus frequency string and probe tone. When
        /// isIpsi is true only ipsilateral tests pass, otherwise only contralateral ones. Order
        /// follows the enumeration of tests.
        /// </summary>
        private static List<IReflexTest> ExtractTestInScope(IReflexTests tests, Ear ear, int probeFreq, String stimFreq, bool isIpsi)
        {
            var testsInScope = new List<IReflexTest>(tests.Count);
            testsInScope.AddRange((from IReflexTest test in tests
                                   where
                                       (((test.ReflexType == ReflexType.Reflex) && (test.Ear == ear)) &&
                                        (EnumUtil.ReflexSignalTypeToString(test.StimulusType) == stimFreq)) &&
                                       ((((test.StimulusOutput == StimulusOutput.Ipsilateral) || !isIpsi) &&
                                         ((test.StimulusOutput == StimulusOutput.Contralateral) | isIpsi)
                                        ) &&
                                        (test.ProbeToneFrequency == probeFreq))
                                   select test)
                                      );
            return testsInScope;
        }

        /// <summary>
        /// Recomputes the axis from the current probe tone and scale and pushes it to every graph.
        /// </summary>
        internal void UpdateYAxis()
        {
            var yAxis = GetYAxis(GetCurrentProbeTone(), this._thresholdViewOptions.DeflectionScale);
            foreach (var graph in this._graphs)
            {
                graph.UpdateYAxis(yAxis);
            }
        }


        /// <summary>
        /// Prefers the probe tone of the test behind the first shape of the first graph, falling
        /// back to the general settings when there is no graph, no shape or no tagged test.
        /// </summary>
        private int GetCurrentProbeTone()
        {
            var maybeVm = this._graphs.FirstOrDefault();
            if (null != maybeVm)
            {
                var shape = maybeVm.Shapes.FirstOrDefault() as ReflexShapeVM;
                if (null != shape)
                {
                    var testDataModel = shape.CurveTag as IReflexTest;
                    if (null != testDataModel)
                    {
                        return testDataModel.ProbeToneFrequency;
                    }
                }
            }
            return this._generalMs.ProbeToneFrequency;
        }

        private DoubleCollection GetYAxis(int probeToneFrequency, double viewOptionValue)
        {
            // Example with scale 3: probe tone 226 gives span 1 and ticks -1, 0, 1, 2, 3; any
            // other tone gives span 2 and ticks -2, 0, 2, 4, 6.
            var spanFactor = probeToneFrequency == 226 ? viewOptionValue / 3 : viewOptionValue / 1.5;
            return new DoubleCollection(new List<double>{ -spanFactor, 0.0, spanFactor , spanFactor*2, spanFactor * 3 });
        }

        public string DebugString { get; private set; }

        private void AddToGraphs(ReflexGraphVM graph)
        {
            // Set before adding, so the graph already carries the unit string when collection
            // observers see it.
            graph.AdmittanceUnitString = this._admittanceUnitString;
            this._graphs.Add(graph);
        }

        private void RemoveFromGraphs(ReflexGraphVM graph)
        {
            this._graphs.Remove(graph);
        }

        /// <summary>
        /// Raised only by the forwarding handlers above, with the graph view model's sender and
        /// arguments.
        /// </summary>
        public event EventHandler<ReflexCurveArgs> DeleteCurveEvent;
        public event EventHandler<ReflexCurveArgs> SwapEarEvent;
        public event EventHandler<ReflexCurveArgs> SetThresHoldOnCurveEvent;
        public event EventHandler<ReflexCurveArgs> SetNROnCurveEvent;
        public event EventHandler<ReflexCurveArgs> RemoveThresholdInfoFromCurveEvent;

        /// <summary>
        /// May be a collection supplied by the caller; Graphs exposes this same instance, so
        /// outside changes and the updater's changes act on one list.
        /// </summary>
        private readonly ObservableCollection<ReflexGraphVM> _graphs;
        private readonly IGeneralMeasurementSettings _generalMs;
        private readonly IReflexThresholdViewOptions _thresholdViewOptions;

        public ObservableCollection<ReflexGraphVM> Graphs
        {
            get { return _graphs; }
        }
    }
}
