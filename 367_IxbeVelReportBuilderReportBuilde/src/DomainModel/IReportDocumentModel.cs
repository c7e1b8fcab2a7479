/*
 * Declares the read side of a report document: its pages, page template, page size and margins,
 * flow elements and template metadata, plus lookups that find elements and their pages by id. It
 * extends the document command model, so commands go straight to the document.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// A report document: its pages, page setup and elements, and the commands that change it
    /// (callers send the commands straight to the document).
    /// </summary>
    public interface IReportDocumentModel : IReportDocumentCommandModel
    {
        ReportDocumentModelId Id { get; }
        ReadOnlyCollection<IReportPageModel> Pages { get; }
        /// <summary>
        /// Flow layout elements in their flow order, which copying relies on.
        /// </summary>
        IEnumerable<IReportElementModel> OrderedFlowLayoutElements { get; }
        IReportPageTemplateModel PageTemplate { get; }
        double PageMarginTop { get; }
        double PageMarginBottom { get; }
        double PageMarginLeft { get; }
        double PageMarginRight { get; }
        double PageWidth { get; }
        double PageHeight { get; }
        ITemplateMetaDataReadModel TemplateMetaData { get; }
        /// <summary>
        /// The only settable member.
        /// </summary>
        string DebugString { get; set; }
        IEnumerable<ReportElementId> GetMultiPageElements();
        /// <summary>
        /// Try methods return false when no result exists, and the out values are then not meant to
        /// be used.
        /// </summary>
        bool TryGetPositionForGroup(IEnumerable<ReportElementId> elements, out double x, out double y);
        IReportPageModel GetPageById(ReportPageId pageId);
        IReportElementModel GetElementById(ReportElementId elementId);
        bool TryGetElementPageCoordinates(ReportElementId elementId, out Point pageCoordinates);
        /// <summary>
        /// Gives false for elements held on no page or template.
        /// </summary>
        bool TryGetPageOfElement(ReportElementId elementId, out ReportPageId pageId);
        bool IsMultiPageElement(ReportElementId elementId);
    }
}
