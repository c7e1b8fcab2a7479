/*
 * Aggregate identifier type for report documents that adds nothing to AggregateId.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    public class ReportDocumentModelId : AggregateId
    {
    }
}
