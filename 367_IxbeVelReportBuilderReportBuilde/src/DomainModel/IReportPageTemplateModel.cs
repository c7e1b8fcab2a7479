/*
 * Declares the page template as read: its id, elements, size, margins and element lookup, with the
 * same shape as a page without its flags.
 */
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    public interface IReportPageTemplateModel
    {
        ReportPageId Id { get; }
        ReadOnlyCollection<IReportElementModel> Elements { get; }
        double Width { get; }
        double Height { get; }
        double MarginLeft { get; }
        double MarginRight { get; }
        double MarginBottom { get; }
        double MarginTop { get; }
        IReportElementModel GetElement(ReportElementId elementId);
    }
}
