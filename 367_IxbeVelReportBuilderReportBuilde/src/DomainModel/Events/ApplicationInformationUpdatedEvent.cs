/*
 * Immutable event that pairs an application-information identifier with a version string. Both are
 * fixed in the constructor through private setters, and AggregateId returns the same Id.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Events
{
    public class  ApplicationInformationUpdatedEvent: 
                    IReportBuilderEvent<ApplicationInformationId>
    {
        public ApplicationInformationId Id { get; private set; }
        public string Version { get; private set; }

        public ApplicationInformationId AggregateId
        {
            get { return Id; }
        }

        public ApplicationInformationUpdatedEvent(ApplicationInformationId id,string version)
        {
            Id = id;       
            // The version is stored as passed, with no check for null or empty.
            Version = version;
        }
    }
}
