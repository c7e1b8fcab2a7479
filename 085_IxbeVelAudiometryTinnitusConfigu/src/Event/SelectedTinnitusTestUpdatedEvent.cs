/*
 * Records, as a serializable event, that a tinnitus configuration's selected test timestamp
 * changed. Unlike the command, it carries no transaction id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.TinnitusConfigurationModel.Interface.Event
{
    [DataContract]
    public class SelectedTinnitusTestUpdatedEvent : IEvent<TinnitusConfigurationId>
    {
        [DataMember]
        public TinnitusConfigurationId AggregateId { get; private set; }
        [DataMember]
        public DateTime? SelectedTinnitusTestTimeStamp { get; private set; }

        /// <summary>
        /// Values are stored as given, including a null timestamp.
        /// </summary>
        public SelectedTinnitusTestUpdatedEvent(TinnitusConfigurationId tinnitusConfigurationId, DateTime? selectedTinnitusTestTimeStamp)
        {
            AggregateId = tinnitusConfigurationId;
            SelectedTinnitusTestTimeStamp = selectedTinnitusTestTimeStamp;
        }
    }
}
