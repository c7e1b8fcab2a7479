using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace NorsaVel.ConfigurationModel.Interface
{
    /// <summary>
    /// A configuration command model as the repositories keep it: its own read model, and the
    /// registration of further read models and of remote streams on its event stream.
    /// </summary>
    public interface ICfgCommandModel<TModelId, TIReadModel, TCategory>
        where TModelId : ConfigurationModelId
        where TCategory : ConfigurationCategory
    {
        TIReadModel DefaultReadModel { get; }

        void RegisterReadModel(IQueryModel<IEvent<TModelId>> queryModel);

        void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver);
    }
}
