namespace NorsaVel.DataModel.Interface
{
	using System.Collections.Generic;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	public interface IModelRepository<TModelId, TDataId, TIReadModel>
		where TModelId : AggregateId
	{
		TIReadModel CreateNew(TDataId dataId);

		TIReadModel GetReadModel(TModelId id);

		/// <summary>
		/// This returns false instead of throwing when no model has this id.
		/// </summary>
		bool TryGet(TModelId id, out TIReadModel model);
		
		/// <summary>
		/// The dictionary maps data ids to model ids, so each data id is listed once at most.
		/// </summary>
		IDictionary<TDataId, TModelId> GetDescriptors();
	}

	public interface IModelRepository<TModelId, TDataId, TICmdModel, TIReadModel>
		: IModelRepository<TModelId, TDataId, TIReadModel>
		where TModelId : AggregateId
	{
		/// <summary>
		/// Commands go to the command model, and read models are queried separately.
		/// </summary>
		TICmdModel GetCommandModel(TModelId id);

		/// <summary>
		/// Put the model with a certain id in edit state
		///  (and start capturing all its events)
		/// </summary>
		/// <param name="id">The id.</param>
		bool OpenForEditing(TModelId id);

		/// <summary>
		/// Stop capturing events
		/// </summary>
		/// <param name="id">The id.</param>
		bool EndEditing(TModelId id);

        void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver);

		void HandleRemoteStreamEvents(RemoteStreamEvents<TModelId> remoteStreamEvents);

		/// <summary>
		/// The command comes from a remote stream instead of a local caller.
		/// </summary>
		void ProcessRemoteCommand(IDomainCommand<TModelId> cmd);
	}
}
