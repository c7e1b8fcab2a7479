/*
 * Three layered controller interfaces expose the current selection: untyped as AggregateId, then
 * as the typed model id, then as the read model itself.
 */
namespace NorsaVel.DataModel.Interface
{
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	public interface IModelController
	{
		AggregateId SelectedAggregateId { get; }
	}

	public interface IModelController<TModelId>
		: IModelController
		where TModelId : AggregateId
	{
		TModelId SelectedModelId { get; }
	}

	public interface IModelController<TModelId, TIReadModel>
		: IModelController<TModelId>
		where TModelId : AggregateId
	{
		TIReadModel SelectedModel { get; }
	}
}
