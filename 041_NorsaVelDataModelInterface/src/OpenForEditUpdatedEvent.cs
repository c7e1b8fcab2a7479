/*
 * Event recording whether one model is open for edit; IReadModel accepts it as a query model next
 * to its IsOpenForEdit property.
 */
namespace NorsaVel.DataModel.Interface
{
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling; 

	public sealed class OpenForEditUpdatedEvent<TModelId>
		: EventBase<TModelId>
		where TModelId : AggregateId
	{
		public OpenForEditUpdatedEvent(TModelId aggregateId 
			, bool isOpenForEdit) : base(aggregateId)
		{
			IsOpenForEdit = isOpenForEdit;
		}

		public bool IsOpenForEdit { get; private set; }
	}
}
