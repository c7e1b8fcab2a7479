/*
 * Carries only the model id passed to the base event; it marks a content change for that model.
 */
namespace NorsaVel.DataModel.Interface
{
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	public sealed class ModelContentChangedEvent<TModelId>
		: EventBase<TModelId> 
		where TModelId : AggregateId
	{
		public ModelContentChangedEvent(TModelId modelId)
			: base(modelId)
		{
		}
	}
}
