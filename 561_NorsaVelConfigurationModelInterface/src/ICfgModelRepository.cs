using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace NorsaVel.ConfigurationModel.Interface
{
    /// <summary>
    /// Repository of configuration models, local (the origin of the events) or a proxy of a
    /// remote model server; commands reach a model through GetCommandModel.
    /// </summary>
    public interface ICfgModelRepository<TModelId, TICmdModel, TIReadModel, TCategory> : ICommandModelRepository<TModelId>
        where TModelId : ConfigurationModelId
        where TCategory : ConfigurationCategory
    {
        TIReadModel GetReadModel(TModelId id);

        void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver);

        void HandleRemoteStreamEvents(RemoteStreamEvents<TModelId> remoteStreamEvents);

        /// <summary>
        /// The command comes from a remote caller instead of a local one.
        /// </summary>
        void ProcessRemoteCommand(IDomainCommand<TModelId> cmd);
    }
}
