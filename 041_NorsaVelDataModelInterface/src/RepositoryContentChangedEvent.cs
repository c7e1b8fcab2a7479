/*
 * Event carrying only a model id for repository content changes; it is not sealed, so it can be
 * subclassed.
 */
namespace NorsaVel.DataModel.Interface
{
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling; 

	public class RepositoryContentChangedEvent<TModelId>
		: EventBase<TModelId> 
		where TModelId : AggregateId
	{
		public RepositoryContentChangedEvent(TModelId modelId)
			: base(modelId)
		{
		}
	}
}
