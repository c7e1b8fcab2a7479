/*
 * An event for resetting rear storage, built only from the aggregate id and passed to EventBase.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RearModel.Interface
{
	public class RearStorageResetEvent<TId> : EventBase<TId>
		where TId : AggregateId
	{
		public RearStorageResetEvent(TId id) : base(id) { }
	}
}
