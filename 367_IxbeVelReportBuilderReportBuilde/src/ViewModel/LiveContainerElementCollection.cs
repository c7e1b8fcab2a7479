/*
 * Keeps a read-only observable list of container element view models for one page in step with
 * domain events from the GUI messenger. Initialize sets the page id and fills the list from
 * existing element models. After that, the handlers add, remove, reorder or clear entries as
 * events arrive. Add, trailing-add, reorder, clear and move-to-page events are filtered by page
 * id; remove and move-away events are filtered by whether the element is present here. View models
 * come from the shared IContainerElementState, and the nested ElementCollection wraps the mutable
 * list. Teardown stops event handling and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public class LiveContainerElementCollection
    {
        /// <summary>
        /// The mutable store behind Elements; consumers see only the read-only wrapper it exposes.
        /// </summary>
        private readonly ElementCollection _pageElements;

        private readonly IGUIMessenger _messenger;
        private readonly IContainerElementState _containerElementState;

        public ReportPageId PageId { get; private set; }
        public ReadOnlyObservableCollection<IContainerElementViewModel> Elements { get; private set; }

        public LiveContainerElementCollection(IGUIMessenger messenger, IContainerElementState elementState)
        {
            _messenger = messenger;
            _pageElements = new ElementCollection();
            Elements = _pageElements.Collection;
            _containerElementState = elementState;
            // Handlers are registered in the constructor, before Initialize sets PageId, and stay
            // active until Teardown unregisters this instance.
            _messenger.Register<NewElementAddedEvent>(this, HandleNewElementAddedEvent);
            _messenger.Register<TrailingElementAddedEvent>(this, HandleTrailingElementAddedEvent);
            _messenger.Register<ElementRemovedEvent>(this, HandleElementRemovedEvent);
            _messenger.Register<PageElementsReorderedEvent>(this, HandlePageElementsReorderedEvent);
            _messenger.Register<PageClearedEvent>(this, HandlePageClearedEvent);
            _messenger.Register<ElementMovedToFlowEvent>(this, HandleElementMovedToFlowEvent);
            _messenger.Register<ElementMovedToPageEvent>(this, HandleElementMovedToPageEvent);
            _messenger.Register<ElementMovedToLayoutElementEvent>(this, HandleElementMovedToLayoutElementEvent);
        }

        /// <summary>
        /// Builds a multi-page view model for each element in the event, using the event's single
        /// type and width. Null results are skipped, and the rest are added in one AddRange call.
        /// AddRange does not run the duplicate-id check that Add does.
        /// </summary>
        private void HandleTrailingElementAddedEvent(TrailingElementAddedEvent ev)
        {
            if (ev.PageId != PageId)
            {
                return;
            }

            List<IContainerElementViewModel> newContainerElementViewModels = new List<IContainerElementViewModel>(); 
            for (int i = 0; i < ev.Elements.Length; i++)
            {
                IContainerElementViewModel newContainerElementViewModel = _containerElementState.AddMultiPageElement(ev.ElementType, ev.Elements[i].ElementId, ev.Width);
                if (newContainerElementViewModel != null)
                {
                    newContainerElementViewModels.Add(newContainerElementViewModel);
                }
            }

            _pageElements.AddRange(newContainerElementViewModels);
        }

        /// <summary>
        /// Clears first, so the collection can be re-initialized for another page. Multi-page
        /// models go through AddMultiPageElement with their width and are skipped when it returns
        /// null. Other models go through AddElement.
        /// </summary>
        public void Initialize(ReportPageId pageId, IEnumerable<IReportElementModel> existingElements)
        {
            _pageElements.Clear();
            PageId = pageId;
            foreach (IReportElementModel elementModel in existingElements)
            {
                if (elementModel.IsMultiPageElement)
                {
                    IContainerElementViewModel newContainerElementViewModel = _containerElementState.AddMultiPageElement(elementModel.ElementType, elementModel.Id, elementModel.Width);

                    if (newContainerElementViewModel != null)
                    {
                        _pageElements.Add(newContainerElementViewModel);
                    }
                }
                else
                {
                    // Adding an id that is already in the list throws InvalidOperationException
                    // from ElementCollection.Add.
                    AddElementInternal(elementModel.ElementType, elementModel.Id);
                }
            }
        }

        /// <summary>
        /// Unregistering comes first, so no event can refill the list after it is cleared.
        /// </summary>
        public void Teardown()
        {
            _messenger.Unregister(this);
            _pageElements.Clear();
        }

        private void HandleNewElementAddedEvent(NewElementAddedEvent ev)
        {
            if (ev.PageId != PageId)
                return;
            AddElementInternal(ev.ElementType, ev.ElementId);
        }

        /// <summary>
        /// Asks the shared state to create the view model and appends it to the end of this page's
        /// list.
        /// </summary>
        private void AddElementInternal(string elementType, ReportElementId elementId)
        {
            _pageElements.Add(_containerElementState.AddElement(elementType, elementId));
        }

        private void HandlePageClearedEvent(PageClearedEvent ev)
        {
            if (ev.PageId != PageId)
                return;
            _pageElements.Clear();
        }

        /// <summary>
        /// Moves each listed id to consecutive positions from 0. For list [A,B,C] and order
        /// [C,A,B], C moves to 0 giving [C,A,B], then A stays at 1 and B at 2. An id missing from
        /// the list throws KeyNotFoundException. Elements not named in the order keep their
        /// relative order after the named ones.
        /// </summary>
        private void HandlePageElementsReorderedEvent(PageElementsReorderedEvent ev)
        {
            if (ev.PageId != PageId)
                return;

            int index = 0;
            foreach (ReportElementId elementId in ev.ElementsOrder)
            {
                _pageElements.Move(elementId, index++);
            }
        }

        /// <summary>
        /// Removes the element from this list and from the shared state, but only when this page
        /// holds it. Events for elements on other pages are ignored here.
        /// </summary>
        private void HandleElementRemovedEvent(ElementRemovedEvent ev)
        {
            if (_pageElements.ContainsId(ev.ElementId))
            {
                IContainerElementViewModel elementToBeRemoved = _pageElements.GetElementById(ev.ElementId);
                _pageElements.Remove(elementToBeRemoved);
                _containerElementState.RemoveElement(ev.ElementId);
            }
        }
        /// <summary>
        /// Moving into a flow area takes the element off this page's list without calling
        /// RemoveElement on the shared state.
        /// </summary>
        private void HandleElementMovedToFlowEvent(ElementMovedToFlowEvent ev)
        {
            if (_pageElements.ContainsId(ev.ElementId))
            {
                IContainerElementViewModel elementToBeRemoved = _pageElements.GetElementById(ev.ElementId);
                _pageElements.Remove(elementToBeRemoved);
            }
        }

        /// <summary>
        /// Same as the flow case: the element leaves this page's list, and the shared state is left
        /// alone.
        /// </summary>
        private void HandleElementMovedToLayoutElementEvent(ElementMovedToLayoutElementEvent ev)
        {
            if (_pageElements.ContainsId(ev.ElementId))
            {
                IContainerElementViewModel elementToBeRemoved = _pageElements.GetElementById(ev.ElementId);
                _pageElements.Remove(elementToBeRemoved);
            }
        }


        /// <summary>
        /// Every page collection receives this event. The target page adds the element if it is
        /// missing, and any other page that holds it removes it. The view model is looked up first
        /// as a top-level element and then as a child element. If neither lookup finds it, nothing
        /// is added.
        /// </summary>
        private void HandleElementMovedToPageEvent(ElementMovedToPageEvent ev)
        {
            if (PageId == ev.ToPageId)
            {
                if (!_pageElements.ContainsId(ev.ElementId))
                {
                    if (_containerElementState.TryGetElement(ev.ElementId, out IContainerElementViewModel element))
                    {
                        _pageElements.Add(element);
                    }
                    else if (_containerElementState.TryGetChildElement(ev.ElementId, out element))
                    {
                        _pageElements.Add(element);
                    }
                }

            }
            else if (_pageElements.ContainsId(ev.ElementId))
            {
                IContainerElementViewModel elementToBeRemoved = _pageElements.GetElementById(ev.ElementId);
                _pageElements.Remove(elementToBeRemoved);
            }
        }

        /// <summary>
        /// Wraps a RangeObservableCollection so that callers get id-based lookup, duplicate checks
        /// on single adds, and a read-only view.
        /// </summary>
        private class ElementCollection
        {
            private readonly RangeObservableCollection<IContainerElementViewModel> _elements;
            public ReadOnlyObservableCollection<IContainerElementViewModel> Collection { get; private set; }

            public ElementCollection()
            {
                _elements = new RangeObservableCollection<IContainerElementViewModel>();
                Collection = new ReadOnlyObservableCollection<IContainerElementViewModel>(_elements);
            }

            public void AddRange(IEnumerable<IContainerElementViewModel> elements)
            {
                _elements.AddRange(elements);
            }

            /// <summary>
            /// ToList takes a snapshot first, so passing the backing collection itself does not
            /// break enumeration while items are removed.
            /// </summary>
            public void RemoveRange(IEnumerable<IContainerElementViewModel> elements)
            {
                foreach (IContainerElementViewModel element in elements.ToList())
                {
                    _elements.Remove(element);
                }
            }

            /// <summary>
            /// Rejects a second view model with the same ElementId by throwing
            /// InvalidOperationException.
            /// </summary>
            public void Add(IContainerElementViewModel element)
            {
                if (_elements.Any(x => x.ElementId == element.ElementId))
                {
                    throw new InvalidOperationException("Id already exists: " + element.ElementId);
                }
                _elements.Add(element);
            }

            public void Remove(IContainerElementViewModel element)
            {
                _elements.Remove(element);
            }

            internal bool ContainsId(ReportElementId elementId)
            {
                return _elements.Any(x => x.ElementId == elementId);
            }

            /// <summary>
            /// Unlike ContainsId, this throws KeyNotFoundException when the id is absent rather
            /// than returning null.
            /// </summary>
            public IContainerElementViewModel GetElementById(ReportElementId elementId)
            {
                IContainerElementViewModel container = _elements.FirstOrDefault(x => x.ElementId == elementId);

                if (container == null)
                {
                    throw new KeyNotFoundException("Id not found: " + elementId);
                }

                return container;
            }

            /// <summary>
            /// Finds the current index through GetElementById, which throws if the id is absent. It
            /// then moves the item with the observable collection's Move.
            /// </summary>
            public void Move(ReportElementId elementId, int newIndex)
            {
                int index = _elements.IndexOf(GetElementById(elementId));
                _elements.Move(index, newIndex);
            }

            public void Clear()
            {
                _elements.Clear();
            }
        }
    }
}
