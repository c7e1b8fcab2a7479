/*
 * Records an F2B change on the free-style configuration as a serializable event. The nullable
 * value lets an event carry no setting.
 */
namespace IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event
{
	using System.Runtime.Serialization;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
	using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;

	[DataContract]
	public class F2BEvent : RemBaseEvent<FreeStyleConfigurationId>, IEvent<FreeStyleConfigurationId>
	{
		[DataMember]
		public bool? F2B { get; private set; }

		public F2BEvent(FreeStyleConfigurationId id, bool? f2B) : base(id)
		{
			this.F2B = f2B;
		}
	}
}
