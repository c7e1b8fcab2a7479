using System.Collections.Generic;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// The changing side of an element model, used by the document model that owns it.
    /// </summary>
    public interface IReportElementModelInternal : IReportElementModel
    {
        void Move(double x, double y);
        void Resize(double x, double y, double? width, double? height);
        void Rotate(double angle);
        void SetMargin(Thickness margin);
        void AddElement(IReportElementModelInternal element);
        void RemoveElement(ReportElementId elementId);
        void ReorderElements(IEnumerable<ReportElementId> orderOfElements);
        void UpdateEdges(double left, double top, double right, double bottom);
    }
}
