/*
 * Declares an ordered set of report element models that can be cleared, added to, removed from by
 * id, read in order and reordered by a sequence of ids.
 */
using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    public interface IFlowLayoutModel
    {
        void Reset();
        void AddElement(IReportElementModel element);
        void RemoveElement(ReportElementId elementId);
        IEnumerable<IReportElementModel> GetOrderedElements();
        void ReorderElements(IEnumerable<ReportElementId> iEnumerable);
    }
}
