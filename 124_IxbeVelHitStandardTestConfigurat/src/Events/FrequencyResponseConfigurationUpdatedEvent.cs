/*
 * Serializable event that records a frequency response configuration change: the SPL axis range
 * and an optional gain offset. The aggregate id comes from RemBaseEvent.
 */
using System.Runtime.Serialization;

using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface.Events
{
	[DataContract]
    public class FrequencyResponseConfigurationUpdatedEvent<T> : RemBaseEvent<T>, IEvent<T>
        where T : AggregateId
    {
        [DataMember]
        public Range SPlAxisRange { get; private set; }
        [DataMember]
        public double? GainOffset { get; private set;  }

        public FrequencyResponseConfigurationUpdatedEvent(T configurationId, Range splAxisRange, double? gainOffset) : base(configurationId)
        {
            SPlAxisRange = splAxisRange;
            GainOffset = gainOffset;
        }
    }
}
