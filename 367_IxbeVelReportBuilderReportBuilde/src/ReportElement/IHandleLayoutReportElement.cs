using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ReportElement
{
    /// <summary>
    /// A report element that lays out child elements (the group element); its container hands it
    /// the child containers and forwards removal and reordering.
    /// </summary>
    public interface IHandleLayoutReportElement
    {
        void AddElement(IContainerElement element);
        void RemoveElement(ReportElementId elementId);
        void ReorderElements(IEnumerable<ReportElementId> orderOfElements);
    }
}
