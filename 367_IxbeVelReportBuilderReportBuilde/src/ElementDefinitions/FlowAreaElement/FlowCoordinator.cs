using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    /// <summary>
    /// Lays out the registered elements, in their set order, across the registered flow containers
    /// and then across overflow pages that it creates or removes so that every element is placed.
    /// </summary>
    [RegisterType(typeof(IFlowCoordinator))]
    public class FlowCoordinator : IFlowCoordinator
    {
        /// <summary>
        /// True only while DirectRenderFlowArea runs, so size changes during that pass repopulate
        /// at once instead of going through the throttle.
        /// </summary>
        private bool _isInDirectRender;
        private readonly IMessenger _messenger;
        private readonly IObjectFactory<IOverflowPageVM> _overflowPageFactory;
        /// <summary>
        /// Overflow pages are kept between repopulations and reused in order; only the surplus is
        /// removed at the end of a pass.
        /// </summary>
        private readonly ObservableCollection<IOverflowPageVM> _overflowPages = new ObservableCollection<IOverflowPageVM>();
        private readonly List<IContainerElementViewModel> _flowContainers;
        /// <summary>
        /// Holds the same elements as _orderedElements, keyed by id; the two must be updated
        /// together.
        /// </summary>
        private readonly Dictionary<ReportElementId, IContainerElementViewModel> _elementsById;
        private readonly List<IContainerElementViewModel> _orderedElements;
        /// <summary>
        /// Coalesces bursts of change events into one RePopulateFlowContainers call on the GUI
        /// thread at background priority.
        /// </summary>
        private readonly IMessagePreProcessor<object> _throttledRepopulate;
        private readonly IRenderContainerElement _renderContainerElement;
        private bool _isDesignMode;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public FlowCoordinator(IMessenger messenger, IObjectFactory<IOverflowPageVM> overflowPageFactory, IMessagePreProcessorFactory preProcessorFactory, IRenderContainerElement renderContainer)
        {
            _overflowPageFactory = overflowPageFactory;
            _messenger = messenger;
            _flowContainers = new List<IContainerElementViewModel>();
            _orderedElements = new List<IContainerElementViewModel>();
            _elementsById = new Dictionary<ReportElementId, IContainerElementViewModel>();
            _renderContainerElement = renderContainer;
            // Every layout-affecting event goes through this throttle, except during a direct
            // render.
            _throttledRepopulate = preProcessorFactory.ThrottleToGUIBackground<object>(_ => RePopulateFlowContainers());

            _messenger.Register<ContainerElementActualSizeChanged>(this, HandleContainerElementActualSizeChanged);
            _messenger.Register<ElementSettingsChangedEvent>(this, HandleElementSettingsChangedEvent);
            _messenger.Register<ElementMarginsUpdatedEvent>(this, HandleElementMarginsUpdatedEvent);
            _messenger.Register<ReportPageSizeSetEvent>(this, HandleReportPageSizeSetEvent);
            _messenger.Register<ReportPageMarginSetEvent>(this, HandleReportPageMarginSetEvent);
            _messenger.Register<MarginUpdatedEvent>(this, HandleFlowAreaMarginUpdatedEvent);
        }

        public ReadOnlyObservableCollection<IOverflowPageVM> OverflowPages
        {
            // Each call returns a new read-only wrapper over the same live collection, so change
            // notifications still reach the caller.
            get { return new ReadOnlyObservableCollection<IOverflowPageVM>(_overflowPages); }
        }

        /// <summary>
        /// Forces a complete repopulation of all flow containers.
        /// This will clear out any overflow pages, and put elements back into their correct flow container.
        /// </summary>
        public void RepopulateFlowArea(bool isDesignMode)
        {
            // The flag persists, so later event-driven repopulations also use this mode until it
            // is called again.
            _isDesignMode = isDesignMode;
            RePopulateFlowContainers();
        }

        private void HandleFlowAreaMarginUpdatedEvent(MarginUpdatedEvent ev)
        {
            var container = _flowContainers.FirstOrDefault(c => c.ElementId == ev.ElementId);
            if (container != null)
            {
                var flow = container.Content as IFlowLayoutReportElement;
                if (flow != null)
                {
                    foreach (var childContainer in flow.FlowElements)
                    {
                        // Only elements already placed in that flow container get the new margin;
                        // elements sitting on overflow pages are not touched here.
                        childContainer.SetMarginForElement(ev.TransactionId, ev.NewMargin);
                    }
                }
            }
        }

        public void DirectRenderFlowArea()
        {
            // The flag is not reset if RenderElement throws, and size changes would then keep
            // skipping the throttle.
            _isInDirectRender = true;
            foreach (var container in _flowContainers)
            {
                _renderContainerElement.RenderElement(container);
            }
            _isInDirectRender = false;
        }

        /// <summary>
        /// Removes an element from the flow area. 
        /// </summary>
        public void RemoveElement(IContainerElementViewModel container)
        {
            RemoveElement(container.ElementId);
        }

        /// <summary>
        /// Removes an element from the flow area. 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The worst that can happen, is that it fails to remove the element in some weird scenario where it wasn't registered. In that case, we don't want an exception!")]
        public bool RemoveElement(ReportElementId elementId)
        {
            // Unknown ids return false without repopulating.
            if (_elementsById.TryGetValue(elementId, out IContainerElementViewModel container))
            {
                _elementsById.Remove(container.ElementId);
                _orderedElements.Remove(container);

                RePopulateFlowContainers();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds an element to the flow area.
        /// </summary>
        public void AddElement(IContainerElementViewModel container)
        {
            // Adding an id that is already present does nothing, so the first container registered
            // under that id is kept.
            if (!_elementsById.ContainsKey(container.ElementId))
            {
                _elementsById.Add(container.ElementId, container);
                _orderedElements.Add(container);
                RePopulateFlowContainers();
            }
        }

        /// <summary>
        /// Reorders the elements in the flow area.
        /// </summary>
        public void ReorderElements(IEnumerable<ReportElementId> newElementOrder)
        {
            // Lookups go against a snapshot, so moving items inside _orderedElements does not
            // affect the search.
            var alreadySortedElements = _orderedElements.ToList();

            var counter = 0;
            foreach (var elementId in newElementOrder)
            {
                // First throws InvalidOperationException for an id that is not in the flow. Ids
                // left out of newElementOrder keep their relative order after the listed ones.
                // Example: order A,B,C with new order C,A gives C,A,B.
                var elementToReorder = alreadySortedElements.First(x => x.ElementId == elementId);
                _orderedElements.Remove(elementToReorder);
                _orderedElements.Insert(counter++, elementToReorder);
            }

            RePopulateFlowContainers();
        }

        /// <summary>
        /// Gets an element by id.
        /// </summary>
        public IContainerElementViewModel GetElementById(ReportElementId elementId)
        {
            if (!_elementsById.TryGetValue(elementId, out IContainerElementViewModel value))
            {
                throw new KeyNotFoundException("Requested unknown id from flow coordinator");
            }
            return value;
        }

        /// <summary>
        /// Clears the orderedElements
        /// </summary>
        public void Reset()
        {
            // Does not repopulate; flow containers keep whatever elements were last set on them.
            _flowContainers.Clear();
            _orderedElements.Clear();
            _elementsById.Clear();
            _overflowPages.Clear();
        }

        /// <summary>
        /// Adds a flow area as an area that it will populate.
        /// </summary>
        public void RegisterFlowContainer(IContainerElementViewModel container)
        {
            if (!_flowContainers.Contains(container))
            {
                _flowContainers.Add(container);
                RePopulateFlowContainers();
            }
        }

        /// <summary>
        /// Removes a flow area as an area that it will populate.
        /// </summary>
        public void UnregisterFlowContainer(IContainerElementViewModel container)
        {
            if (_flowContainers.Contains(container))
            {
                _flowContainers.Remove(container);
                RePopulateFlowContainers();
            }
        }

        /// <summary>
        /// Returns true if the element is part of the flow area.
        /// </summary>
        public bool IsElementInFlow(ReportElementId elementId)
        {
            return _elementsById.ContainsKey(elementId);
        }

        private void HandleElementSettingsChangedEvent(ElementSettingsChangedEvent ev)
        {
            // Only reacts when more than one flow container exists, and only to settings changes
            // of a flow container itself.
            if (_flowContainers.Count > 1)
            {
                if (_flowContainers.Any(x => x.ElementId == ev.ElementId))
                {
                    _throttledRepopulate.Process(ev); // Passing event to be more specific about which elements have changed.
                }
            }
        }

        private void HandleContainerElementActualSizeChanged(ContainerElementActualSizeChanged ev)
        {
            // Size changes of either a flowed element or a flow container can shift the layout.
            if (_orderedElements.Any(x => x.ElementId == ev.ElementId) ||
                _flowContainers.Any(x => x.ElementId == ev.ElementId))
            {
                if (_isInDirectRender)
                {
                    RePopulateFlowContainers();
                }
                else
                {
                    _throttledRepopulate.Process(null); // Passing null since the event doesn't really tell us much in this scenario.
                }
            }
        }

        private void HandleElementMarginsUpdatedEvent(ElementMarginsUpdatedEvent ev)
        {
            if (_orderedElements.Any(x => x.ElementId == ev.ElementId))
            {
                _throttledRepopulate.Process(null); // Passing null since the event doesn't really tell us much in this scenario.
            }
        }

        private void HandleReportPageSizeSetEvent(ReportPageSizeSetEvent ev)
        {
            // With no overflow pages, page size and margin do not change the layout, so nothing is
            // redone.
            if (_overflowPages.Count > 0)
            {
                _throttledRepopulate.Process(null); // Passing null since the event doesn't really tell us much in this scenario.
            }
        }

        private void HandleReportPageMarginSetEvent(ReportPageMarginSetEvent ev)
        {
            if (_overflowPages.Count > 0)
            {
                _throttledRepopulate.Process(null); // Passing null since the event doesn't really tell us much in this scenario.
            }
        }

        private void RePopulateFlowContainers()
        {
            //Two different queues are shared by this function. 
            //The first one (flowAreaQueue) is just a queue for the visual flow containers we are going to populate.
            //the second queue (the 'remaining elements' queue) is a queue of all remaining reportelements that we need to flow into our flow containers.
            var flowAreaQueue = new Queue<IContainerElementViewModel>(_flowContainers.OrderBy(x => GetAreaOrder(x)));

            //In design mode, we strip out elements whose HideElement property is set in an effort to avoid confusing end users.
            Queue<IContainerElementViewModel> remainingElements;
            if (_isDesignMode)
            {
                var designModeElements = new List<IContainerElementViewModel>();

                foreach (var element in _orderedElements)
                {
                    var handleShowOnlyIf = element.Content as IHandleShowOnlyIfContent;
                    if (handleShowOnlyIf != null)
                    {
                        if (handleShowOnlyIf.ShowIfContent)
                        {
                            // Elements with ShowIfContent set are dropped in design mode only when
                            // HideElement is also set; all others are kept.
                            if (!handleShowOnlyIf.HideElement)
                            {
                                designModeElements.Add(element);
                            }
                        }
                        else
                        {
                            designModeElements.Add(element);
                        }
                    }
                    else
                    {
                        designModeElements.Add(element);
                    }
                }

                remainingElements = new Queue<IContainerElementViewModel>(designModeElements);
            }
            else
            {
                remainingElements = new Queue<IContainerElementViewModel>(_orderedElements);
            }

            //This loop first handles populating the flow areas from the 'remainingElements' queue.
            //once the flow areas are all populated, it takes overflow pages and puts the remaining overflow elements into them.
            while (flowAreaQueue.Count > 0)
            {
                var flow = flowAreaQueue.Dequeue();
                // Every registered flow container must hold IFlowLayoutReportElement content, or
                // this cast throws InvalidCastException.
                var flowLayoutReport = (IFlowLayoutReportElement)flow.Content;

                var defaultMarginSetting = flowLayoutReport.DefaultFlowElementMargin;
                var width = flow.GetWidth();
                var height = flow.GetHeight();

                // Picking dequeues, so each container takes the next run of elements that fits; a
                // container may receive an empty list.
                var elementsToPutInCurrentFlowContainer = PickElementsThatFitInFlowArea(remainingElements,
                    defaultMarginSetting, width, height);

                flowLayoutReport.SetElements(elementsToPutInCurrentFlowContainer);
            }

            var overflowPagesRemaining = new Queue<IOverflowPageVM>(_overflowPages);

            // Populate the overflow pages
            while (remainingElements.Count > 0)
            {
                IOverflowPageVM newOverflowPage;
                if (overflowPagesRemaining.Count > 0)
                {
                    newOverflowPage = overflowPagesRemaining.Dequeue();
                }
                else
                {
                    newOverflowPage = _overflowPageFactory.CreateInstance();
                    _overflowPages.Add(newOverflowPage);
                }

                var defaultMarginSetting = newOverflowPage.DefaultFlowElementMargin;
                var width = newOverflowPage.FlowAreaWidth;
                var height = newOverflowPage.FlowAreaHeight;

                var elementsToPutInCurrentFlowContainer = PickElementsThatFitInFlowArea(remainingElements,
                    defaultMarginSetting, width, height);

                // Without this, an element larger than an empty overflow page would never be
                // dequeued and this loop would create pages forever.
                IfNothingFitsStillAddOneElement(remainingElements, elementsToPutInCurrentFlowContainer);

                newOverflowPage.SetElements(elementsToPutInCurrentFlowContainer);
            }

            // Remove any left over unused overflow pages
            while (overflowPagesRemaining.Count > 0)
            {
                var toDelete = overflowPagesRemaining.Dequeue();
                _overflowPages.Remove(toDelete);
            }
        }

        /// <summary>
        /// Forces progress: a single element that is too big is placed alone on the page and will
        /// overflow its bounds.
        /// </summary>
        private static void IfNothingFitsStillAddOneElement(Queue<IContainerElementViewModel> orderedElements, List<IContainerElementViewModel> elementsToPutInCurrentFlowContainer)
        {
            if (elementsToPutInCurrentFlowContainer.Count == 0 && orderedElements.Count > 0)
            {
                elementsToPutInCurrentFlowContainer.Add(orderedElements.Dequeue());
            }
        }

        /// <summary>
        /// Greedy row layout: elements go left to right in queue order, and a row's height is its
        /// tallest element. It stops at the first element that does not fit and never skips ahead,
        /// so the order is kept.
        /// </summary>
        private static List<IContainerElementViewModel> PickElementsThatFitInFlowArea(
            Queue<IContainerElementViewModel> remainingElements, Thickness defaultMargin, double flowAreaWidth, double flowAreaHeight)
        {
            var currentRowWidth = 0.0;
            var flowAreaUsedHeight = 0.0;
            var currentRowHeight = 0.0;
            var elementsToPutInCurrentFlowContainer = new List<IContainerElementViewModel>();

            while (remainingElements.Count > 0)
            {
                var item = remainingElements.Peek();
                
                var elementWidthWithMargin = GetElementWidth(item, defaultMargin);
                var elementHeightWithMargin = GetElementHeight(item, defaultMargin);

                //When the element can't fit in the row it switches to the next row
                if (currentRowWidth + elementWidthWithMargin > flowAreaWidth)
                {
                    // Example: width 100 with elements 60 and 50 wide; the second starts a new row
                    // below the first row's height.
                    flowAreaUsedHeight += currentRowHeight;
                    currentRowHeight = 0;
                    currentRowWidth = 0;
                }

                //Checking if we still have room in the flow area after picking the next element.
                if (flowAreaUsedHeight + elementHeightWithMargin > flowAreaHeight || 
                    currentRowWidth + elementWidthWithMargin > flowAreaWidth)
                {
                    break;
                }

                //We found an element that fits, so let's add it and dequeue it from the remaining element list.
                currentRowHeight = Math.Max(currentRowHeight, elementHeightWithMargin);
                currentRowWidth += elementWidthWithMargin;
                elementsToPutInCurrentFlowContainer.Add(item);
                remainingElements.Dequeue();
            }

            return elementsToPutInCurrentFlowContainer;
        }

        private static int GetAreaOrder(IContainerElementViewModel containerElement)
        {
            int areaOrder = 0;

            var flowLayoutReport = containerElement.Content as IFlowLayoutReportElement;
            if (flowLayoutReport != null)
            {
                areaOrder = flowLayoutReport.AreaOrder;
            }

            return areaOrder;
        }

        private static double GetElementWidth(IContainerElementViewModel item, Thickness defaultMargin)
        {
            // Both the flow area's default margin and the element's own margin count toward its
            // space; a negative total is treated as 0. Example: default 5+5, margin 2+3, width 40
            // gives 55.
            return Math.Max(0, defaultMargin.Left + item.Margin.Left + item.GetWidth() + item.Margin.Right + defaultMargin.Right);
        }

        private static double GetElementHeight(IContainerElementViewModel item, Thickness defaultMargin)
        {
            return Math.Max(0, defaultMargin.Top + item.Margin.Top + item.GetHeight() + item.Margin.Bottom + defaultMargin.Bottom);
        }

        /// <summary>
        /// All elements in the flow.
        /// </summary>
        public IEnumerable<IContainerElementViewModel> GetAllElementsInFlow()
        {
            return _orderedElements.ToArray();
        }
    }
}
