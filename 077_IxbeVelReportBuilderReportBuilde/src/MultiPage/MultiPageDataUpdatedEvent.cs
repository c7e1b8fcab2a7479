/*
 * Serializable event object holding a single Guid Id, the only member marked for DataContract
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage
{
    [DataContract]
    public class MultiPageDataUpdatedEvent
    {
        public MultiPageDataUpdatedEvent(Guid id)
        {
            Id = id;
        }

        [DataMember]
        public Guid Id { get; private set; }
    }
}
