/*
 * Command-side access to a model that accepts generic domain, open-for-edit and storage-update
 * commands keyed by one model id type, and registers query models and remote stream receivers.
 */
namespace NorsaVel.DataModel.Interface
{
	using NorsaVel.DataStorage.Interface;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	public interface ICommandModelAccess<TModelId, TDataId, TIReadModel, TIDataItem>
		: ICommandModel<TModelId, IDomainCommand<TModelId>>
			, ICommandModel<TModelId, OpenForEditCommand<TModelId>>
			, ICommandModel<TModelId, DataUpdatedInDataStorageCommand<TModelId, TDataId, TIDataItem>>
		where TModelId : AggregateId
	{
		TIReadModel DefaultReadModel { get; }

		void RegisterReadModel(IQueryModel<IEvent<TModelId>> queryModel);

		void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver);
	}
}
