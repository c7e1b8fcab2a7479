/*
 * Records that the row sorting of a speech configuration changed, carrying the configuration id
 * and the new RowSortingType.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event
{
    using System.Runtime.Serialization;

    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    using Common;

    [DataContract]
    public class RowSortingChangedEvent : IEvent<SpeechConfigurationId>
    {
        [DataMember]
        public SpeechConfigurationId AggregateId { get; private set; }

        [DataMember]
        public RowSortingType Sorting { get; private set; }

        /// <summary>
        /// Unlike RowSortingCommand, takes the configuration id first and has no transaction id.
        /// </summary>
        public RowSortingChangedEvent(SpeechConfigurationId speechConfigurationId, RowSortingType sorting)
        {
            AggregateId = speechConfigurationId;
            Sorting = sorting;
        }
    }
}
