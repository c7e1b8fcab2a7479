/*
 * Event that carries only the identifier of an application-information aggregate. AggregateId
 * returns Id, and Id has a public setter, so changing Id also changes the aggregate the event
 * reports.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Events
{
    public class ApplicationInformationResetEvent : IReportBuilderEvent<ApplicationInformationId>
    {
        public ApplicationInformationId Id { get; set; }

        public ApplicationInformationId AggregateId
        {
            get { return Id; }
        }

        public ApplicationInformationResetEvent(ApplicationInformationId id)
        {
            Id = id;       
        }
    }
}
