/*
 * Holds one left-ear and one right-ear loudness graph for binding, and builds them from a
 * measurement pair. UpdateContourGraph puts contour graphs into this container's own slots, one
 * per ear it handles. It also returns new child containers, one per frequency, each holding
 * per-ear function graphs at the size passed in. SetEventHandlers wires a contour container so
 * that its contour graph's size changes reach the matching ear of every child from a callback, and
 * RemoveEventHandlers undoes this. The remaining members size, flag, test and read comments from
 * whichever slots are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable
{
    /// <summary>
    /// Container for binding contourgraphs to ScrollZoomControl
    /// </summary>
    public class LSCombinedContainer : ViewModelBase
    {
        /// <summary>
        /// Passed to every contour and function graph built here; only the provider constructor
        /// sets it, so the other constructors leave it null.
        /// </summary>
        private readonly ILoudnessSymbolProvider _loudnessSymbolProvider;
        /// <summary>
        /// Returns the children that follow this container's contour size; null when no handlers
        /// are wired, and then the size handlers return at once.
        /// </summary>
        private Func<ICollection<IMultipageReportElement>> _getChildrenAction;

        /// <summary>
        /// True for containers made by the public constructors, false for the per-frequency
        /// function containers made through the private constructor.
        /// </summary>
        public bool IsContour
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public LoudnessGraphBase LeftGraphItem
        {
            get { return GetValue<LoudnessGraphBase>(); }
            private set
            {
                SetValue(value);
            }
        }

        public LoudnessGraphBase RightGraphItem
        {
            get { return GetValue<LoudnessGraphBase>(); }
            private set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Used only by CreateFunctionGraphContainer for the per-frequency children, which hold
        /// function graphs rather than contour graphs.
        /// </summary>
        private LSCombinedContainer()
        {
            IsContour = false;
        }

        /// <summary>
        /// Fills both slots with empty, caption-less contour graphs marked as parents, so the
        /// layout has something to show without a measurement.
        /// </summary>
        public LSCombinedContainer(bool showDesignTimeHeader)
        {
            IsContour = true;
            LeftGraphItem = new LoudnessContourGraph(EarState.Left, string.Empty, string.Empty) { IsParent = true };
            RightGraphItem = new LoudnessContourGraph(EarState.Right, string.Empty, string.Empty) { IsParent = true };
            ShowHeader(showDesignTimeHeader);
        }

        public LSCombinedContainer(ILoudnessSymbolProvider loudnessSymbolProvider)
        {
            _loudnessSymbolProvider = loudnessSymbolProvider;
            IsContour = true;
        }

        /// <summary>
        /// As a side effect, replaces this container's contour graph for each ear it handles whose
        /// measurement is not null. An ear not asked for, or one with a null measurement, keeps its
        /// previous contour graph and adds no frequencies.
        /// </summary>
        public List<LSCombinedContainer> UpdateContourGraph(EarState earState, LoudnessScalingmeasurementPair loudnessScalingmeasurementPair, double markerSize, string xAxisCaption, string yAxisCaption, Size previousSize)
        {
            var functionGraphContainers = new List<LSCombinedContainer>();

            var leftFunctionGraphsPerFrequency = new Dictionary<int, LoudnessFunctionGraph>();
            var rightFunctionGraphsPerFrequency = new Dictionary<int, LoudnessFunctionGraph>();
            // Starts empty so that an ear not handled adds nothing to the union below.
            var leftFrequencyList = new List<int>() as IEnumerable<int>;
            var rightFrequencyList = new List<int>() as IEnumerable<int>;

            if (earState == EarState.Left || earState == EarState.Both)
            {
                var lsCalculator = CreateContourGraph(EarState.Left, _loudnessSymbolProvider, markerSize, loudnessScalingmeasurementPair.Leftmeasurement, loudnessScalingmeasurementPair.TimeStamp, xAxisCaption, yAxisCaption, previousSize);
                if (lsCalculator != null)
                {
                    leftFrequencyList = lsCalculator.GetFrequencyList();
                    leftFunctionGraphsPerFrequency = GetFunctionGraphsEarAtaTime(EarState.Left, markerSize, lsCalculator, loudnessScalingmeasurementPair.Leftmeasurement, loudnessScalingmeasurementPair.TimeStamp, leftFrequencyList, previousSize);
                }
            }
            if (earState == EarState.Right || earState == EarState.Both)
            {
                var lsCalculator = CreateContourGraph(EarState.Right, _loudnessSymbolProvider, markerSize, loudnessScalingmeasurementPair.RightMeasurement, loudnessScalingmeasurementPair.TimeStamp, xAxisCaption, yAxisCaption, previousSize);
                if (lsCalculator != null)
                {
                    rightFrequencyList = lsCalculator.GetFrequencyList();
                    rightFunctionGraphsPerFrequency = GetFunctionGraphsEarAtaTime(EarState.Right, markerSize, lsCalculator, loudnessScalingmeasurementPair.RightMeasurement, loudnessScalingmeasurementPair.TimeStamp, rightFrequencyList, previousSize);
                }
            }

            // Union drops duplicates and keeps the left ear's order, then adds the frequencies
            // only the right ear has; e.g. left {500, 1000} and right {1000, 2000} give 500, 1000,
            // 2000.
            var frequencyList = leftFrequencyList.Union(rightFrequencyList);

            foreach (var frequency in frequencyList)
            {
                // TryGetValue leaves the graph null when this ear lacks the frequency, and
                // CreateFunctionGraphContainer then decides per ear mode.
                leftFunctionGraphsPerFrequency.TryGetValue(frequency, out var leftGraph);
                rightFunctionGraphsPerFrequency.TryGetValue(frequency, out var rightGraph);

                var container = CreateFunctionGraphContainer(earState, leftGraph, rightGraph);
                if (container != null)
                {
                    functionGraphContainers.Add(container);
                }
            }

            return functionGraphContainers;
        }

        /// <summary>
        /// Returns null when the single ear asked for has no graph at this frequency, so the caller
        /// skips it. In Both mode a container is always made, possibly with one null slot. Any
        /// other ear value throws.
        /// </summary>
        private static LSCombinedContainer CreateFunctionGraphContainer(EarState earState, LoudnessGraphBase leftGraph, LoudnessGraphBase rightGraph)
        {
            LSCombinedContainer functionGraphContainer = null;
            switch (earState)
            {
                case EarState.Left:
                    if (leftGraph != null) functionGraphContainer = new LSCombinedContainer { LeftGraphItem = leftGraph };
                    break;
                case EarState.Right:
                    if (rightGraph != null) functionGraphContainer = new LSCombinedContainer { RightGraphItem = rightGraph };
                    break;
                case EarState.Both:
                    functionGraphContainer = new LSCombinedContainer { LeftGraphItem = leftGraph, RightGraphItem = rightGraph };
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(earState), earState, null);
            }

            return functionGraphContainer;
        }

        /// <summary>
        /// Builds one function graph per frequency from the calculator's approximated points and
        /// the measured data whose Frequency equals it (null if there is none). Dictionary.Add
        /// throws if the frequency list repeats a value.
        /// </summary>
        private Dictionary<int, LoudnessFunctionGraph> GetFunctionGraphsEarAtaTime(EarState earState, double markerSize, LoudnessScalingCalculator lsCalculator, LoudnessScalingMeasurement currentMeasurement, DateTime timeStamp, IEnumerable<int> frequencyList, Size contourSize)
        {
            var functionGraphsPerFrequency = new Dictionary<int, LoudnessFunctionGraph>();
            foreach (var frequency in frequencyList)
            {
                var functionGraph = new LoudnessFunctionGraph(earState);
                var approxData = lsCalculator.GetFunctionGraphPoints(frequency);
                functionGraph.UpdateData(_loudnessSymbolProvider, markerSize, frequency, currentMeasurement?.MeasurementConditions, timeStamp, currentMeasurement?.MeasurementData?.FirstOrDefault(x => x.Frequency.Equals(frequency)), approxData);
                functionGraph.OverrideGraphSize(contourSize.Width, contourSize.Height);
                functionGraphsPerFrequency.Add(frequency, functionGraph);
            }
            return functionGraphsPerFrequency;
        }

        /// <summary>
        /// Returns null without touching either slot when the measurement is null. Otherwise it
        /// returns the calculator whose contour curves the new graph shows, and the caller reuses
        /// it for the function graphs. Only Left or Right is accepted and Both throws, so the
        /// caller splits Both into two calls.
        /// </summary>
        private LoudnessScalingCalculator CreateContourGraph(EarState ear, ILoudnessSymbolProvider loudnessSymbolProvider, double markerSize, LoudnessScalingMeasurement currentMeasurement, DateTime timeStamp, string xAxisCaption, string yAxisCaption, Size previousSize)
        {
            if (currentMeasurement == null) return null;

            var lsCalculator = new LoudnessScalingCalculator(currentMeasurement);

            var graph = new LoudnessContourGraph(ear, xAxisCaption, yAxisCaption);
            graph.UpdateData(loudnessSymbolProvider, markerSize, currentMeasurement, timeStamp, lsCalculator.GetContourCurves());
            graph.OverrideGraphSize(previousSize.Width, previousSize.Height);

            switch (ear)
            {
                case EarState.Left:
                    LeftGraphItem = graph;
                    break;
                case EarState.Right:
                    RightGraphItem = graph;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(ear), ear, null);
            }
            return lsCalculator;
        }

        /// <summary>
        /// Sets initial size for all contour graphs, for controlling the functiongraph sizes initially (as the add more graphs while dialog is already opened)
        /// </summary>
        /// <param name="size">size</param>
        public void InitializeSize(Size size)
        {
            LeftGraphItem?.SetInitialSize(size.Width, size.Height);
            RightGraphItem?.SetInitialSize(size.Width, size.Height);
        }

        /// <summary>
        /// Only contour graphs carry IsParent, so a function graph in either slot is skipped.
        /// </summary>
        public void SetParentFlag()
        {
            if (LeftGraphItem is LoudnessContourGraph leftContourGraph)
            {
                leftContourGraph.IsParent = true;
            }
            if (RightGraphItem is LoudnessContourGraph rightContourGraph)
            {
                rightContourGraph.IsParent = true;
            }
        }

        /// <summary>
        /// Empty is defined as no contourgraph found in this container
        /// </summary>
        public bool IsEmpty(EarState earState)
        {
            // In Both mode the container is empty only when both slots are null; one filled ear
            // makes it non-empty.
            switch (earState)
            {
                case EarState.Left:
                    return LeftGraphItem == null;
                case EarState.Right:
                    return RightGraphItem == null;
                case EarState.Both:
                    return LeftGraphItem == null && RightGraphItem == null;
                default:
                    throw new ArgumentOutOfRangeException(nameof(earState), earState, null);
            }
        }

        /// <summary>
        /// Each non-null slot must hold a LoudnessContourGraph, or the cast throws. Each call adds
        /// another subscription, so calling it twice forwards every size change twice.
        /// </summary>
        public void SetEventHandlers(Func<ICollection<IMultipageReportElement>> getChildrenFunc)
        {
            _getChildrenAction = getChildrenFunc;
            if (LeftGraphItem != null) ((LoudnessContourGraph)LeftGraphItem).GraphSizeChanged += LeftGraphItem_GraphSizeChanged;
            if (RightGraphItem != null) ((LoudnessContourGraph)RightGraphItem).GraphSizeChanged += RightGraphItem_GraphSizeChanged;
        }

        private void LeftGraphItem_GraphSizeChanged(object sender, GraphSizeChangedEventArgs e)
        {
            if (_getChildrenAction == null) return;

            var children = _getChildrenAction();
            if (children == null) return;

            // Every child must be an LSContourGroupViewModel or the cast throws; children with no
            // current item or no left graph are skipped.
            foreach (var child in children)
            {
                ((LSContourGroupViewModel)child).CurrentItem?.LeftGraphItem?.OverrideGraphSize(e.GraphWidth, e.GraphHeight);
            }
        }

        private void RightGraphItem_GraphSizeChanged(object sender, GraphSizeChangedEventArgs e)
        {
            if (_getChildrenAction == null) return;

            var children = _getChildrenAction();
            if (children == null) return;

            // Same as the left handler, for the right slot.
            foreach (var child in children)
            {
                ((LSContourGroupViewModel)child).CurrentItem?.RightGraphItem?.OverrideGraphSize(e.GraphWidth, e.GraphHeight);
            }
        }

        /// <summary>
        /// Unsubscribes from the graphs now in the slots; a graph replaced since SetEventHandlers
        /// keeps its subscription.
        /// </summary>
        public void RemoveEventHandlers()
        {
            _getChildrenAction = null;
            if (LeftGraphItem != null) ((LoudnessContourGraph)LeftGraphItem).GraphSizeChanged -= LeftGraphItem_GraphSizeChanged;
            if (RightGraphItem != null) ((LoudnessContourGraph)RightGraphItem).GraphSizeChanged -= RightGraphItem_GraphSizeChanged;
        }

        /// <summary>
        /// For internal use only; should only be executed at parent level.
        /// </summary>
        public double GetHeight()
        {
            // A zero GraphHeight counts as not yet sized, so the right ear is tried next; e.g.
            // left 0 and right 316 returns the right graph's GetHeight(). It returns 0 when
            // neither slot has a non-zero height.
            if (LeftGraphItem != null && !LeftGraphItem.GraphHeight.Equals(0)) return LeftGraphItem.GetHeight();
            if (RightGraphItem != null && !RightGraphItem.GraphHeight.Equals(0)) return RightGraphItem.GetHeight();
            return 0;
        }

        /// <summary>
        /// For internal use only; should only be executed at parent level.
        /// </summary>
        public double GetWidth()
        {
            // Same fallback as GetHeight, but this returns GraphWidth directly instead of calling
            // a method.
            if (LeftGraphItem != null && !LeftGraphItem.GraphWidth.Equals(0)) return LeftGraphItem.GraphWidth;
            if (RightGraphItem != null && !RightGraphItem.GraphWidth.Equals(0)) return RightGraphItem.GraphWidth;
            return 0;
        }

        public void ShowHeader(bool showHeader)
        {
            LeftGraphItem?.SetShowHeader(showHeader);
            RightGraphItem?.SetShowHeader(showHeader);
        }

        /// <summary>
        /// In Both mode it returns the only non-empty comment or the longer of the two. Equal
        /// lengths return the left comment because the comparison is strict. An ear value other
        /// than Left, Right or Both returns null instead of throwing.
        /// </summary>
        public string GetComments(EarState earState)
        {
            switch (earState)
            {
                case EarState.Left:
                    return LeftGraphItem?.Comment;
                case EarState.Right:
                    return RightGraphItem?.Comment;
                case EarState.Both:
                    var leftComment = LeftGraphItem?.Comment;
                    var rightComment = RightGraphItem?.Comment;

                    if (string.IsNullOrEmpty(leftComment))
                    {
                        return rightComment;
                    }
                    if (string.IsNullOrEmpty(rightComment))
                    {
                        return leftComment;
                    }
                    return leftComment.Length < rightComment.Length ? rightComment : leftComment;
                default:
                    return null;
            }
        }
    }
}
