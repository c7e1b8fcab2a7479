/*
 * Keeps a report document as pages, a page template, a flow layout and nested elements, and
 * changes it only by pushing domain events onto an event stream. The nested State class turns
 * those events back into pages, elements and parent links. Public methods and command handlers
 * check their input against State, decide which events to push, and later steps read State again,
 * expecting the events already pushed to have been applied. FlowAreaState and
 * MultiPageElementState are side models: the first counts flow areas, the second maps each
 * multi-page parent to its child pieces and the pages they sit on. Multi-page elements are laid
 * out piece by piece down a page and spill onto following trailing pages, which are reused or
 * inserted as needed. Z-order, grouping and flow-area numbering are worked out from State and
 * written back as further events or settings updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// Aggregate root for one report document. It implements one ICommandModel interface per
    /// command type, and the generic IDomainCommand overload throws for any command that has no
    /// more specific Process overload. All changes go through _eventStream; the query models
    /// registered in the constructor are what later reads see.
    /// </summary>
    public class ReportDocumentModel : IReportDocumentModel,
        IReportDocumentCommandModel,
        ICommandModel<ReportDocumentModelId, IDomainCommand<ReportDocumentModelId>>,
        ICommandModel<ReportDocumentModelId, RemovePageCommand>,
        ICommandModel<ReportDocumentModelId, ClearPageCommand>,
        ICommandModel<ReportDocumentModelId, AddPageCommand>,
        ICommandModel<ReportDocumentModelId, InsertPageCommand>,
        ICommandModel<ReportDocumentModelId, SetPageSizeCommand>,
        ICommandModel<ReportDocumentModelId, SetPageMarginCommand>,
        ICommandModel<ReportDocumentModelId, SetReportMetaDataCommand>,
        ICommandModel<ReportDocumentModelId, CopyElementsCommand>,
        ICommandModel<ReportDocumentModelId, RotateElementCommand>
    {
        /// <summary>
        /// Records which elements are multi-page parents and where their child pieces are. Its
        /// Process handlers do nothing with events, so the mapping changes only through the direct
        /// calls made by the outer class. Reset empties it.
        /// </summary>
        private class MultiPageElementState : IQueryModel<IReportModelDomainEvent>,
            IQueryModel<IEvent<ReportDocumentModelId>>
        {
            /// <summary>
            /// The key is the parent element id. The value lists each child piece with the page it
            /// was placed on, and never contains the parent itself.
            /// </summary>
            private readonly IDictionary<ReportElementId, List<Tuple<ReportElementId, ReportPageId>>> _parentChildMapping;

            public MultiPageElementState()
            {
                _parentChildMapping = new Dictionary<ReportElementId, List<Tuple<ReportElementId, ReportPageId>>>();
            }

            /// <summary>
            /// Empties the child list in place but keeps the key, so Contains still reports the
            /// parent as multi-page during re-layout. An unknown parent id is ignored.
            /// </summary>
            internal void ClearChildrenDuringUpdate(ReportElementId parentId)
            {
                List<Tuple<ReportElementId, ReportPageId>> children;
                if (_parentChildMapping.TryGetValue(parentId, out children))
                {
                    children.Clear();
                }
            }
            //This methods accepts a list of created ReportElementIds and ReportPageIds in the form of tuples. This list only represents
            //the children of the parent element, the parent element itself is not part of it.
            //Pass the parents id and the list of children to this method to create or replace the mapping.
            internal void UpdateMultiPageMapping(ReportElementId parentId, List<Tuple<ReportElementId, ReportPageId>> childList)
            {
                List<Tuple<ReportElementId, ReportPageId>> children;
                // For an existing entry the stored list is cleared and refilled in place, so any
                // list returned earlier by TryGetChildren shows the new contents. For a new entry
                // the caller's list object itself is stored, so later changes the caller makes to
                // that list appear here too.
                if (_parentChildMapping.TryGetValue(parentId, out children))
                {
                    children.Clear();
                    children.AddRange(childList);
                }
                else
                {
                    if (!_parentChildMapping.ContainsKey(parentId))
                    {
                        _parentChildMapping.Add(parentId, childList);
                    }
                }
            }
            //use this method to get the children of a parent id, or return null if its not a multipage element.
            internal IEnumerable<Tuple<ReportElementId, ReportPageId>> TryGetChildren(ReportElementId elementId)
            {
                List<Tuple<ReportElementId, ReportPageId>> children;
                if (!_parentChildMapping.TryGetValue(elementId, out children))
                {
                    return null;
                }
                // Returns the stored list itself, not a copy. After ClearChildrenDuringUpdate it
                // is an empty list, not null, so callers that only check for null then iterate
                // nothing.
                return children;
            }
            //IsMultiPageElement
            internal bool Contains(ReportElementId elementId)
            {
                // Only parent ids are keys, so a child piece reports false. A parent whose child
                // list was emptied still reports true.
                return _parentChildMapping.ContainsKey(elementId);
            }
            //call this method to remove a multipage element
            internal void RemoveElement(ReportElementId parentId)
            {
                // Removing an id that is not a key does nothing.
                _parentChildMapping.Remove(parentId);
            }

            //This method returns:
            //true and the id of the following page in newReportPageId if that page is a trailing page.
            //false and a null newReportPageId otherwise, making it the caller's job to create a new page.
            internal bool TryGetNextPage(ReportPageId pageId, ReadOnlyCollection<IReportPageModel> Pages, out ReportPageId newReportPageId)
            {
                var Pgs = Pages;
                // First throws InvalidOperationException when pageId is not in Pages. The page
                // template's id is never in that collection.
                var pg = Pages.First(p => p.Id == pageId);
                int index = Pgs.IndexOf(pg);
                // Only the page directly after the current one is checked. Example: with pages [A,
                // B(trailing), C], asking for A yields B and true. Asking for B yields false,
                // because C either is not trailing or does not exist, and the caller then inserts
                // a new page after B.
                if (index < Pgs.Count - 1)
                {
                    IReportPageModel pageIsTralling = Pgs[index + 1];
                    if (pageIsTralling.IsTrailingPage)
                    {
                        newReportPageId = pageIsTralling.Id;
                        return true;
                    }
                }
                newReportPageId = null;
                return false;
            }

            public void Process(ElementsPastedEvent ev)
            {
            }

            /// <summary>
            /// Events never change the parent-to-children mapping, so replaying the stream does not
            /// rebuild it. It is rebuilt only by the outer class's layout methods.
            /// </summary>
            public void Process(IReportModelDomainEvent ev)
            {
            }

            public void Reset()
            {
                _parentChildMapping.Clear();
            }

            public void Process(IEvent<ReportDocumentModelId> ev)
            {
            }
        }

        /// <summary>
        /// Counts the flow-area elements known to the document. RemoveElementTreeInternal uses the
        /// count to tell when the last flow area is going away. Only NewElementAddedEvent adds ids,
        /// and ElementRemovedEvent drops them.
        /// </summary>
        private class FlowAreaState : IQueryModel<IReportModelDomainEvent>,
            IQueryModel<NewElementAddedEvent>,
            IQueryModel<ElementRemovedEvent>,
            IQueryModel<IEvent<ReportDocumentModelId>>
        {
            /// <summary>
            /// A set, so an id added twice is counted once by NumberOfFlowAreas.
            /// </summary>
            private readonly HashSet<ReportElementId> _knownFlowAreas = new HashSet<ReportElementId>();

            public int NumberOfFlowAreas
            {
                get { return _knownFlowAreas.Count; }
            }

            public FlowAreaState()
            {
            }

            public void Process(IReportModelDomainEvent ev)
            {
            }

            public void Reset()
            {
                _knownFlowAreas.Clear();
            }

            public bool IsFlowArea(ReportElementId id)
            {
                return _knownFlowAreas.Contains(id);
            }

            public void Process(NewElementAddedEvent ev)
            {
                // The element type is matched by exact, case-sensitive string comparison against
                // the full type name.
                if (ev.ElementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement")
                {
                    _knownFlowAreas.Add(ev.ElementId);
                }
            }

            public void Process(ElementRemovedEvent ev)
            {
                // Removing an element that is not a flow area leaves the set unchanged.
                _knownFlowAreas.Remove(ev.ElementId);
            }

            public void Process(IEvent<ReportDocumentModelId> ev)
            {
            }
        }

        /// <summary>
        /// The main read model. It holds the pages, the page template, the flow layout, a registry
        /// of every element in any container, and each element's parent. Every structural event
        /// updates both the element's container and _knownParents so the two stay in step, and the
        /// outer class reads only through this class.
        /// </summary>
        private class State : IQueryModel<IReportModelDomainEvent>,
            IQueryModel<FlowElementsReorderedEvent>,
            IQueryModel<PageElementsReorderedEvent>,
            IQueryModel<PageAddedEvent>,
            IQueryModel<PageInsertedEvent>,
            IQueryModel<PageRemovedEvent>,
            IQueryModel<PageClearedEvent>,
            IQueryModel<ElementRemovedEvent>,
            IQueryModel<ElementMovedEvent>,
            IQueryModel<NewElementAddedEvent>,
            IQueryModel<TrailingElementAddedEvent>,
            IQueryModel<NewElementAddedToFlowEvent>,
            IQueryModel<ElementMovedToFlowEvent>,
            IQueryModel<ElementMovedToPageEvent>,
            IQueryModel<ElementMovedToLayoutElementEvent>,
            IQueryModel<ElementResizedEvent>,
            IQueryModel<ElementMarginsUpdatedEvent>,
            IQueryModel<ElementElementsReorderedEvent>,
            IQueryModel<ShowPageTemplateOnPageChangedEvent>,
            IQueryModel<ReportPageSizeSetEvent>,
            IQueryModel<ReportPageMarginSetEvent>,
            IQueryModel<ElementRotatedEvent>,
            IQueryModel<IEvent<ReportDocumentModelId>>
        {
            /// <summary>
            /// Says which container holds an element. The constructor used sets ParentType and
            /// leaves the id of the other kind null: a page id for Page, a layout element id for
            /// Layout, and no ids for Flow.
            /// </summary>
            public class ParentId
            {
                public ParentType ParentType { get; private set; }
                public ReportPageId PageId { get; private set; }
                public ReportElementId LayoutElementId { get; private set; }

                public ParentId(ReportPageId pageId)
                {
                    ParentType = ParentType.Page;
                    PageId = pageId;
                    LayoutElementId = null;
                }

                public ParentId(ReportElementId layoutElementId)
                {
                    ParentType = ParentType.Layout;
                    PageId = null;
                    LayoutElementId = layoutElementId;
                }

                public ParentId()
                {
                    ParentType = ParentType.Flow;
                    PageId = null;
                    LayoutElementId = null;
                }
            }

            /// <summary>
            /// Page covers regular pages and the page template. Flow is the single flow layout.
            /// Layout means the element sits inside another element, such as a group or a flow
            /// area.
            /// </summary>
            public enum ParentType
            {
                Page,
                Flow,
                Layout,
            }

            private readonly ReportDocumentModelId _reportId;
            private readonly IFlowLayoutModel _flowLayoutModel;
            /// <summary>
            /// The page template is a separate page with its own id. PageExists and GetPageById
            /// check it before _pages, but Pages never lists it.
            /// </summary>
            private readonly ReportPageTemplateModel _reportPageTemplateModel;
            private readonly ReportPageId _reportPageTemplateId;

            private void AddKnownElement(ReportElementId id, IReportElementModelInternal element)
            {
                // Uses indexer assignment, so registering an id again replaces the stored element
                // instead of throwing.
                _knownElements[id] = element;
            }

            private void RemoveKnownElement(ReportElementId id)
            {
                _knownElements.Remove(id);
            }

            private void ClearKnownElements()
            {
                _knownElements.Clear();
            }

            public ReportDocumentModelId Id
            {
                get { return _reportId; }
            }

            public ReadOnlyCollection<IReportPageModel> Pages
            {
                // Each call builds a new read-only list from the current pages. A caller holding
                // it sees a snapshot and is not disturbed when pages are added or removed
                // afterwards.
                get { return _pages.AsReadOnly(); }
            }

            public ReportPageTemplateModel PageTemplate
            {
                get { return _reportPageTemplateModel; }
            }

            /// <summary>
            /// These six values are the document-wide page settings. New pages take them when
            /// created, and size or margin events copy them to every page and to the template.
            /// </summary>
            public double PageMarginTop { get; private set; }

            public double PageMarginBottom { get; private set; }

            public double PageMarginLeft { get; private set; }

            public double PageMarginRight { get; private set; }

            public double PageWidth { get; private set; }

            public double PageHeight { get; private set; }

            private readonly PageModelCollection _pages = new PageModelCollection();
            /// <summary>
            /// Holds elements in every kind of container, including flow, nested and page-template
            /// elements, keyed by id.
            /// </summary>
            private readonly Dictionary<ReportElementId, IReportElementModelInternal> _knownElements = new Dictionary<ReportElementId, IReportElementModelInternal>();
            /// <summary>
            /// Has one entry per registered element. GetParentId indexes it directly, so an unknown
            /// id throws KeyNotFoundException.
            /// </summary>
            private readonly Dictionary<ReportElementId, ParentId> _knownParents = new Dictionary<ReportElementId, ParentId>();

            public State()
            {
                // Margins and size must be set before the template is built, because the template
                // constructor is given their current values.
                InitializePageMargin();

                InitializePageSize();

                _reportId = new ReportDocumentModelId();

                _flowLayoutModel = new FlowLayoutModel();

                _reportPageTemplateId = new ReportPageId();

                _reportPageTemplateModel = new ReportPageTemplateModel(
                    _reportPageTemplateId, 
                    PageWidth, 
                    PageHeight, 
                    PageMarginTop,
                    PageMarginBottom,
                    PageMarginLeft,
                    PageMarginRight);
            }

            public IEnumerable<IReportElementModel> GetOrderedElementsInFlow()
            {
                return _flowLayoutModel.GetOrderedElements();
            }

            public bool PageExists(ReportPageId pageId)
            {
                // The template counts as an existing page even though Pages does not contain it.
                if (_reportPageTemplateId == pageId)
                {
                    return true;
                }

                return _pages.Exists(pageId);
            }

            public ReportPageModelBase GetPageById(ReportPageId pageId)
            {
                // The template is checked first. Any other id goes to
                // PageModelCollection.GetPageById, which throws KeyNotFoundException when nothing
                // matches.
                if (_reportPageTemplateModel.Id == pageId)
                {
                    return _reportPageTemplateModel;
                }
                return _pages.GetPageById(pageId);
            }

            public IEnumerable<ReportElementId> ElementIds
            {
                // A live view of the registry keys, not a copy. Adding or removing elements while
                // it is being enumerated makes the dictionary enumerator throw.
                get { return _knownElements.Keys; }
            }

            public bool ElementExists(ReportElementId id)
            {
                return _knownElements.ContainsKey(id);
            }

            public IReportElementModelInternal GetElementById(ReportElementId elementId)
            {
                // Returns null for an unknown id instead of throwing. Callers that dereference the
                // result without a check depend on the id being registered.
                IReportElementModelInternal element = null;
                _knownElements.TryGetValue(elementId, out element);
                return element;
            }

            public ParentId GetParentId(ReportElementId elementId)
            {
                return _knownParents[elementId];
            }

            /// <summary>
            /// Empties elements, parents, pages, flow and template contents and restores default
            /// size and margins. The report id and the template object with its id are kept.
            /// </summary>
            public void Reset()
            {
                ClearKnownElements();
                _knownParents.Clear();
                _pages.Clear();
                _flowLayoutModel.Reset();
                _reportPageTemplateModel.ClearElements();
                InitializePageSize();
                InitializePageMargin();
            }

            public void Process(IReportModelDomainEvent ev)
            {
            }

            public void Process(ElementRemovedEvent ev)
            {
                // The order matters: RemoveElementFromCurrentLocation reads both _knownParents and
                // _knownElements, so both must still hold the id when it runs. Child elements are
                // not removed here; RemoveElementTreeInternal pushes their removal events first.
                var elementId = ev.ElementId;

                RemoveElementFromCurrentLocation(elementId);
                _knownParents.Remove(elementId);

                RemoveKnownElement(elementId);
            }

            /// <summary>
            /// Detaches the element from the container named by its recorded parent and returns it
            /// so it can be attached elsewhere. _knownParents is left unchanged, and callers must
            /// overwrite or remove that entry afterwards.
            /// </summary>
            private IReportElementModelInternal RemoveElementFromCurrentLocation(ReportElementId elementId)
            {
                var element = GetElementById(elementId);

                var parentId = GetParentId(elementId);
                switch (parentId.ParentType)
                {
                    case ParentType.Page:
                        // GetPageById also resolves the template id, so template elements are
                        // detached the same way.
                        GetPageById(parentId.PageId).Remove(element);
                        break;
                    case ParentType.Flow:
                        // The flow layout removes by id, while pages and layout elements are given
                        // the element or id as their own methods take it.
                        _flowLayoutModel.RemoveElement(elementId);
                        break;
                    case ParentType.Layout:
                        GetElementById(parentId.LayoutElementId).RemoveElement(elementId);
                        break;
                    default:
                        {
                            throw new InvalidOperationException("unknown parent type");
                        }
                }
                return element;
            }

            public void Process(FlowElementsReorderedEvent ev)
            {
                _flowLayoutModel.ReorderElements(ev.ElementsOrder);
            }

            public void Process(PageElementsReorderedEvent ev)
            {
                GetPageById(ev.PageId).ReorderElements(ev.ElementsOrder);
            }

            public void Process(PageAddedEvent ev)
            {
                // Appends a page sized with the current document settings. PageModelCollection.Add
                // throws InvalidOperationException if the id is already present.
                _pages.Add(new ReportPageModel(
                    ev.PageId, 
                    PageWidth, 
                    PageHeight, 
                    PageMarginTop, 
                    PageMarginBottom, 
                    PageMarginLeft, 
                    PageMarginRight));
            }

            public void Process(PageInsertedEvent ev)
            {
                // Differs from the added-page case by the final true argument and by position:
                // Insert places the page right after PreviousPageId and throws
                // KeyNotFoundException when that id is not a regular page.
                var page = new ReportPageModel(
                    ev.PageId, 
                    PageWidth, 
                    PageHeight, 
                    PageMarginTop, 
                    PageMarginBottom, 
                    PageMarginLeft, 
                    PageMarginRight, 
                    true);
                
                _pages.Insert(ev.PreviousPageId, page);
            }

            public void Process(PageRemovedEvent ev)
            {
                // Uses _pages directly, so the template id cannot be removed and an unknown id
                // throws. Elements on the page are not unregistered here; the RemovePageCommand
                // handler pushes their removal events first.
                var page = _pages.GetPageById(ev.PageId);
                _pages.Remove(page);
            }

            public void Process(PageClearedEvent ev)
            {
                // Goes through GetPageById, so the template can be cleared too. Only the page's
                // element list is emptied; ClearPageCommand removes the elements through
                // RemoveElement before this event.
                var page = GetPageById(ev.PageId);
                page.ClearElements();
            }

            public void Process(ReportPageSizeSetEvent ev)
            {
                PageWidth = ev.Width;
                PageHeight = ev.Height;

                // AllPages is a copy, so pages can be updated while it is iterated. The template
                // gets the same size separately afterwards.
                foreach (var page in _pages.AllPages)
                {
                    page.SetPageSize(PageWidth, PageHeight);
                }

                PageTemplate.SetPageSize(PageWidth, PageHeight);
            }

            public void Process(ReportPageMarginSetEvent ev)
            {
                // The event carries the values in Left, Top, Right, Bottom order, and pages
                // receive them in that order too.
                PageMarginLeft = ev.Left;
                PageMarginTop = ev.Top;
                PageMarginRight = ev.Right;
                PageMarginBottom = ev.Bottom;

                foreach (var page in _pages.AllPages)
                {
                    page.SetPageMargin(PageMarginLeft, PageMarginTop, PageMarginRight, PageMarginBottom);
                }

                PageTemplate.SetPageMargin(PageMarginLeft, PageMarginTop, PageMarginRight, PageMarginBottom);
            }

            public void Process(ShowPageTemplateOnPageChangedEvent ev)
            {
                // Looks only in _pages, so the template has no such flag and an unknown id throws.
                var page = _pages.GetPageById(ev.PageId);
                page.ShowReportPageTemplate = ev.ShowPageTemplate;
            }

            public void Process(NewElementAddedEvent ev)
            {
                // Flow areas and groups are flagged as layout elements, which later allows them to
                // contain other elements.
                bool isLayoutElement = ev.ElementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement"
                    || ev.ElementType == "JalvetroReportBuilder.ElementDefinitions.GroupElement";
                // The page is resolved before anything is registered, so an unknown page id throws
                // before the registry changes.
                var page = GetPageById(ev.PageId);
                var element = new ReportElementModel(ev.ElementId, ev.ElementType, ev.X, ev.Y, isLayoutElement, false);
                AddKnownElement(ev.ElementId, element);
                _knownParents[ev.ElementId] = new ParentId(ev.PageId);
                page.Add(element);
            }

            public void Process(TrailingElementAddedEvent ev)
            {
                // Creates one element per entry, all with the event's type and X, each with its
                // own Y. The elements are registered and placed on the event's page in entry
                // order. A null element list adds nothing.
                var page = GetPageById(ev.PageId);
                if (ev.Elements != null)
                {
                    foreach (var e in ev.Elements)
                    {
                        var element = new ReportElementModel(e.ElementId, ev.ElementType, ev.X, e.Y, false, true);
                        // The entry whose id equals the parent id is placed but not resized. Every
                        // other entry gets the event's width and its own height, which makes the
                        // pieces line up under the parent.
                        if (ev.ParentId != e.ElementId)
                        {
                            element.Resize(ev.X, e.Y, ev.Width, e.Height);
                        }
                        AddKnownElement(e.ElementId, element);
                        _knownParents[e.ElementId] = new ParentId(ev.PageId);
                        page.Add(element);
                    }
                }
            }

            public void Process(ElementMovedEvent ev)
            {
                // Unlike the resize handler there is no null check, so the id must already be
                // registered.
                var element = GetElementById(ev.ElementId);
                element.Move(ev.X, ev.Y);
            }

            public void Process(ElementRotatedEvent ev)
            {
                var element = GetElementById(ev.ElementId);
                element.Rotate(ev.Angle);
            }

            public void Process(ElementMovedToFlowEvent ev)
            {
                // The element keeps its stored X and Y while in flow. Only its container and its
                // parent record change.
                var element = RemoveElementFromCurrentLocation(ev.ElementId);
                _flowLayoutModel.AddElement(element);
                _knownParents[ev.ElementId] = new ParentId();
            }

            public void Process(NewElementAddedToFlowEvent ev)
            {
                // Flow elements start at 0, 0 and are not flagged as layout elements.
                var element = new ReportElementModel(ev.ElementId, ev.ElementType, 0, 0, false, false);
                AddKnownElement(ev.ElementId, element);
                _knownParents[ev.ElementId] = new ParentId();
                _flowLayoutModel.AddElement(element);
            }

            public void Process(ElementMovedToPageEvent ev)
            {
                // The target page is resolved before detaching, so an unknown page id throws while
                // the element is still in its old place.
                var toPage = GetPageById(ev.ToPageId);
                var element = RemoveElementFromCurrentLocation(ev.ElementId);
                element.Move(ev.X, ev.Y);
                toPage.Add(element);
                _knownParents[ev.ElementId] = new ParentId(ev.ToPageId);
            }

            public void Process(ElementMovedToLayoutElementEvent ev)
            {
                // The given X and Y are relative to the containing element. The new parent record
                // points at that container.
                var element = RemoveElementFromCurrentLocation(ev.ElementId);
                var containingElement = GetElementById(ev.LayoutElementId);
                element.Move(ev.X, ev.Y);
                containingElement.AddElement(element);
                _knownParents[ev.ElementId] = new ParentId(containingElement.Id);
            }

            public void Process(ElementResizedEvent ev)
            {
                var element = GetElementById(ev.ElementId);

                // Resize events for ids that are not registered are ignored instead of failing.
                if (element != null)
                {
                    element.Resize(ev.X, ev.Y, ev.Width, ev.Height);
                }
            }

            public void Process(ElementMarginsUpdatedEvent ev)
            {
                var element = GetElementById(ev.ElementId);
                element.SetMargin(ev.NewMargin);
            }

            public void Process(ElementElementsReorderedEvent ev)
            {
                var element = GetElementById(ev.ReportElementId);
                element.ReorderElements(ev.ElementsOrder);
            }


	        /// <summary>
	        /// Lazily yields every registered element whose type is the flow-area type, wherever it
	        /// sits: on a page, on the template, in the flow or nested. Enumeration reads the live
	        /// registry, so it must finish before elements are added or removed.
	        /// </summary>
	        internal IEnumerable<IReportElementModel> GetAllFlowAreaElements()
	        {
		        foreach (IReportElementModel n in _knownElements.Values)
		        {
			        if (n.ElementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement")
			        {
				        yield return n;
			        }
		        }
	        }

	        private void InitializePageSize()
            {
                PageWidth = 793.7007874015748; // A4 size with dpi 96 (210/25.4*96) mm converted to inch (1 inch = 25.4 mm, resolution = 96 dpi -> 1 inch = 96 pixel)
                PageHeight = 1122.51968503937; // A4 size with dpi 96 (297/25.4*96) mm converted to inch (1 inch = 25.4 mm, resolution = 96 dpi -> 1 inch = 96 pixel)
            }

            private void InitializePageMargin()
            {
                // Margins default to zero on all four sides.
                PageMarginTop = 0.00000000000;
                PageMarginBottom = 0.00000000000;
                PageMarginLeft = 0.00000000000;
                PageMarginRight = 0.00000000000;
            }

            public void Process(IEvent<ReportDocumentModelId> ev)
            {
            }
        }

        /// <summary>
        /// The ordered list of regular pages, without the template. It enforces unique ids and
        /// throws KeyNotFoundException on lookups of unknown ids.
        /// </summary>
        private class PageModelCollection
        {
            public int Count
            {
                get { return _pages.Count; }
            }

            internal IList<ReportPageModel> AllPages
            {
                // A new list each time, so callers can iterate it while pages are added or
                // removed.
                get { return new List<ReportPageModel>(_pages); }
            }

            internal ReadOnlyCollection<IReportPageModel> AsReadOnly()
            {
                return _pages.OfType<IReportPageModel>().ToList().AsReadOnly();
            }

            internal void Clear()
            {
                _pages.Clear();
            }

            internal void Add(ReportPageModel reportPageModel)
            {
                // A linear scan over all pages. Adding a duplicate id throws instead of creating a
                // second page.
                if (_pages.Any(x => x.Id == reportPageModel.Id))
                {
                    throw new InvalidOperationException("Id already exists: " + reportPageModel.Id);
                }
                
                _pages.Add(reportPageModel);
            }

            internal void Insert(ReportPageId insertAfterPageId, ReportPageModel reportPageModel)
            {
                if (_pages.Any(x => x.Id == reportPageModel.Id))
                {
                    throw new InvalidOperationException("Id already exists: " + reportPageModel.Id);
                }

                // Example: with pages [A, B, C], inserting after B finds index 1, increments it to
                // 2 and gives [A, B, new, C]. GetPageById throws when the previous id is unknown.
                var idx = 0;
                var insertAfterPage = GetPageById(insertAfterPageId);
                if (insertAfterPage != null)
                {
                    idx = _pages.IndexOf(insertAfterPage);

                    if(_pages.Count > 0)
                    { 
                        idx++; 
                    }
                }

                _pages.Insert(idx, reportPageModel);
            }

            internal void Remove(ReportPageModel page)
            {
                // Removes by reference. A page that is not in the list is ignored.
                _pages.Remove(page);
            }

            internal ReportPageModel GetPageById(ReportPageId reportPageId)
            {
                var result = _pages.FirstOrDefault(x => x.Id == reportPageId);
                if (result == null)
                {
                    throw new KeyNotFoundException("Id not found: " + reportPageId);
                }

                return result;
            }

            internal bool Exists(ReportPageId pageId)
            {
                return _pages.Any(x => x.Id == pageId);
            }

            /// <summary>
            /// The backing list. Its order is the page order shown to callers and used for page
            /// indexes.
            /// </summary>
            private readonly List<ReportPageModel> _pages = new List<ReportPageModel>();
        }

        private readonly State _state;
        /// <summary>
        /// Read model for report title and description. SetReportMetaDataCommand compares against
        /// it before pushing a change.
        /// </summary>
        private readonly TemplateMetaDataReadModel _templateMetaDataReadModel;
        /// <summary>
        /// Writes per-element settings within a transaction. New elements, multi-page parents and
        /// flow-area order updates all store settings through it.
        /// </summary>
        private readonly IReportElementSettingsModel _settingsModel;
        private readonly IReportElementSettingsReadModel _settingsReadModel;
        private readonly IEventStream<ReportDocumentModelId> _eventStream;
        /// <summary>
        /// Splits a multi-page element into pieces, reports each piece's height and may return a
        /// changed height once a piece lands on a new page.
        /// </summary>
        private readonly IMultiPageElementCoordinator _multiPageElementCoordinator;
        private readonly ILogger _logger;

        public ReportDocumentModelId Id
        {
            get { return _state.Id; }
        }

        public ReadOnlyCollection<IReportPageModel> Pages
        {
            get { return _state.Pages; }
        }

        public IEnumerable<IReportElementModel> OrderedFlowLayoutElements
        {
            get { return _state.GetOrderedElementsInFlow(); }
        }

        public IReportPageTemplateModel PageTemplate
        {
            get { return _state.PageTemplate; }
        }

        public double PageMarginTop
        {
            get { return _state.PageMarginTop; }
        }

        public double PageMarginBottom
        {
            get { return _state.PageMarginBottom; }
        }

        public double PageMarginLeft
        {
            get { return _state.PageMarginLeft; }
        }

        public double PageMarginRight
        {
            get { return _state.PageMarginRight; }
        }

        public double PageWidth
        {
            get { return _state.PageWidth; }
        }

        public double PageHeight
        {
            get { return _state.PageHeight; }
        }

        /// <summary>
        /// Extra room allowed when checking whether a child piece still fits. Example: with a page
        /// height of 1122.52, an occupied height of 1122.6 still fits, because the limit is
        /// 1122.67.
        /// </summary>
        private const double ToleranceFactor = .15;

        /// <summary>
        /// These three query models and _state are registered with the stream in the constructor,
        /// so they see every pushed event.
        /// </summary>
        private readonly FlowAreaState _flowAreaState = new FlowAreaState();
        private readonly ElementPageCoordinatesQueryModel _pageCoordinatesModel = new ElementPageCoordinatesQueryModel();
        private readonly MultiPageElementState _multiPageElementState = new MultiPageElementState();

        /// <summary>
        /// Vertical gap added after each multi-page piece, including the parent, before the next
        /// piece's Y.
        /// </summary>
        private double _multiPageElementMargin = 5.0d;

        public ReportDocumentModel(
            IReportElementSettingsModel settingsModel,
            IReportElementSettingsReadModel settingsReadModel,
            IEventStream<ReportDocumentModelId> eventStream, 
            IMultiPageElementCoordinator multiPageElementCoordinator,
            ILogger logger)
        {
            _settingsModel = settingsModel;
            _settingsReadModel = settingsReadModel;
            _eventStream = eventStream;
            _multiPageElementCoordinator = multiPageElementCoordinator;
            _logger = logger;
            // _state must exist before Id is read, because Id forwards to it, and the metadata
            // model needs that id.
            _state = new State();

            _templateMetaDataReadModel = new TemplateMetaDataReadModel(Id);

            // The stream is given an initial event list with a single PageAddedEvent for a fresh
            // page id, plus a DocumentResetEvent.
            _eventStream.Initialize(
                _state.Id,
                new List<IReportModelDomainEvent>
                {
                    new PageAddedEvent(_state.Id, new ReportPageId()),
                },
                new DocumentResetEvent(_state.Id) 
                );

            // Every query model registered here receives each event later pushed through
            // _eventStream.
            _eventStream.RegisterQueryModel(_state);
            _eventStream.RegisterQueryModel(_templateMetaDataReadModel);
            _eventStream.RegisterQueryModel(_flowAreaState);
            _eventStream.RegisterQueryModel(_multiPageElementState);
            _eventStream.RegisterQueryModel(_pageCoordinatesModel);
        }

        public void Load(TransactionId transactionId, params IReportModelDomainEvent[] events)
        {
            // The events are pushed in one call with the given transaction. Layout of multi-page
            // elements is redone afterwards on the resulting state.
            _eventStream.Push(transactionId, events);

            ResizeOnLoad(transactionId, events);
        }

        private void ResizeOnLoad(TransactionId transactionId, params IReportModelDomainEvent[] events)
        {
            // Only the first ElementResizedEvent in the batch is looked at. It is re-laid out only
            // if its element is already a registered multi-page parent in _multiPageElementState.
            var resize = events.FirstOrDefault(x => x is ElementResizedEvent);
            if (resize != null)
            {
                var resizeProper = (ElementResizedEvent)resize;
                if (IsMultiPageElement(resizeProper.ElementId))
                {
                    ResizeMultipage(
                        transactionId, resizeProper.ElementId,
                        resizeProper.X,
                        resizeProper.Y,
                        resizeProper.Width,
                        resizeProper.Height);
                }
            }
        }

        /// <summary>
        /// Re-lays out an existing multi-page parent: it empties the stored children, asks the
        /// coordinator for the pieces, places the parent (moving it to the next page if it no
        /// longer fits), then creates the remaining pieces as trailing elements. The final step
        /// stores the new child mapping. An unknown element id does nothing.
        /// </summary>
        public void UpdateMultiPageElement(TransactionId transactionId, ReportPageId pageId, ReportElementSettingsVO settings, ElementResizedEvent ev)
        {
            if (_state.ElementExists(ev.ElementId))
            {
                _multiPageElementState.ClearChildrenDuringUpdate(ev.ElementId);

                var childrenElements = _multiPageElementCoordinator.GetElements(ev.ElementId, settings.ElementType, settings);

                double bottomMargin = PageMarginBottom;
                double topMargin = PageMarginTop;
                double xstart = ev.X;
                double ystart = ev.Y;

                // For PDF elements this zeroes X, Y and both margins, so the layout starts at the
                // page's top-left corner.
                SetSpecialCaseMargin(settings.ElementType, ref xstart, ref ystart, ref topMargin, ref bottomMargin);

                var currentPageId = pageId;
                // Space used so far on the page, counted as the height above the element plus the
                // bottom margin kept free. Example: y = 100 and a bottom margin of 20 give 120,
                // and a parent 300 high raises it to 420.
                double occupiedHeight = ystart + bottomMargin;
                currentPageId = UpdateMultiPageParent(
                    transactionId,
                    currentPageId,
                    ev.ElementId,
                    ref occupiedHeight,
                    ref xstart,
                    ref ystart,
                    bottomMargin,
                    topMargin,
                    ev);
                 
                // Passing true skips index 0 of the coordinator's list, which this layout treats
                // as the parent already placed above. The X, Y and page values returned by
                // UpdateMultiPageParent are where the children start.
                var buildMapping = AddMultipageChildElements(
                    transactionId,
                    currentPageId,
                    ev.ElementId,
                    settings,
                    ev,
                    childrenElements,
                    xstart,
                    ystart,
                    topMargin,
                    bottomMargin,
                    occupiedHeight,
                    true);

                _multiPageElementState.UpdateMultiPageMapping(ev.ElementId, buildMapping);
            }
        }

        /// <summary>
        /// Calls the coordinator's RemoveElement for every registered element, not just multi-page
        /// parents. The parent mapping is dropped wherever one exists. ElementIds is a live key
        /// view, so this relies on neither call changing the element registry.
        /// </summary>
        public void ReleaseMultiPageElements()
        {
            foreach (var e in _state.ElementIds)
            {
                if (_multiPageElementState.Contains(e))
                {
                    _multiPageElementState.RemoveElement(e);
                }
                _multiPageElementCoordinator.RemoveElement(e);
            }
        }

        public IEnumerable<ReportElementId> GetMultiPageElements()
        {
            // Lazy: the filter runs when the result is enumerated, against the registry and
            // mapping as they are then.
            return _state.ElementIds.Where(x => _multiPageElementState.Contains(x));
        }

        /// <param name="createChildrenOnly">true when the parent element already exists and only its children are created; the first id in reportElementIds is then skipped.</param>
        private List<Tuple<ReportElementId, ReportPageId>> AddMultipageChildElements(
            TransactionId transactionId, 
            ReportPageId currentPageId,
            ReportElementId parentId,
            ReportElementSettingsVO settings,
            ElementResizedEvent ev,
            IList<ReportElementId> reportElementIds,
            double x,
            double y,
            double topMargin,
            double bottomMargin,
            double occupiedHeight,
            bool createChildrenOnly)
        {
            // Walks the piece ids in order and collects the pieces that fit on the current page.
            // When a piece overflows, the collected run is flushed as one
            // TrailingElementAddedEvent and layout moves to the next page with Y reset to the top
            // margin. Returns each piece after index 0 with the page it ended on.
            List<Tuple<ReportElementId, ReportPageId>> children = new List<Tuple<ReportElementId, ReportPageId>>();
            List<TrailingElement> accumulator = new List<TrailingElement>();

            // Starting at 1 skips the parent, which the caller has already placed.
            for (int i = createChildrenOnly ? 1 : 0; i < reportElementIds.Count; i++)
            {
                bool isNewPageAdded = false;

                var reportElementId = reportElementIds[i];

                double elementHeight = _multiPageElementCoordinator.GetElementHeight(reportElementId);

                occupiedHeight = occupiedHeight + elementHeight;

                // Example: page height 1122.52, occupied 1000, piece 200 gives 1200 > 1122.67, so
                // the run so far is flushed. Occupied then becomes top + bottom + 200 on the next
                // page.
                if (occupiedHeight > this.PageHeight + ToleranceFactor)
                {
                    // The flush happens before the page changes, so the collected pieces land on
                    // the page they were measured for. If the very first piece overflows, the run
                    // is empty and an event without elements is pushed. Width comes from the
                    // resize event and is null when a new parent is being added.
                    AddMultiPageElementInternal(transactionId, x, settings, currentPageId, parentId, ev?.Width, accumulator.ToArray());
                    accumulator.Clear();

                    //reset values
                    y = topMargin;
                    occupiedHeight = topMargin + bottomMargin + elementHeight;

                    // Reuses the following trailing page if there is one, and otherwise inserts a
                    // new page after the current one.
                    currentPageId = GetOrCreateNextPage(transactionId, currentPageId);

                    isNewPageAdded = true;
                }

                // The coordinator is told about every piece, with a flag saying whether it starts
                // a new page. A returned height replaces the measured one only when a new page was
                // started and the value is not NaN.
                var newHeight = _multiPageElementCoordinator.SendChildCreatedOnNewPageMessage(reportElementId, isNewPageAdded);
                if (isNewPageAdded && !double.IsNaN(newHeight))
                {
                    elementHeight = newHeight;
                    occupiedHeight = topMargin + bottomMargin + elementHeight;
                }

                // Records the piece at the current Y with its final height, then moves Y down by
                // that height plus the 5.0 gap. Example: Y = 100 and a height of 50 put the next
                // piece at 155.
                accumulator.Add(new TrailingElement(reportElementId, y, elementHeight));
                y += elementHeight + _multiPageElementMargin;

                // Index 0 is never returned. When it is laid out as well,
                // AddMultiPageParentElement uses its id as the mapping key instead.
                if (i != 0)
                {
                    children.Add(new Tuple<ReportElementId, ReportPageId>(reportElementId, currentPageId));
                }
            }

            // Flushes the last run, which ends on the final page reached.
            if (accumulator.Any())
            {
                AddMultiPageElementInternal(transactionId, x, settings, currentPageId, parentId,
                    ev?.Width, accumulator.ToArray());
                accumulator.Clear();
            }
            return children;
        }

        private void SetSpecialCaseMargin(string elementType, ref double x, ref double y, ref double topMargin, ref double bottomMargin)
        {
            //a PDF element is placed flush against the page's top left corner, without margin
            if (elementType == "JalvetroReportBuilder.ElementDefinitions.PdfElement")
            {
                // The chained assignment writes through all four ref parameters, so the caller's
                // position and margins are all zero afterwards.
                x = y = bottomMargin = topMargin = 0.00;
            }
        }

        /// <summary>
        /// Creates a new multi-page element: stores its settings, lays out every piece from index 0
        /// as trailing elements, and records the children under the first piece's id. Returns the
        /// id the caller passed in. An empty piece list makes the [0] index throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ReportElementId AddMultiPageParentElement(TransactionId transactionId, ReportElementId parentId, ReportPageId pageId, string elementType, double x, double y, ReportElementSettingsVO settings)
        {
            var childrenElements = _multiPageElementCoordinator.GetElements(parentId, elementType, settings);

            double bottomMargin = PageMarginBottom;
            double topMargin = PageMarginTop;
            SetSpecialCaseMargin(elementType, ref x, ref y, ref topMargin, ref bottomMargin);

            var currentPageId = pageId;
            // Same starting measure as the update path: the height above the element plus the
            // reserved bottom margin.
            double occupiedHeight = y + bottomMargin;

            _settingsModel.Update(transactionId, parentId, settings);

            var children = AddMultipageChildElements(
                transactionId, 
                currentPageId,
                parentId,
                settings, 
                null, 
                childrenElements,
                x,
                y,
                topMargin,
                bottomMargin,
                occupiedHeight,
                false);

            // The mapping key is the coordinator's first piece, not parentId. The child list holds
            // only the pieces after it.
            _multiPageElementState.UpdateMultiPageMapping(childrenElements[0], children);
            return parentId;
        }

        /// <summary>
        /// Pushes one TrailingElementAddedEvent for one page's run of pieces. State then creates an
        /// element per entry on currentPageId.
        /// </summary>
        private void AddMultiPageElementInternal(TransactionId transactionId, double x, 
            ReportElementSettingsVO settings, 
            ReportPageId currentPageId,
            ReportElementId parentId,
            double? inheritedWidth, 
            TrailingElement[] elements)
        {
            var evStartValue = new TrailingElementAddedEvent(_state.Id,
                currentPageId,
                parentId,
                elements,
                settings.ElementType,
                x, inheritedWidth);

            _eventStream.Push(transactionId, evStartValue);
        }

        /// <summary>
        /// Places the parent of a multi-page element during an update and gets its height from the
        /// coordinator. If the parent overflows the page, it moves to the top of the next page;
        /// otherwise it is resized and moved in place. Y and occupiedHeight come back by ref for
        /// the child layout, and the page the parent ended on is returned.
        /// </summary>
        private ReportPageId UpdateMultiPageParent(TransactionId transactionId, ReportPageId currentPageId, 
            ReportElementId parentId, ref double occupiedHeight, ref double x, ref double y, 
            double bottomMargin, double topMargin, ElementResizedEvent ev)
        {
            // A missing width becomes 0 for both the resize event and the move.
            double width = 0.00d;
            if (ev.Width.HasValue)
            {
                width = ev.Width.Value;
            }

            var elementHeight = _multiPageElementCoordinator.GetElementHeight(parentId, ev.Width, ev.Height);
            occupiedHeight = occupiedHeight + elementHeight;

            // The parent gets 1 unit of slack, while child pieces get ToleranceFactor. Example:
            // page 1122.52, occupied 1100 + 30 = 1130 > 1123.52, so the parent moves to the next
            // page.
            if (occupiedHeight > PageHeight + 1)
            {
                y = topMargin;
                occupiedHeight = topMargin + bottomMargin + elementHeight;
               
                currentPageId = GetOrCreateNextPage(transactionId, currentPageId);
                // The returned height is not used for the parent, so its measured height stays.
                _multiPageElementCoordinator.SendChildCreatedOnNewPageMessage(parentId, true);

                MoveElement(transactionId, parentId, currentPageId, x, y, elementHeight, width);
            }
            else
            {
                _eventStream.Push(transactionId, new ElementResizedEvent(_state.Id, parentId, x, y, width, elementHeight));
                MoveElement(transactionId, parentId, currentPageId, x, y, elementHeight, width);
            }
            // Leaves Y just below the parent plus the gap, which is where the first child piece
            // will go.
            y = y + (elementHeight + _multiPageElementMargin);
            // Raises the parent one step in the z-order of every container that holds it.
            BringElementsForward(transactionId, new List<ReportElementId>() { parentId });
            return currentPageId;
        }

        /// <summary>
        /// No height is passed, so the coordinator receives a null height for every piece.
        /// </summary>
        public void ResizeMultiPageElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width)
        {
            ResizeMultipage(transactionId, elementId, x, y, width);
        }

        /// <summary>
        /// Re-lays out the parent and all recorded children from (x, y) on the parent's page. Each
        /// piece either fits in the remaining height or starts the next page, is then resized and
        /// moved, and Y advances by its height plus the gap. Pages are recorded per child and the
        /// mapping is updated; afterwards every empty trailing page is removed.
        /// </summary>
        public void ResizeMultipage(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width, double? height = null)
        {
            double bottomMargin = PageMarginBottom;
            double topMargin = PageMarginTop;

            // The parent must be on a page. For flow or layout parents PageId is null.
            var page = _state.GetParentId(elementId).PageId;
            // The parent goes first in the working list, so it is laid out with the same rules as
            // its children.
            var children = new List<Tuple<ReportElementId, ReportPageId>>() { new Tuple<ReportElementId, ReportPageId>(elementId, page) };

            var childrenIds = _multiPageElementState.TryGetChildren(elementId);
            if (childrenIds != null)
            {
                children.AddRange(childrenIds);
            }

            // Example: page height 1122.52, y = 100 and a bottom margin of 20 leave 1002.52 for
            // the pieces.
            double remainingHeight = this.PageHeight - y - bottomMargin;

            for (int i = 0; i < children.Count; i++)
            {
                var child = children[i].Item1;

                bool isNewPageRequired = false;

                var elementHeight = _multiPageElementCoordinator.GetElementHeight(child, width, height);
                // The comparison is strict, so a piece exactly as high as the remaining space
                // starts a new page. Example: 300 remaining and a piece of 300 moves on.
                if (elementHeight < remainingHeight)
                {
                    remainingHeight -= elementHeight;
                }
                else
                {
                    //reset values
                    y = topMargin;
                    page = GetOrCreateNextPage(transactionId, page);
                    // On the new page the piece's own height is already subtracted from the usable
                    // height.
                    remainingHeight = (this.PageHeight - topMargin) - bottomMargin - elementHeight;

                    isNewPageRequired = true;
                }

                var newHeight = _multiPageElementCoordinator.SendChildCreatedOnNewPageMessage(child, isNewPageRequired);
                // Here any non-NaN height from the coordinator replaces the measured one, whether
                // or not a new page was started.
                if (!double.IsNaN(newHeight))
                {
                    elementHeight = newHeight;
                    remainingHeight = (this.PageHeight - topMargin) - bottomMargin - elementHeight;
                }

                // The resize comes before the move. The page-aware MoveElement then either moves
                // within the same page or moves the piece to the new page, and it may remove the
                // old page if that page is a trailing page left empty.
                ResizeElement(transactionId, child, x, y, width, elementHeight);
                MoveElement(transactionId, child, page, x, y, elementHeight, width.Value);
                y = y + (elementHeight + _multiPageElementMargin);

                children[i] = new Tuple<ReportElementId, ReportPageId>(child, page);
            }
            // Drops the parent's own entry so the stored mapping holds only children.
            children.RemoveAt(0);

            _multiPageElementState.UpdateMultiPageMapping(elementId, children);

            // Pages is a snapshot, so pages removed inside the loop do not disturb the iteration.
            // RemovePageCommand still keeps at least one page.
            foreach (var p in Pages)
            {
                if (p.IsTrailingPage && p.Elements.Count == 0)
                {
                    Process(new RemovePageCommand(transactionId, Id, p.Id));
                }
            }
        }

        /// <summary>
        /// Returns the id of the following trailing page if there is one. Otherwise it pushes a
        /// PageInsertedEvent after the current page and returns the new id, expecting that page to
        /// exist in State when the caller uses it next.
        /// </summary>
        private ReportPageId GetOrCreateNextPage(TransactionId transactionId, ReportPageId currentPageId)
        {
            ReportPageId page;
            if (!_multiPageElementState.TryGetNextPage(currentPageId, Pages, out page))
            {
                page = new ReportPageId();
                _eventStream.Push(transactionId, new PageInsertedEvent(_state.Id, currentPageId, page));
            }
            return page;
        }

        // Moves the children of a multipage element to the given x.
        // Children on the parent's page are also shifted vertically by offsetY.
        public void MoveMultiPageChildren(TransactionId transactionId, ReportElementId elementId, ReportPageId parentPageId, double x, double offsetY)
        {
            // Positions are read from each child's current element. Children that are no longer
            // registered are skipped.
            var children = _multiPageElementState.TryGetChildren(elementId);
            if (children != null)
            {
                foreach (var child in children)
                {
                    var c = child.Item1; //ReportElementId
                    var element = GetElementById(c);
                    if (element != null)
                    {
                        // A missing width or height counts as 0 for the clamped move.
                        double elementHeight = element.Height ?? 0.0d;
                        double elementWidth = element.Width ?? 0.0d;

                        ReportPageId pageIdOfChild;
                        // The child's page comes from its current parent record, not from the page
                        // stored in the mapping.
                        if (TryGetPageOfElement(c, out pageIdOfChild) && parentPageId == pageIdOfChild)
                        {
                            // Uses the overload without a page id, so page elements are clamped
                            // only to the page's right and bottom edges.
                            MoveElement(transactionId, c, x, element.Y + offsetY, elementHeight, elementWidth);
                        }
                        else
                        {
                            MoveElement(transactionId, c, x, element.Y, elementHeight, elementWidth);
                        }
                    }
                }
            }
        }

        public void Process(IDomainCommand<ReportDocumentModelId> cmd)
        {
            // Fallback for commands without a specific overload.
            throw new InvalidOperationException("Unknown command: " + cmd);
        }

        public void BringElementsToFront(TransactionId transactionId, IEnumerable<ReportElementId> elementIds)
        {
            // Applies the same reordering to every page, to the template and to the flow list.
            // Each level pushes its own reorder event, and only when its order changes.
            foreach (ReportPageModelBase page in _state.Pages)
            {
                BringElementsOnPageToFront(transactionId, elementIds, page);
            }

            BringElementsOnPageToFront(transactionId, elementIds, _state.PageTemplate);

            BringElementsToFront(transactionId, elementIds, OrderedFlowLayoutElements, x => new FlowElementsReorderedEvent(_state.Id, x));
        }

        private void BringElementsOnPageToFront(TransactionId transactionId, IEnumerable<ReportElementId> elementIds, ReportPageModelBase page)
        {
            // The page's top-level elements are reordered first, then each element's nested
            // children, recursively.
            BringElementsToFront(transactionId, elementIds, page.Elements, x => new PageElementsReorderedEvent(_state.Id, page.Id, x));

            foreach (var element in page.Elements)
            {
                BringElementsInElementsToFront(transactionId, element, elementIds);
            }
        }

        public void BringElementsToBack(TransactionId transactionId, IEnumerable<ReportElementId> elementIds)
        {
            foreach (ReportPageModelBase page in _state.Pages)
            {
                BringElementsOnPageToBack(transactionId, elementIds, page);
            }

            BringElementsOnPageToBack(transactionId, elementIds, _state.PageTemplate);

            BringElementsToBack(transactionId, elementIds, OrderedFlowLayoutElements,
                x => new FlowElementsReorderedEvent(_state.Id, x));
        }

        private void BringElementsOnPageToBack(TransactionId transactionId, IEnumerable<ReportElementId> elementIds, ReportPageModelBase page)
        {
            BringElementsToBack(transactionId, elementIds, page.Elements, x => new PageElementsReorderedEvent(_state.Id, page.Id, x));

            foreach (var element in page.Elements)
            {
                BringElementsInElementsToBack(transactionId, element, elementIds);
            }
        }

        public void BringElementsBackward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds)
        {
            foreach (ReportPageModelBase page in _state.Pages)
            {
                BringElementsOnPageBackward(transactionId, elementIds, page);
            }

            BringElementsOnPageBackward(transactionId, elementIds, _state.PageTemplate);

            BringElementsBackward(transactionId, elementIds, OrderedFlowLayoutElements,
                x => new FlowElementsReorderedEvent(_state.Id, x));
        }

        private void BringElementsOnPageBackward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds, ReportPageModelBase page)
        {
            BringElementsBackward(transactionId, elementIds, page.Elements,
                x => new PageElementsReorderedEvent(_state.Id, page.Id, x));

            foreach (var element in page.Elements)
            {
                BringElementsInElementsBackward(transactionId, element, elementIds);
            }
        }

        public void BringElementsForward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds)
        {
            foreach (ReportPageModelBase page in _state.Pages)
            {
                BringElementsOnPageForward(transactionId, elementIds, page);
            }

            BringElementsOnPageForward(transactionId, elementIds, _state.PageTemplate);

            BringElementsForward(transactionId, elementIds, OrderedFlowLayoutElements,
                x => new FlowElementsReorderedEvent(_state.Id, x));
        }

        private void BringElementsOnPageForward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds, ReportPageModelBase page)
        {
            BringElementsForward(transactionId, elementIds, page.Elements,
                x => new PageElementsReorderedEvent(_state.Id, page.Id, x));

            foreach (var element in page.Elements)
            {
                BringElementsInElementsForward(transactionId, element, elementIds);
            }
        }

        private void BringElementsToFront(TransactionId transactionId, IEnumerable<ReportElementId> elementIds,
                 IEnumerable<IReportElementModel> currentOrderedElements, Func<List<ReportElementId>, IReportModelDomainEvent> getEvent)
        {
            // The ids are turned into a list once, so the enumerable passed in is enumerated a
            // single time.
            ICollection<ReportElementId> elementIdsToReorder = elementIds.ToList();
            var before = currentOrderedElements.Select(x => x.Id).ToList();
            var after = currentOrderedElements.Select(x => x.Id).ToList();
            var elements = currentOrderedElements.Select(x => x.Id).ToList();
            // The selected ids are handled in their current order and each is moved to the end, so
            // they keep their relative order. Example: [A, B, C, D] with {B, D} becomes [A, C, B,
            // D]. Ids not in this list are ignored.
            foreach (var element in elements.Where(x => elementIdsToReorder.Contains(x)).OrderBy(x => elements.IndexOf(x)))
            {
                after.Remove(element);
                after.Add(element);
            }

            // When nothing changed, for example because the selected elements were already last,
            // no event is pushed.
            if (!before.SequenceEqual(after))
            {
                var ev = getEvent(after);
                // The factory may return null, in which case nothing is pushed.
                if (ev != null)
                {
                    _eventStream.Push(transactionId, ev);
                }
            }
        }

        private void BringElementsInElementsToFront(TransactionId transactionId,
            IReportElementModel parentElement, IEnumerable<ReportElementId> elementIds)
        {
            // Recurses depth-first, so elements nested at any depth are reordered within their own
            // parent.
            BringElementsToFront(transactionId, elementIds, parentElement.Elements,
                x => new ElementElementsReorderedEvent(_state.Id, parentElement.Id, x));

            foreach (var element in parentElement.Elements)
            {
                BringElementsInElementsToFront(transactionId, element, elementIds);
            }
        }

        private void BringElementsToBack(TransactionId transactionId, IEnumerable<ReportElementId> elementIds,
            IEnumerable<IReportElementModel> currentOrderedElements, Func<List<ReportElementId>, IReportModelDomainEvent> getEvent)
        {
            ICollection<ReportElementId> elementIdsToReorder = elementIds.ToList();
            var before = currentOrderedElements.Select(x => x.Id).ToList();
            var after = currentOrderedElements.Select(x => x.Id).ToList();
            var elements = currentOrderedElements.Select(x => x.Id).ToList();
            // Handled in reverse order and each moved to the front, so the selected elements keep
            // their relative order. Example: [A, B, C, D] with {B, D} becomes [B, D, A, C].
            foreach (var element in elements.Where(x => elementIdsToReorder.Contains(x)).OrderByDescending(x => elements.IndexOf(x)))
            {
                after.Remove(element);
                after.Insert(0, element);
            }

            if (!before.SequenceEqual(after))
            {
                var ev = getEvent(after);
                if (ev != null)
                {
                    _eventStream.Push(transactionId, ev);
                }
            }
        }

        private void BringElementsInElementsToBack(TransactionId transactionId,
            IReportElementModel parentElement, IEnumerable<ReportElementId> elementIds)
        {
            BringElementsToBack(transactionId, elementIds, parentElement.Elements,
                x => new ElementElementsReorderedEvent(_state.Id, parentElement.Id, x));

            foreach (var element in parentElement.Elements)
            {
                BringElementsInElementsToBack(transactionId, element, elementIds);
            }
        }

        private void BringElementsBackward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds,
            IEnumerable<IReportElementModel> currentOrderedElements, Func<List<ReportElementId>, IReportModelDomainEvent> getEvent)
        {
            ICollection<ReportElementId> elementIdsToReorder = elementIds.ToList();
            var before = currentOrderedElements.Select(x => x.Id).ToList();
            var after = currentOrderedElements.Select(x => x.Id).ToList();
            var elements = currentOrderedElements.Select(x => x.Id).ToList();
            // Each selected element moves one step toward the start, handled front to back. An
            // element already at index 0 stays. Example: [A, B, C, D] with {B, C} becomes [B, C,
            // A, D].
            foreach (var element in elements.Where(x => elementIdsToReorder.Contains(x)).OrderBy(x => elements.IndexOf(x)))
            {
                var oldIndex = after.IndexOf(element);
                if (oldIndex > 0)
                {
                    after.Remove(element);
                    after.Insert(oldIndex - 1, element);
                }
            }

            if (!before.SequenceEqual(after))
            {
                var ev = getEvent(after);
                if (ev != null)
                {
                    _eventStream.Push(transactionId, ev);
                }
            }
        }

        private void BringElementsInElementsBackward(TransactionId transactionId,
            IReportElementModel parentElement, IEnumerable<ReportElementId> elementIds)
        {
            BringElementsBackward(transactionId, elementIds, parentElement.Elements,
                x => new ElementElementsReorderedEvent(_state.Id, parentElement.Id, x));

            foreach (var element in parentElement.Elements)
            {
                BringElementsInElementsBackward(transactionId, element, elementIds);
            }
        }

        private void BringElementsForward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds,
            IEnumerable<IReportElementModel> currentOrderedElements, Func<List<ReportElementId>, IReportModelDomainEvent> getEvent)
        {
            ICollection<ReportElementId> elementIdsToReorder = elementIds.ToList();
            var before = currentOrderedElements.Select(x => x.Id).ToList();
            var after = currentOrderedElements.Select(x => x.Id).ToList();
            var elements = currentOrderedElements.Select(x => x.Id).ToList();
            // Each selected element moves one step toward the end, handled back to front so
            // neighbours move together. The last element stays. Example: [A, B, C, D] with {B, C}
            // becomes [A, D, B, C].
            foreach (var element in elements.Where(x => elementIdsToReorder.Contains(x)).OrderByDescending(x => elements.IndexOf(x)))
            {
                var oldIndex = after.IndexOf(element);
                if (oldIndex < after.Count - 1)
                {
                    after.Remove(element);
                    after.Insert(oldIndex + 1, element);
                }
            }

            if (!before.SequenceEqual(after))
            {
                var ev = getEvent(after);
                if (ev != null)
                {
                    _eventStream.Push(transactionId, ev);
                }
            }
        }

        private void BringElementsInElementsForward(TransactionId transactionId,
            IReportElementModel parentElement, IEnumerable<ReportElementId> elementIds)
        {
            BringElementsForward(transactionId, elementIds, parentElement.Elements,
                x => new ElementElementsReorderedEvent(_state.Id, parentElement.Id, x));

            foreach (var element in parentElement.Elements)
            {
                BringElementsInElementsForward(transactionId, element, elementIds);
            }
        }

        public void Process(AddPageCommand cmd)
        {
            // The page id comes from the command. PageModelCollection throws if it already exists.
            var newPageId = cmd.NewPageId;
            var ev = new PageAddedEvent(_state.Id, newPageId);
            _eventStream.Push(cmd.TransactionId, ev);
        }

        public void Process(InsertPageCommand cmd)
        {
            var previousPageId = cmd.PreviousPageId;
            var newPageId = cmd.NewPageId;
            // The new page goes directly after PreviousPageId.
            var ev = new PageInsertedEvent(_state.Id, previousPageId, newPageId);
            _eventStream.Push(cmd.TransactionId, ev);
        }

        public void Process(RemovePageCommand cmd)
        {
            // The last remaining page and the template are never removed, and unknown ids are
            // ignored without an event.
            if (_state.Pages.Count > 1
                && cmd.PageId != PageTemplate.Id
                && _state.PageExists(cmd.PageId))
            {
                // The first page's template flag is read before removal, because removing page 0
                // would lose it. It is then applied to whichever page becomes first.
                var before = _state.Pages[0].ShowReportPageTemplate;

                // Elements go through RemoveElement first, so groups, flow areas and multi-page
                // elements are removed with their usual follow-up events before the page itself.
                RemoveAllElementsFromPage(cmd.TransactionId, cmd.PageId);
                var ev = new PageRemovedEvent(_state.Id, cmd.PageId);
                _eventStream.Push(cmd.TransactionId, ev);

                ShowPageTemplateOnFirstPage(cmd.TransactionId, before);
            }
        }

        public void Process(ClearPageCommand cmd)
        {
            // PageExists also accepts the template id, so the template can be cleared.
            if (_state.PageExists(cmd.PageId))
            {
                RemoveAllElementsFromPage(cmd.TransactionId, cmd.PageId);
                var ev = new PageClearedEvent(_state.Id, cmd.PageId);
                _eventStream.Push(cmd.TransactionId, ev);
            }
        }

        /// <summary>
        /// Sets the template flag of the first page to show and forces it on for every other page.
        /// All changes are pushed as one batch, and nothing is pushed when every page already
        /// matches.
        /// </summary>
        public void ShowPageTemplateOnFirstPage(TransactionId transactionId, bool show)
        {
            List<ShowPageTemplateOnPageChangedEvent> events = new List<ShowPageTemplateOnPageChangedEvent>();
            for (var i = 0; i < Pages.Count; i++)
            {
                IReportPageModel page = Pages[i];
                if (page != null)
                {
                    if (i == 0)
                    {
                        if (page.ShowReportPageTemplate != show)
                        {
                            ShowPageTemplateOnPageChangedEvent ev = new ShowPageTemplateOnPageChangedEvent(_state.Id, page.Id, show);
                            events.Add(ev);
                        }
                    }
                    else
                    {
                        if (!page.ShowReportPageTemplate)
                        {
                            ShowPageTemplateOnPageChangedEvent ev = new ShowPageTemplateOnPageChangedEvent(_state.Id, page.Id, true);
                            events.Add(ev);
                        }
                    }
                }
            }

            if (events.Count > 0)
            {
                _eventStream.Push(transactionId, events.ToArray());
            }
        }

        public void Process(SetPageSizeCommand cmd)
        {
            // Exact floating-point comparison. An event is pushed only when width or height
            // actually differs.
            if (cmd.Width != _state.PageWidth || cmd.Height != _state.PageHeight)
            {
                var ev = new ReportPageSizeSetEvent(_state.Id, cmd.Width, cmd.Height);
                _eventStream.Push(cmd.TransactionId, ev);
            }
        }

        public void Process(SetReportMetaDataCommand cmd)
        {
            if (cmd.ReportTitle != _templateMetaDataReadModel.ReportTitle
                || cmd.ReportDescription != _templateMetaDataReadModel.ReportDescription)
            {
                // The event uses the metadata model's id, which the constructor took from this
                // document.
                var ev = new ReportMetaDataSetEvent(
                    _templateMetaDataReadModel.Id,
                    cmd.ReportTitle,
                    cmd.ReportDescription);

                _eventStream.Push(cmd.TransactionId, ev);
            }
        }

        public void Process(SetPageMarginCommand cmd)
        {
            // An event is pushed only if at least one margin differs exactly.
            if (cmd.Left != _state.PageMarginLeft
                || cmd.Top != _state.PageMarginTop
                || cmd.Right != _state.PageMarginRight
                || cmd.Bottom != _state.PageMarginBottom)
            {
                var ev = new ReportPageMarginSetEvent(_state.Id, cmd.Left, cmd.Top, cmd.Right, cmd.Bottom);
                _eventStream.Push(cmd.TransactionId, ev);
            }
        }

        private void RemoveAllElementsFromPage(TransactionId transactionId, ReportPageId pageId)
        {
            // ToList copies the element list first, because each removal changes the page's
            // elements during the loop.
            foreach (var element in _state.GetPageById(pageId).Elements.ToList())
            {
                RemoveElement(transactionId, element.Id);
            }
        }

        public ReportElementId AddNewElement(TransactionId transactionId, ReportPageId pageId, string elementType, double x, double y, ReportElementSettingsVO settings)
        {
            // Multi-page types get a freshly generated id and go through the paginating path. All
            // other types are placed directly on the page.
            if (_multiPageElementCoordinator.IsMultipageElement(elementType))
            {
                var childId = new ReportElementId();
                return AddMultiPageParentElement(transactionId, childId, pageId, elementType, x, y, settings);
            }
            else
            {
                return AddNewElementInternal(transactionId, pageId, elementType, ref x, ref y, settings);
            }
        }

        private ReportElementId AddNewElementInternal(TransactionId transactionId, ReportPageId pageId, string elementType, ref double x, ref double y, ReportElementSettingsVO settings)
        {
            // Clamps x and y and stores settings before the element exists, so the settings are
            // already available when the add event is processed.
            var elementId = PrepareNewElement(transactionId, pageId,ref x, ref y, settings);

            var ev = new NewElementAddedEvent(_state.Id, pageId, elementId, elementType, x, y);
            _eventStream.Push(transactionId, ev);

            // A new flow area can change the area numbering, so AreaOrder is recomputed.
            if (elementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement")
            {
                UpdateFlowAreaOrder(transactionId);
            }

            return elementId;
        }

        public ReportElementId AddNewElementToFlow(TransactionId transactionId, string elementType, ReportElementSettingsVO settings)
        {
            return AddNewElementToFlowInternal(transactionId, elementType, settings);
        }

        private ReportElementId AddNewElementToFlowInternal(TransactionId transactionId, string elementType, ReportElementSettingsVO settings)
        {
            var elementId = new ReportElementId();
            // A flow area cannot be put in the flow. An IllegalElementMovedToFlowEvent is pushed
            // instead, and the returned id belongs to no registered element.
            if (elementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement")
            {
                SendIllegalElementMovedToFlowEvent(transactionId, _state.Id, elementId);
            }
            else
            {
                _settingsModel.Update(transactionId, elementId, settings);

                var ev = new NewElementAddedToFlowEvent(_state.Id, elementId, elementType);
                _eventStream.Push(transactionId, ev);
            }
            return elementId;
        }

        public ReportElementId AddNewElementToElement(TransactionId transactionId, ReportElementId elementId, string elementType, double x, double y, ReportElementSettingsVO settings)
        {
            return AddNewElementToElementInternal(transactionId, elementId, elementType, x, y, settings);
        }

        private ReportElementId AddNewElementToElementInternal(TransactionId transactionId, ReportElementId elementId, string elementType, double x, double y, ReportElementSettingsVO settings)
        {
            // The child is first created on the first page at 0, 0, then moved into the container
            // at (x, y) relative to it. First throws when there are no pages.
            var childId = AddNewElement(transactionId, _state.Pages.First().Id,
                elementType, 0.00d, 0.00d, settings);

            var ev = new ElementMovedToLayoutElementEvent(_state.Id, childId, elementId, x, y);
            _eventStream.Push(transactionId, ev);

            return childId;
        }

        private ReportElementId PrepareNewElement(TransactionId transactionId, ReportPageId pageId, ref double x, ref double y, ReportElementSettingsVO settings)
        {
            // Clamping keeps a new element inside the page. Example: x = -20 becomes 0, and x =
            // 900 on a 793.7-wide page becomes 793.7.
            ReportPageModelBase page = _state.GetPageById(pageId);
            x = Clamp(x, 0.0d, page.Width, double.NaN);
            y = Clamp(y, 0.0d, page.Height, double.NaN);

            var elementId = new ReportElementId();
            _settingsModel.Update(transactionId, elementId, settings);

            return elementId;
        }

        public void GroupElements(TransactionId transactionId, ReportElementSettingsVO groupSettings, IEnumerable<ReportElementId> elements)
        {
            // Fewer than two ids leaves everything unchanged.
            if (elements.Count() < 2)
            {
                return;
            }

            // GetParentId throws for an unknown id, so every id must be registered.
            var parents = elements.Select(x => _state.GetParentId(x)).ToList();

            var commonParent = parents.First();
            // Grouping requires all elements to share the very same container. Mixed parents leave
            // everything unchanged.
            if (parents.Any(x => x.ParentType != commonParent.ParentType || x.LayoutElementId != commonParent.LayoutElementId || x.PageId != commonParent.PageId))
            {
                return;
            }

            if (commonParent.ParentType == State.ParentType.Page)
            {
                var page = commonParent.PageId;
                // Members are taken in page z-order. ToList fixes the id list, so the later loop
                // that moves members off the page does not enumerate the page's changing element
                // collection.
                var elementsForGroup = _state.GetPageById(page)
                    .Elements
                    .Where(e => elements.Contains(e.Id))
                    .Select(e => e.Id)
                    .ToList()
                    .Select(e => _state.GetElementById(e));

                // The group origin is the smallest outer corner over the members. Example: A at
                // (100, 50) with left margin 10 and top margin 5, and B at (200, 40) with none,
                // give (90, 40). A then sits at (10, 10) and B at (110, 0) inside the group.
                var x = elementsForGroup.Min(e => e.X - e.Margin.Left);
                var y = elementsForGroup.Min(e => e.Y - e.Margin.Top);

                // AddNewElement clamps the group position to the page like any other new element.
                var id = AddNewElement(transactionId, page, "JalvetroReportBuilder.ElementDefinitions.GroupElement",
                    x, y,
                    groupSettings);

                foreach (var element in elementsForGroup)
                {
                    // Member coordinates become relative to the group origin computed above.
                    _eventStream.Push(transactionId, new ElementMovedToLayoutElementEvent(_state.Id, element.Id, id, element.X - x, element.Y - y));
                }
            }
        }

        /// <summary>
        /// Runs the same checks and corner calculation as GroupElements without pushing events.
        /// When it returns false, x and y are NaN.
        /// </summary>
        public bool TryGetPositionForGroup(IEnumerable<ReportElementId> elements, out double x, out double y)
        {
            x = double.NaN;
            y = double.NaN;
            if (elements.Count() < 2)
            {
                return false;
            }

            var parents = elements.Select(z => _state.GetParentId(z)).ToList();

            var commonParent = parents.First();
            if (parents.Any(z => z.ParentType != commonParent.ParentType || z.LayoutElementId != commonParent.LayoutElementId || z.PageId != commonParent.PageId))
            {
                return false;
            }

            if (commonParent.ParentType == State.ParentType.Page)
            {
                var page = commonParent.PageId;
                var elementsForGroup = _state.GetPageById(page)
                    .Elements
                    .Where(e => elements.Contains(e.Id))
                    .Select(e => e.Id)
                    .ToList()
                    .Select(e => _state.GetElementById(e));

                x = elementsForGroup.Min(e => e.X - e.Margin.Left);
                y = elementsForGroup.Min(e => e.Y - e.Margin.Top);

                return true;
            }

            return false;
        }

        public void UngroupElements(TransactionId transactionId, ReportElementId groupElementId)
        {
            if (!_state.ElementExists(groupElementId))
            {
                return;
            }

            var group = _state.GetElementById(groupElementId);
            var groupParent = _state.GetParentId(groupElementId);

            switch (groupParent.ParentType)
            {
                case State.ParentType.Page:
                    {
                        // ToList is needed because each move removes the child from the group's
                        // element list. Local coordinates become parent coordinates by adding the
                        // group's position.
                        foreach (var element in group.Elements.ToList())
                        {
                            _eventStream.Push(transactionId, new ElementMovedToPageEvent(_state.Id, element.Id, groupParent.PageId, element.X + group.X, element.Y + group.Y));
                        }
                        break;
                    }
                case State.ParentType.Flow:
                    {
                        foreach (var element in group.Elements.ToList())
                        {
                            // Moving into the flow discards the child's position.
                            _eventStream.Push(transactionId, new ElementMovedToFlowEvent(_state.Id, element.Id));
                        }
                        break;
                    }
                case State.ParentType.Layout:
                    {
                        foreach (var element in group.Elements.ToList())
                        {
                            _eventStream.Push(transactionId, new ElementMovedToLayoutElementEvent(_state.Id, element.Id, groupParent.LayoutElementId, element.X + group.X, element.Y + group.Y));
                        }
                        break;
                    }
                default:
                    throw new ArgumentException("Unknown parent type");
            }

            // The group is removed only after all of its children have been moved out, so none of
            // them is removed with it.
            _eventStream.Push(transactionId, new ElementRemovedEvent(_state.Id, groupElementId));
        }

        public void RemoveElement(TransactionId transactionId, ReportElementId elementId, bool isParentElementOnTrailingPage = false)
        {
            // Unknown ids are ignored.
            if (_state.ElementExists(elementId))
            {
                var parentId = _state.GetParentId(elementId);
                if (parentId.ParentType == State.ParentType.Layout)
                {
                    var parent = _state.GetElementById(parentId.LayoutElementId);
                    // If the element is its group's only child, the whole group is removed
                    // instead. Because that call is recursive, it can climb further up through
                    // nested groups.
                    var anyButDoomed = parent.Elements.Any(x => x.Id != elementId);
                    if (anyButDoomed)
                    {
                        // The group's bounds are recalculated from the remaining siblings before
                        // the element is removed, while it is still registered.
                        RecalculateGroupWithoutElement(transactionId, elementId);
                        RemoveElementTreeInternal(transactionId, elementId);
                    }
                    else
                    {
                        RemoveElement(transactionId, parent.Id);
                    }
                }
                else
                {
                    // Multi-page parents also remove their child pieces and may remove trailing
                    // pages.
                    if (_multiPageElementState.Contains(elementId))
                    {
                        RemoveMultiPageElement(transactionId, elementId, false, isParentElementOnTrailingPage);
                    }
                    else
                    {
                        RemoveElementTreeInternal(transactionId, elementId);
                    }
                }
            }
        }

        private void RemoveElementTreeInternal(TransactionId transactionId, ReportElementId elementId)
        {
            // When the last flow area goes, every flow element is removed first, so no flow
            // content is left without a flow area.
            if (_flowAreaState.IsFlowArea(elementId) && _flowAreaState.NumberOfFlowAreas == 1)
            {
                foreach (var element in _state.GetOrderedElementsInFlow().ToList())
                {
                    ElementRemovedEvent ev1 = new ElementRemovedEvent(_state.Id, element.Id);
                    _eventStream.Push(transactionId, ev1);
                }
            }

	        // Children are removed depth-first before their container. ToList copies the list
	        // because each removal changes it.
	        foreach (var element in _state.GetElementById(elementId).Elements.ToList())
	        {
		        RemoveElementTreeInternal(transactionId, element.Id);
	        }

			ElementRemovedEvent ev = new ElementRemovedEvent(_state.Id, elementId);
			_eventStream.Push(transactionId, ev);
		}

		/// <summary>
		/// Removes each child piece, releases it in the coordinator and collects the trailing pages
		/// it was on, other than the parent's page. Those pages are dropped if empty. Unless
		/// isUpdating, the parent is then removed with its subtree and page, and its coordinator
		/// and mapping entries are released.
		/// </summary>
		public void RemoveMultiPageElement(TransactionId transactionId, ReportElementId elementId, bool isUpdating, bool isParentElementOnTrailingPage)
        {
            ReportPageId parentPageId;
            List<ReportPageId> trailingPages = new List<ReportPageId>();

            // The result is not checked. parentPageId stays null when the parent is not directly
            // on a regular page.
            TryGetPageOfElement(elementId, out parentPageId);

            var children = _multiPageElementState.TryGetChildren(elementId);
            if (children != null)
            {
                foreach (var child in children)
                {
                    ReportElementId c = child.Item1;
                    ReportPageId pageIdOfChild = child.Item2;

                    // Child pieces are not keys in the mapping, so this removes them as plain
                    // element trees.
                    RemoveElement(transactionId, c);
                    _multiPageElementCoordinator.RemoveElement(c);

                    var cPage = Pages.FirstOrDefault(p => p.Id == pageIdOfChild && p.Id != parentPageId);
                    // Each trailing page is recorded once, however many pieces were on it.
                    if (cPage != null && cPage.IsTrailingPage && !trailingPages.Contains(child.Item2))
                    {
                        trailingPages.Add(child.Item2);
                    }
                }
            }

            foreach (var page in trailingPages)
            {
                TryRemovePage(transactionId, page);
            }

            if (!isUpdating)
            {
                RemoveElementTreeInternal(transactionId, elementId);
                TryRemovePage(transactionId, parentPageId, isParentElementOnTrailingPage);
                _multiPageElementCoordinator.RemoveElement(elementId);
                _multiPageElementState.RemoveElement(elementId);
            }
        }

        private void TryRemovePage(TransactionId transactionId, ReportPageId pageId, bool isParentElementOnTrailingPage = false)
        {
            // Skips removal entirely when the caller says the parent is on a trailing page.
            if (isParentElementOnTrailingPage)
                return;

            foreach (var p in Pages)
            {
                if (p.Id == pageId)
                {
                    // Only an empty trailing page is removed. Going through RemovePageCommand
                    // keeps its guards: at least one page stays, and the template is never
                    // removed.
                    if (p.IsTrailingPage && p.Elements.Count == 0)
                    {
                        Process(new RemovePageCommand(transactionId, Id, pageId));
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Moves an element within its current container. Flow elements are not moved. Page
        /// elements are clamped to the page's upper edges. Group children first have their group
        /// recalculated, and the coordinates are shifted to match. An event is pushed only when the
        /// position changes, and flow-area order is then refreshed.
        /// </summary>
        public void MoveElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double height, double width)
        {
            if (_state.ElementExists(elementId))
            {
                var currentParent = _state.GetParentId(elementId);
                var element = _state.GetElementById(elementId);

                switch (currentParent.ParentType)
                {
                    case State.ParentType.Flow:
                        return;
                    case State.ParentType.Page:
                        {
                            var currentPage = _state.GetPageById(currentParent.PageId);

                            // There is no lower bound, so negative coordinates are kept and
                            // only the upper page edge limits the value. For example, x = 900 on a
                            // 793.7 wide page becomes 793.7.
                            x = Clamp(x, double.NegativeInfinity, currentPage.Width, width);
                            y = Clamp(y, double.NegativeInfinity, currentPage.Height, height);
                            break;
                        }
                    case State.ParentType.Layout:
                        {
                            double newX;
                            double newY;
                            // May move the group and its other children. It returns the
                            // coordinates adjusted to the group's new origin.
                            RecalculateGroupWithChangedElement(transactionId, elementId, x, y, 
                                element.Margin.Top, element.Margin.Left, out newX, out newY);
                            x = newX;
                            y = newY;
                            break;
                        }
                }

                // Exact comparison, so an unchanged position pushes no event and does not trigger
                // reordering.
                if (element.X != x || element.Y != y)
                {
                    var ev = new ElementMovedEvent(_state.Id, elementId, x, y);
                    _eventStream.Push(transactionId, ev);
                    UpdateFlowAreaOrder(transactionId);
                }
            }
        }

        /// <summary>
        /// Moves an element to a given page. Between pages the position is clamped to [0, size] and
        /// an emptied trailing source page is dropped. On the same page it is a plain move. From
        /// the flow the element lands on the page. A group child moves only when its outermost
        /// container is that page, and the page coordinates are converted to local ones.
        /// </summary>
        public void MoveElement(TransactionId transactionId, ReportElementId elementId, ReportPageId toPageId, double x, double y, double height, double width)
        {
            var currentParent = _state.GetParentId(elementId);
            switch (currentParent.ParentType)
            {
                case State.ParentType.Page:
                    if (currentParent.PageId != toPageId)
                    {
                        MoveAndClampElementToPage(transactionId, elementId, toPageId, ref x, ref y, height, width);
                        // currentParent was read before the move, so this is still the source
                        // page.
                        var currentPage = GetPageById(currentParent.PageId);
                        if (currentPage.IsTrailingPage && currentPage.Elements.Count == 0)
                        {
                            TryRemovePage(transactionId, currentPage.Id);
                        }
                        UpdateFlowAreaOrder(transactionId);
                    }
                    else
                    {
                        this.MoveElement(transactionId, elementId, x, y, height, width);
                    }
                    break;
                case State.ParentType.Flow:
                    MoveAndClampElementToPage(transactionId, elementId, toPageId, ref x, ref y, height, width);
                    break;
                case State.ParentType.Layout:
                    // Walks up through nested groups to the page or flow that finally holds the
                    // element.
                    var rootParentId = FindRootId(elementId);
                    if (rootParentId.ParentType == State.ParentType.Page
                        && rootParentId.PageId == toPageId)
                    {
                        // The variable holds the moved element itself. The transform subtracts its
                        // container's global origin.
                        var group = _state.GetElementById(elementId);
                        double localX, localY;
                        TransformFromGlobalToLocalCoords(group, x, y, out localX, out localY);
                        MoveElement(transactionId, elementId, localX, localY, height, width);
                    }
                    break;
                default:
                    throw new InvalidOperationException("unknown parent type of element");
            }
        }

        public void Process(RotateElementCommand cmd)
        {
            // Unknown ids are ignored, and the angle is passed through unchanged.
            if (_state.ElementExists(cmd.ElementId))
            {
                var ev = new ElementRotatedEvent(_state.Id, cmd.ElementId, cmd.Angle);
                _eventStream.Push(cmd.TransactionId, ev);
            }
        }

        /// <summary>
        /// Example: an element in group G, where G sits on page P, resolves to P's parent record.
        /// Elements in the flow resolve to the flow record.
        /// </summary>
        private State.ParentId FindRootId(ReportElementId elementId)
        {
            var parent = _state.GetParentId(elementId);
            if (parent.ParentType == State.ParentType.Layout)
            {
                return FindRootId(parent.LayoutElementId);
            }
            return parent;
        }

        private void MoveAndClampElementToPage(TransactionId transactionId, ReportElementId elementId, ReportPageId toPageId, ref double x, ref double y, double height, double width)
        {
            var toPage = _state.GetPageById(toPageId);

            // Unlike the plain move, this clamps to 0 at the lower end too. Example: y = -15
            // becomes 0.
            x = Clamp(x, 0.0d, toPage.Width, width);
            y = Clamp(y, 0.0d, toPage.Height, height);

            var ev = new ElementMovedToPageEvent(_state.Id, elementId, toPageId, x, y);
            _eventStream.Push(transactionId, ev);
        }

        /// <summary>
        /// Rejects, with an IllegalElementMovedToFlowEvent, an element that is already inside
        /// another element, is or contains a flow area, or is multi-page. Otherwise only a
        /// flow-area target does anything: the element is moved into the flow unless it is already
        /// there.
        /// </summary>
        public void MoveElementToLayoutElement(TransactionId transactionId, ReportElementId elementId, ReportElementId containingElementId)
        {
            if (_state.GetParentId(elementId).ParentType == State.ParentType.Layout)
            {
                SendIllegalElementMovedToFlowEvent(transactionId, _state.Id, elementId);
                return;
            }

            var elm = _state.GetElementById(elementId);
            if (ElementIsOrContainsFlowArea(elm))
            {
                SendIllegalElementMovedToFlowEvent(transactionId, _state.Id, elementId);
                return;
            }

            if (elm.IsMultiPageElement)
            {
                SendIllegalElementMovedToFlowEvent(transactionId, _state.Id, elementId);
                return;
            }

            var containingElement = _state.GetElementById(containingElementId);
            if (containingElement.IsLayoutElement 
                && containingElement.ElementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement"
                && _state.GetParentId(elementId).ParentType != State.ParentType.Flow)
            {
                var ev = new ElementMovedToFlowEvent(_state.Id, elementId);
                _eventStream.Push(transactionId, ev);
            }
        }

        private void SendIllegalElementMovedToFlowEvent(TransactionId transactionId, ReportDocumentModelId reportModelId, ReportElementId elementId)
        {
            var ev = new IllegalElementMovedToFlowEvent(reportModelId, elementId);
            _eventStream.Push(transactionId, ev);
        }

        /// <summary>
        /// Depth-first search through nested children for the flow-area type.
        /// </summary>
        private bool ElementIsOrContainsFlowArea(IReportElementModel elm)
        {
            if (elm.ElementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement")
            {
                return true;
            }
            foreach (var child in elm.Elements)
            {
                if (ElementIsOrContainsFlowArea(child))
                {
                    return true;
                }
            }

            return false;
        }

        public void SetMarginsOnElement(TransactionId transactionId, ReportElementId elementId, Thickness margin)
        {
            if (_state.ElementExists(elementId))
            {
                var element = _state.GetElementById(elementId);

                double newX;
                double newY;

                // The group is recalculated as if the element stayed in place with its new
                // margins. For elements not inside a group, the coordinates come back unchanged.
                RecalculateGroupWithChangedElement(transactionId,
                    elementId, element.X, element.Y, margin.Top, margin.Left, out newX, out newY);

                _eventStream.Push(transactionId,
                    new ElementMarginsUpdatedEvent(_state.Id, elementId, margin));

                double unusedWidth = double.NaN;
                double unusedHeight = double.NaN;
                // NaN sizes are passed to the move. It pushes an event only if the recalculated
                // position differs.
                MoveElement(transactionId, elementId, newX, newY, unusedHeight, unusedWidth);
            }
        }

        public void ResizeElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width, double? height)
        {
            // GetParentId throws for an unknown id.
            var parentId = _state.GetParentId(elementId);

            switch (parentId.ParentType)
            {
                case State.ParentType.Page:
                    {
                        var page = _state.GetPageById(parentId.PageId);

                        // A resize whose position lies outside [0, width] by [0, height] of the
                        // page is ignored without any event.
                        if (x < 0 || x > page.Width
                            || y < 0 || y > page.Height)
                        {
                            return;
                        }

                        var ev = new ElementResizedEvent(_state.Id, elementId, x, y, width, height);
                        _eventStream.Push(transactionId, ev);
                        // A size change can move a flow area's reading position, so AreaOrder is
                        // recomputed.
                        UpdateFlowAreaOrder(transactionId);

                        return;
                    }
                case State.ParentType.Flow:
                    {
                        var ev = new ElementResizedEvent(_state.Id, elementId, x, y, width, height);
                        _eventStream.Push(transactionId, ev);
                        return;
                    }
                case State.ParentType.Layout:
                    {
                        var element = _state.GetElementById(elementId);
                        double newX;
                        double newY;

                        RecalculateGroupWithChangedElement(transactionId,
                            elementId, x, y, element.Margin.Top, element.Margin.Left, out newX, out newY);

                        var ev = new ElementResizedEvent(_state.Id, elementId, newX, newY, width, height);
                        _eventStream.Push(transactionId, ev);
                        UpdateFlowAreaOrder(transactionId);

                        return;
                    }
                default:
                    {
                        throw new InvalidOperationException("Unknown parent type");
                    }
            }
        }

        /// <summary>
        /// Sorts the given ids by page index, then by position within their container. Flow and
        /// group children get a page number equal to the page count, so they sort after page
        /// elements. Example: an element at z-index 5 on page 0, one at z-index 3 on page 1 and a
        /// flow element come out in that order.
        /// </summary>
        public IEnumerable<ReportElementId> GetElementsOrdered(IEnumerable<ReportElementId> elementIds)
        {
            var orderingArgs = new List<OrderingArgs>();
            int inFlowOrder = 1000;
            foreach (var elementId in elementIds)
            {
                var element = _state.GetElementById(elementId);
                var parent = _state.GetParentId(elementId);
                int pageNumber = Pages.Count;
                // Default position for elements that fall through the switch. Each one gets a
                // distinct increasing number starting at 1000.
                int position = inFlowOrder++;

                switch (parent.ParentType)
                {
                    case State.ParentType.Page:
                        var page = _state.GetPageById(parent.PageId) as IReportPageModel;
                        if (page != null)                        
                        {
                            pageNumber = _state.Pages.IndexOf(page);
                            position = page.Elements.IndexOf(element);
                        }
                        break;
                    case State.ParentType.Flow:
                        position = OrderedFlowLayoutElements.ToList().IndexOf(element);
                        break;
                    case State.ParentType.Layout:
                        position = _state.GetElementById(parent.LayoutElementId).Elements.ToList().IndexOf(element);
                        break;
                }

                // The position is passed in the X slot and Y is 0, so the final sort is by page
                // number and then by position.
                orderingArgs.Add(new OrderingArgs(elementId, pageNumber, position, 0));
            }

            return orderingArgs.OrderBy(x => x.PageNumber).ThenBy(x => x.X).ThenBy(x => x.Y).Select(x => x.ElementId);
        }

        /// <summary>
        /// Expects elm to be inside a layout element. It subtracts the container's global origin
        /// from the given page coordinates.
        /// </summary>
        private void TransformFromGlobalToLocalCoords(IReportElementModelInternal elm, double x, double y, out double newX, out double newY)
        {
            var parentId = _state.GetParentId(elm.Id);
            var container = _state.GetElementById(parentId.LayoutElementId);

            double containerX;
            double containerY;
            TransformFromLocalToGlobalCoords(container, container.X, container.Y, out containerX, out containerY);

            newX = x - containerX;
            newY = y - containerY;
        }

        /// <summary>
        /// Example: a group at page position (100, 200) and a child at local (10, 20) with left
        /// margin 5 give (115, 220). An element directly on a page or in the flow keeps its
        /// coordinates.
        /// </summary>
        private void TransformFromLocalToGlobalCoords(IReportElementModel elm, double x, double y, out double newX, out double newY)
        {
            var parentId = _state.GetParentId(elm.Id);
            if (parentId.ParentType == State.ParentType.Layout)
            {
                var container = _state.GetElementById(parentId.LayoutElementId);

                double containerX;
                double containerY;
                TransformFromLocalToGlobalCoords(container, container.X, container.Y, out containerX, out containerY);

                newX = x + elm.Margin.Left + containerX;
                newY = y + elm.Margin.Top + containerY;
            }
            else
            {
                newX = x;
                newY = y;
            }
        }

        /// <summary>
        /// Keeps a group's origin at its members' smallest outer corner, (X - left margin, Y - top
        /// margin). A moved child that would shift that corner makes the group move by the shift,
        /// the other children move back by the same amount, and the child's coordinates are
        /// returned shifted too. Elements not in a group come back unchanged.
        /// </summary>
        private void RecalculateGroupWithChangedElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double marginTop, double marginLeft, out double newX, out double newY)
        {
            var parentId = _state.GetParentId(elementId);
            // in case we are inside an element
            if (parentId.ParentType == State.ParentType.Layout)
            {
                // the moved element is calculated
                var element = _state.GetElementById(elementId);
                // the element group take the moved element as parameter
                var group = _state.GetElementById(parentId.LayoutElementId);
                // get the other elements list, check each one of them to figure out if anyof them is in anegative direction. Filter out the moved element from the calculation
                var othersInGroup = group.Elements.Where(c => c.Id != elementId).ToList();

                // Example: a child moved to x = -30 with no margin, and siblings whose smallest
                // corner is 0, give a shift of -30. The group moves 30 left, siblings move 30
                // right, and the child ends at 0.
                double xShift = x - marginLeft;
                double yShift = y - marginTop;

                // if child exists, we will update the parent group so it adjust to a new location, any element we try to add/move into
                // we will need to update the main parent accordingly.
                if (othersInGroup.Any())
                {
                    // get the x / y based on the moved element
                    xShift = Math.Min(xShift, othersInGroup.Min(c => c.X - c.Margin.Left));
                    yShift = Math.Min(yShift, othersInGroup.Min(c => c.Y - c.Margin.Top));
                }

                // A zero shift in both directions means the corner is unchanged, so nothing is
                // moved.
                if (xShift != 0 || yShift != 0)
                {
                    // here we try to work out the new x/y for the main group
                    var offsetGroupX = group.X + xShift;
                    var offsetGroupY = group.Y + yShift;
                    double height = double.NaN;
                    double width = double.NaN;

                    // here we move the group into the new location
                    MoveElement(transactionId, group.Id, offsetGroupX, offsetGroupY, height, width);
                    // we then iterate over the child elements (except the moved one) and move them into the new location.
                    foreach (var other in group.Elements.Where(c => c.Id != elementId))
                    {
                        // here we are setting the elements relative to their parent (if they are on the outside, they will be relative to the group id)
                        // where in when they move to a new parent (such as inside a group) then their location will be to their new parent (which is calculated above)
                        _eventStream.Push(transactionId, new ElementMovedEvent(_state.Id, other.Id, other.X - xShift, other.Y - yShift));
                    }
                    // The moved child's coordinates are shifted by the same amount so it stays in
                    // place on the page.
                    x -= xShift;
                    y -= yShift;
                }
            }
            newX = x;
            newY = y;
        }

        /// <summary>
        /// Same corner rule as RecalculateGroupWithChangedElement, but computed from the remaining
        /// siblings only, before the element is removed. Example: removing the leftmost child at 0
        /// when the others start at 50 moves the group 50 right and the others 50 left.
        /// </summary>
        private void RecalculateGroupWithoutElement(TransactionId transactionId, ReportElementId withoutElementId)
        {
            var parentId = _state.GetParentId(withoutElementId);
            if (parentId.ParentType == State.ParentType.Layout)
            {
                // the moved element is calculated
                var element = _state.GetElementById(withoutElementId);
                // the element group take the moved element as parameter
                var group = _state.GetElementById(parentId.LayoutElementId);
                // get the other elements list, check each one of them to figure out if anyof them is in anegative direction. Filter out the moved element from the calculation
                var othersInGroup = group.Elements.Where(c => c.Id != withoutElementId).ToList();
          
                // if child exists, we will update the parent group so it adjust to a new location, any element we try to add/move into
                // we will need to update the main parent accordingly.
                if (othersInGroup.Any())
                {
                    // get the x / y based on the moved element
                    var xShift = othersInGroup.Min(c => c.X - c.Margin.Left);
                    var yShift = othersInGroup.Min(c => c.Y - c.Margin.Top);
                    if (xShift != 0 || yShift != 0)
                    {
                        // here we try to work out the new x/y for the main group
                        var offsetGroupX = group.X + xShift;
                        var offsetGroupY = group.Y + yShift;
                        double height = double.NaN;
                        double width = double.NaN;

                        // here we move the group into the new location
                        MoveElement(transactionId, group.Id, offsetGroupX, offsetGroupY, height, width);
                        // we then iterate over the child elements (except the moved one) and move them into the new location.
                        foreach (var other in group.Elements.Where(c => c.Id != withoutElementId))
                        {
                            // here we are setting the elements relative to their parent (if they are on the outside, they will be relative to the group id)
                            // where in when they move to a new parent (such as inside a group) then their location will be to their new parent (which is calculated above)
                            _eventStream.Push(transactionId,
                                new ElementMovedEvent(_state.Id, other.Id, other.X - xShift, other.Y - yShift));

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Numbers every flow area whose outermost container is a page, starting at 0, by page
        /// index, then global Y, then global X. The number is stored as the AreaOrder setting, and
        /// settings are written only where the value differs. Example: areas at (page 0, y 300),
        /// (page 0, y 100) and (page 1, y 0) get 1, 0 and 2.
        /// </summary>
        private void UpdateFlowAreaOrder(TransactionId transactionId)
        {
            var orderingArgs = new List<OrderingArgs>();
            foreach (var elm in _state.GetAllFlowAreaElements())
            {
                var parent = FindRootId(elm.Id);
                if (parent.ParentType == State.ParentType.Page)
                {
                    var pageNumber = Pages.Count;
                    var page = _state.GetPageById(parent.PageId) as IReportPageModel;
                    if (page != null)
                    {
                        pageNumber = _state.Pages.IndexOf(page);
                    }

                    double x, y;
                    // Coordinates are converted to page space so areas inside groups sort by their
                    // real position.
                    TransformFromLocalToGlobalCoords(elm, elm.X, elm.Y, out x, out y);
                    orderingArgs.Add(new OrderingArgs(elm.Id, pageNumber, x, y));
                }
            }

            var orderNumber = 0;
            foreach (var args in orderingArgs.OrderBy(x => x.PageNumber).ThenBy(x => x.Y).ThenBy(x => x.X))
            {
                var settings = _settingsReadModel.GetReportElementSettings(args.ElementId);
                if (orderNumber != settings.GetIntSetting("AreaOrder"))
                {
                    settings = settings.SetIntSetting("AreaOrder", orderNumber);
                    _settingsModel.Update(transactionId, args.ElementId, settings);
                }
                orderNumber++;
            }
        }

        private static double Clamp(double v, double min, double max, double size)
        {
            // Returns max(min, min(v, max)). When min is larger than max, min wins.
            return Math.Max(min, Math.Min(v, max));
        }

        /// <summary>
        /// Sort key for element ordering. X and Y hold page coordinates when flow areas are
        /// numbered, and a container position with 0 when GetElementsOrdered is used.
        /// </summary>
        private class OrderingArgs
        {
            public double X { get; private set; }

            public double Y { get; private set; }

            public int PageNumber { get; private set; }

            public ReportElementId ElementId { get; private set; }

            public OrderingArgs(ReportElementId elementId, int pageNumber, double x, double y)
            {
                X = x;
                Y = y;
                PageNumber = pageNumber;
                ElementId = elementId;
            }
        }

        public void Process(CopyElementsCommand cmd)
        {
            var addedIds = new List<ReportElementId>();
            // When pasting onto the template, only the first page's descriptors are used.
            if (cmd.StartPage == PageTemplate.Id)
            {
                if (cmd.ElementsOnPages.Any())
                {
                    foreach (var element in cmd.ElementsOnPages.First())
                    {
                        addedIds.Add(AddAndUpdateElement(cmd.TransactionId, PageTemplate.Id, element));
                    }
                }
            }
            else
            {
                var pageToPasteTo = GetPageById(cmd.StartPage);
                var idx = Pages.IndexOf(pageToPasteTo);
                if (idx >= 0)
                {
                    // The descriptors for page k go onto the k-th page after StartPage. Those past
                    // the last page are dropped; no pages are created. Example: starting at index
                    // 2 of 4 pages with 3 groups fills pages 2 and 3 and drops the third group.
                    for (var pageIdx = 0; pageIdx < cmd.ElementsOnPages.Count; pageIdx++)
                    {
                        foreach (var element in cmd.ElementsOnPages[pageIdx])
                        {
                            if ((idx + pageIdx) < Pages.Count)
                            {
                                addedIds.Add(AddAndUpdateElement(cmd.TransactionId, Pages[idx + pageIdx].Id, element));
                            }
                        }
                    }
                }
            }

            foreach (var elementToPlaceInFlow in cmd.ElementsInFlow)
            {
                addedIds.Add(AddToFlowAndUpdateElement(cmd.TransactionId, elementToPlaceInFlow));
            }

            // One ElementsPastedEvent lists every created id. It is pushed only if something was
            // added.
            if (addedIds.Any())
            {
                _eventStream.Push(cmd.TransactionId, new ElementsPastedEvent(_state.Id, addedIds));
            }
        }

        private ReportElementId AddToFlowAndUpdateElement(TransactionId tx, ElementDescriptor element)
        {
            var elementId = AddNewElementToFlowInternal(tx, element.ElementType, element.Settings);
            // Flow elements are resized at 0, 0.
            UpdateElement(tx, elementId, element, 0.00d, 0.00d);

            return elementId;
        }

        private ReportElementId AddAndUpdateElement(TransactionId tx, ReportPageId reportPageId, ElementDescriptor element)
        {
            var x = element.X;
            var y = element.Y;
            // x and y are passed by ref, so the resize afterwards uses the clamped position.
            var elementId = AddNewElementInternal(tx, reportPageId, element.ElementType, ref x, ref y,
                element.Settings);

            UpdateElement(tx, elementId, element, x, y);
            return elementId;
        }

        /// <summary>
        /// Pushes the descriptor's size and margins, then creates its nested elements recursively.
        /// </summary>
        private void UpdateElement(TransactionId transactionId, ReportElementId reportElementId, ElementDescriptor descriptor, double x, double y)
        {
            var esv = new ElementResizedEvent(_state.Id, reportElementId, x, y, descriptor.Width, descriptor.Height);
            _eventStream.Push(transactionId, esv);
            _eventStream.Push(transactionId,
                new ElementMarginsUpdatedEvent(_state.Id, reportElementId,
                    new Thickness(descriptor.MarginLeft, descriptor.MarginTop, descriptor.MarginRight,
                        descriptor.MarginBottom)));

            AddSubElements(transactionId, reportElementId, descriptor);
        }

        private void AddSubElements(TransactionId transactionId, ReportElementId parentElementId, ElementDescriptor parentElement)
        {
            foreach (var element in parentElement.Elements)
            {
                // Each child is created inside the new parent at its descriptor's local position,
                // then given its own size, margins and children.
                var id = AddNewElementToElementInternal(transactionId, parentElementId, element.ElementType, element.X, element.Y, element.Settings);
                UpdateElement(transactionId, id, element, element.X, element.Y);
            }
        }

        public IReportPageModel GetPageById(ReportPageId pageId)
        {
            // State resolves the template too. When the resolved page is not an IReportPageModel,
            // this throws KeyNotFoundException.
            var result = _state.GetPageById(pageId) as IReportPageModel;
            if (result != null)
            {
                return result;
            }

            throw new KeyNotFoundException("Id not found: " + pageId);
        }

        public IReportElementModel GetElementById(ReportElementId elementId)
        {
            // The template's top-level elements are searched first, then the element registry.
            var pte = PageTemplate.Elements.Where(x => x.Id == elementId).FirstOrDefault();
            if (pte != null)
                return pte;

            return _state.GetElementById(elementId);
        }

        public bool TryGetElementPageCoordinates(ReportElementId elementId, out Point pageCoordinates)
        {
            return _pageCoordinatesModel.TryGetPageCoordinates(elementId, out pageCoordinates);
        }

        public bool TryGetPageOfElement(ReportElementId elementId, out ReportPageId pageId)
        {
            // Only elements placed directly on a regular page return true. Template, flow and
            // nested elements give false and a null page, and unknown ids throw.
            var parent = _state.GetParentId(elementId);
            if (parent.ParentType == State.ParentType.Page && parent.PageId != _state.PageTemplate.Id)
            {
                pageId = parent.PageId;
                return true;
            }

            pageId = null;
            return false;
        }

        public bool IsElementInGroup(ReportElementId elementId)
        {
            var parent = _state.GetParentId(elementId);
            return parent.ParentType == State.ParentType.Layout;
        }
        public bool IsMultiPageElement(ReportElementId elementId)
        {
            // True only for registered multi-page parents. Their child pieces return false.
            return _multiPageElementState.Contains(elementId);
        }

        public bool IsElementInFlow(ReportElementId elementId)
        {
            var parent = _state.GetParentId(elementId);
            return parent.ParentType == State.ParentType.Flow;
        }

        public bool IsElementFlowContainer(ReportElementId elementId)
        {
            // GetElementById returns null for unknown ids, so the id must be registered.
            var element = _state.GetElementById(elementId);
            return element.ElementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement";
        }

        public ITemplateMetaDataReadModel TemplateMetaData
        {
            get
            {
                return _templateMetaDataReadModel;
            }
        }

        public string DebugString { get; set; }
    }
}
