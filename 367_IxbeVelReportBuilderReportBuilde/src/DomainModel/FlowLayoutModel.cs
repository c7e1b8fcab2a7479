/*
 * Keeps an ordered list of element models for a flow layout. AddElement appends an element unless
 * the list already contains it, and RemoveElement drops the first element whose id matches.
 * ReorderElements moves the listed elements to the front, in the order given. GetOrderedElements
 * returns the live list rather than a copy, so later changes show through any reference a caller
 * still holds.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    public class FlowLayoutModel : IFlowLayoutModel
    {
        private readonly List<IReportElementModel> _orderedElements;

        public FlowLayoutModel()
        {
            _orderedElements = new List<IReportElementModel>();
        }


        public void AddElement(IReportElementModel element)
        {
            if (!this._orderedElements.Contains(element))
            {
                _orderedElements.Add(element);
            }
        }

        public void RemoveElement(ReportElementId elementId)
        {
            var element = this._orderedElements.FirstOrDefault(x => x.Id == elementId);
            if (element != null)
            {
                _orderedElements.Remove(element);
            }
        }

        public IEnumerable<IReportElementModel> GetOrderedElements()
        {
            return _orderedElements;
        }

        public void Reset()
        {
            _orderedElements.Clear();
        }

        public void ReorderElements(IEnumerable<ReportElementId> orderedElementIds)
        {
            var currentElements = _orderedElements.ToList();
            int targetIndex = 0;
            foreach (var elementId in orderedElementIds)
            {
                // First throws InvalidOperationException if an id is not in the list. Elements
                // that are not named keep their relative order after the moved ones. Example:
                // [A,B,C] reordered by [C,A] takes C to index 0 and then A to index 1, giving
                // [C,A,B].
                var element = currentElements.First(x => x.Id == elementId);
                _orderedElements.Remove(element);
                _orderedElements.Insert(targetIndex++, element);
            }
        }
    }
}
