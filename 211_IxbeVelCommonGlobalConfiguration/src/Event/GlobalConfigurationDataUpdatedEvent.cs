/*
 * Records a change to the global configuration as a data-contract event. It is built either for a
 * new report element configuration or for a new hide-all-comments setting, and each constructor
 * fills only its own payload.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface.Event
{
    [DataContract]
    public class GlobalConfigurationDataUpdatedEvent : IEvent<GlobalConfigurationId>
    {
        [DataMember]
        public GlobalConfigurationId AggregateId { get; private set; }
        /// <summary>
        /// This property has no DataMember, so data-contract serialization leaves it out, unlike
        /// the id and the flag.
        /// </summary>
        public IReportElementConfiguration ReportElement { get; set; }

        /// <summary>
        /// Nullable, so an event built for a report element leaves it null rather than false.
        /// </summary>
        [DataMember]
       public bool? HideAllComments { get; private set; }

        public GlobalConfigurationDataUpdatedEvent(GlobalConfigurationId toneConfigurationId, IReportElementConfiguration reportElement)
        {
            AggregateId = toneConfigurationId;
            ReportElement = reportElement;
        }

        public GlobalConfigurationDataUpdatedEvent(GlobalConfigurationId toneConfigurationId, bool hideAllComments)
        {
            AggregateId = toneConfigurationId;
            HideAllComments = hideAllComments;
        }
    }
}
