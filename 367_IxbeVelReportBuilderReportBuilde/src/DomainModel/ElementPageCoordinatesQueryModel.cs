using System;
using System.Collections.Generic;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// A special query model that keeps track of the page coordinates of the elements on the page.
    /// Even elements in non-moveable containers are included.
    /// </summary>
    public class ElementPageCoordinatesQueryModel : IQueryModel<IReportModelDomainEvent>,
        IQueryModel<ElementRemovedEvent>,
        IQueryModel<ElementMovedEvent>,
        IQueryModel<NewElementAddedEvent>,
        IQueryModel<TrailingElementAddedEvent>,
        IQueryModel<NewElementAddedToFlowEvent>,
        IQueryModel<ElementMovedToFlowEvent>,
        IQueryModel<ElementMovedToPageEvent>,
        IQueryModel<ElementMovedToLayoutElementEvent>,
        IQueryModel<ElementResizedEvent>,
        IQueryModel<IEvent<Interface.ReportDocumentModelId>>
    {
        /// <summary>
        /// Stores the known coordinates in page, and the parent element, if supplied, for each element.
        /// </summary>
        private readonly Dictionary<ReportElementId, Tuple<Point, ReportElementId>> _knownElementCoords = new Dictionary<ReportElementId, Tuple<Point, ReportElementId>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementPageCoordinatesQueryModel"/> class.
        /// </summary>
        public ElementPageCoordinatesQueryModel()
        {
        }

        /// <summary>
        /// Try to get the absolute page coordinates of the given element by id.
        /// </summary>
        /// <param name="reportElementId">element id to get the page coordinates of.</param>
        /// <param name="positionInPage">output point offsetInPage the left upper point of the given element.</param>
        /// <returns>
        /// true - success
        /// false - otherwise
        /// </returns>
        public bool TryGetPageCoordinates(ReportElementId reportElementId, out Point positionInPage)
        {
            // Stored points are relative to the parent element when a parent is recorded,
            // otherwise they are page coordinates.
            Tuple<Point, ReportElementId> storedElementInfo;
            if (_knownElementCoords.TryGetValue(reportElementId, out storedElementInfo))
            {
                Point parentPosition;
                // The parent is resolved recursively, so nested containers add up. Example: a
                // parent at (10, 20) holding a child stored at (5, 5) gives (15, 25). If the
                // parent is not known, the child's stored point is returned unchanged as if it
                // were absolute.
                if (storedElementInfo.Item2 != null && TryGetPageCoordinates(storedElementInfo.Item2, out parentPosition))
                {
                    positionInPage = new Point(parentPosition.X + storedElementInfo.Item1.X, parentPosition.Y + storedElementInfo.Item1.Y);
                    return true;
                }

                // No parent, or a parent that cannot be resolved: the stored point is used as the
                // page position.
                positionInPage = storedElementInfo.Item1;
                return true;
            }

            // Unknown elements report the origin together with false, so callers must check the
            // return value before using the point.
            positionInPage = new Point(0, 0);
            return false;
        }

        /// <summary>
        /// Only interested in specific events
        /// </summary>
        /// <param name="ev">domain event to process</param>
        public void Process(IReportModelDomainEvent ev)
        {
        }

        /// <summary>
        /// Process a <see cref="TrailingElementAddedEvent"/>
        /// </summary>
        /// <param name="ev">event to process.</param>
        public void Process(TrailingElementAddedEvent ev)
        {
            // Every trailing element shares the event's X but keeps its own Y, and each is
            // recorded with no parent.
            foreach (var elem in ev.Elements)
            {
                // The indexer overwrites any earlier entry, so adding an element that already
                // exists replaces its position.
                _knownElementCoords[elem.ElementId] = Tuple.Create(new Point(ev.X, elem.Y), (ReportElementId)null);
            }
        }

        /// <inheritdoc/>
        public void Reset()
        {
            // Clears every known position, including the parent links, before the model is
            // rebuilt.
            _knownElementCoords.Clear();
        }

        /// <summary>
        /// Process a <see cref="ElementRemovedEvent"/>
        /// </summary>
        /// <param name="ev">event with. When processing this, remove the element from the query model.</param>
        public void Process(ElementRemovedEvent ev)
        {
            // Removing an unknown id is a no-op. Children that point at the removed element keep
            // the link, and they then fall back to their own stored point.
            _knownElementCoords.Remove(ev.ElementId);
        }

        /// <summary>
        /// Process a <see cref="ElementMovedEvent"/> event and updated the query model.
        /// </summary>
        /// <param name="ev">event to process.</param>
        public void Process(ElementMovedEvent ev)
        {
            Tuple<Point, ReportElementId> storedElementInfo;
            // Moves of elements that were never recorded are ignored, so no entry is ever created
            // here.
            if (_knownElementCoords.TryGetValue(ev.ElementId, out storedElementInfo))
            {
                // ElementId can affect coords if one of the ids in container chain is moved in relation to parent element.
                // preserve the parent element unchanged
                _knownElementCoords[ev.ElementId] = Tuple.Create(new Point(ev.X, ev.Y), storedElementInfo.Item2);
            }
        }

        /// <summary>
        /// A new page element is stored with absolute coordinates and no parent.
        /// </summary>
        public void Process(NewElementAddedEvent ev)
        {
            _knownElementCoords[ev.ElementId] = Tuple.Create(new Point(ev.X, ev.Y), (ReportElementId)null);
        }

        /// <summary>
        /// Flow elements have no fixed position, so they are recorded at the origin with no parent.
        /// </summary>
        public void Process(NewElementAddedToFlowEvent ev)
        {
            _knownElementCoords[ev.ElementId] = Tuple.Create(new Point(0, 0), (ReportElementId)null);
        }

        public void Process(ElementMovedToFlowEvent ev)
        {
            // Moving into a flow drops any earlier parent and position.
            _knownElementCoords[ev.ElementId] = Tuple.Create(new Point(0, 0), (ReportElementId)null);
        }

        public void Process(ElementMovedToPageEvent ev)
        {
            // Moving back to the page clears the parent link, so X and Y are taken as page
            // coordinates.
            _knownElementCoords[ev.ElementId] = Tuple.Create(new Point(ev.X, ev.Y), (ReportElementId)null);
        }

        public void Process(ElementMovedToLayoutElementEvent ev)
        {
            // Inside a layout element, X and Y are stored relative to that container and resolved
            // against it on lookup.
            _knownElementCoords[ev.ElementId] = Tuple.Create(new Point(ev.X, ev.Y), ev.LayoutElementId);
        }

        public void Process(ElementResizedEvent ev)
        {
            // Same rule as a move: a resize may shift the top-left point, but only for elements
            // already known, and the parent is kept.
            Tuple<Point, ReportElementId> storedElementInfo;
            if (_knownElementCoords.TryGetValue(ev.ElementId, out storedElementInfo))
            {
                // ElementId can affect coords if one of the ids in container chain is moved in relation to parent element.
                // preserve the parent element unchanged
                _knownElementCoords[ev.ElementId] = Tuple.Create(new Point(ev.X, ev.Y), storedElementInfo.Item2);
            }
        }

        /// <summary>
        /// Other document events do not change positions.
        /// </summary>
        public void Process(IEvent<Interface.ReportDocumentModelId> ev)
        {
        }
    }
}
