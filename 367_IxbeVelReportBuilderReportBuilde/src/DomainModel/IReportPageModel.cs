/*
 * Declares one report page as read: its id, elements, size, margins, element lookup, and flags for
 * showing the page template and for being a trailing page.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    [ContractClass(typeof(IReportPageModelContract))]
    public interface IReportPageModel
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
        bool ShowReportPageTemplate { get; }
        bool IsTrailingPage { get; }
    }
}
