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
    public class FlowElementsReorderedEvent : IReportModelDomainEvent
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
        /// Element unique identifiers with order information
        /// </summary>
        public IEnumerable<ReportElementId> ElementsOrder { get; private set; }

        /// <summary>
        /// Constructor for an Event Store object
        /// </summary>
        /// <param name="reportModelId">The unique identifier representing a document model that this event relates to.</param>
        /// <param name="elementsOrder">The unique identifiers representing model elements in the flow area and their order. </param>
        public FlowElementsReorderedEvent(ReportDocumentModelId reportModelId, IEnumerable<ReportElementId> elementsOrder)
        {
            ReportModelId = reportModelId;
            // ToArray takes a snapshot, so later changes to the caller's sequence do not alter the
            // recorded order; a null sequence throws here.
            ElementsOrder = elementsOrder.ToArray();
        }
    }
}
