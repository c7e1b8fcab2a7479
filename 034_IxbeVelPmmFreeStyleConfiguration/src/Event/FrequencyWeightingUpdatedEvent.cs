/*
 * Records a frequency weighting change for the free-style configuration as a serializable event.
 * Its value is nullable, so an event may hold no weighting, unlike the command, which always holds
 * one.
 */
namespace IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event
{
	using System.Runtime.Serialization;
	using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	[DataContract]
	public class FrequencyWeightingUpdatedEvent : RemBaseEvent<FreeStyleConfigurationId>, IEvent<FreeStyleConfigurationId>
	{
		[DataMember]
		public FrequencyWeighting? FrequencyWeighting { get; private set; }

		public FrequencyWeightingUpdatedEvent(FreeStyleConfigurationId id, FrequencyWeighting? freqWeighting) : base(id)
		{
			this.FrequencyWeighting = freqWeighting;
		}
	}
}
