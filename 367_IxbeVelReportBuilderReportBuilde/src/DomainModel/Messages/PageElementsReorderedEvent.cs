using System.Collections.Generic;
using System.Linq;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Event store serializable
    /// </summary>
    public class PageElementsReorderedEvent : IReportModelDomainEvent
    {
        /// <summary>
        /// Document unique identifier
        /// </summary>
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// AggregateId reads ReportModelId, so the document this event belongs to is set in one
        /// place.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        /// <summary>
        /// Page unique identifier
        /// </summary>
        public ReportPageId PageId { get; private set; }

        /// <summary>
        /// Element unique identifiers with order information
        /// </summary>
        public IEnumerable<ReportElementId> ElementsOrder { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="pageId">The unique identifier representing a model page that this event relates to.</param>
        /// <param name="elementsOrder">The unique identifiers representing model elements in the specified page and their order. </param>
        public PageElementsReorderedEvent(ReportDocumentModelId reportModelId, ReportPageId pageId, IEnumerable<ReportElementId> elementsOrder)
        {
            ReportModelId = reportModelId;
            PageId        = pageId;
            // ToArray copies the order so that caller changes do not reach the recorded event; a
            // null sequence throws here.
            ElementsOrder = elementsOrder.ToArray();
        }
    }
}
