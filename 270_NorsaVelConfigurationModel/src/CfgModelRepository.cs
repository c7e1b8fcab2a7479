/*
 * Abstract configuration model repository that decides once, at construction, whether models for
 * TModelId live in this process or on a remote server, and then delegates every operation to the
 * chosen inner repository. In local mode it wraps a CfgModelRepositoryImpl. In remote mode it
 * wraps a CfgModelRepositoryProxy, which calls the server's queue and receives events on this
 * process's own call queue. Subclasses only supply CreateReadModel, which the proxy uses to build
 * read models that remote events keep up to date.
 */
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.ConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface;

namespace NorsaVel.ConfigurationModel
{
    public abstract class CfgModelRepository<TModelId, TICmdModel, TIReadModel, TCategory> : ICfgModelRepository<TModelId, TICmdModel, TIReadModel, TCategory>,
        IGlobalSingletonDependency
        where TModelId : ConfigurationModelId
        where TICmdModel : ICfgCommandModel<TModelId, TIReadModel, TCategory>, ICommandModel<TModelId, IDomainCommand<TModelId>>
        where TIReadModel : IQueryModel<IEvent<TModelId>>
        where TCategory : ConfigurationCategory
    {
        /// <summary>
        /// Set in the constructor and never replaced, so the local or remote choice holds for the
        /// object's whole lifetime.
        /// </summary>
        private ICfgModelRepository<TModelId, TICmdModel, TIReadModel, TCategory>  _repository;
        private IConfigurationRepository<TCategory> _configurationRepository;

        protected abstract TIReadModel CreateReadModel(TModelId id);

        protected CfgModelRepository(ILazyResolve lazyResolver, IConfigurationRepository<TCategory> configurationRepository, IObjectFactory<IEventStream<TModelId>> streamFactory, IMessenger messenger)
        {
            _configurationRepository = configurationRepository;
            // TryResolve makes the configuration optional. When none is registered, or it marks
            // TModelId as local, models are created in this process.
            var cfgModelConfiguration = lazyResolver.TryResolve<IConfigurationModelConfiguration>();
            if (cfgModelConfiguration==null ||  cfgModelConfiguration.IsLocal<TModelId>())
            {
                _repository = new CfgModelRepositoryImpl<TModelId, TICmdModel, TIReadModel, TCategory>(_configurationRepository, streamFactory);
            } else
            {
                // The client sends calls to the remote location. The server's CallQueue is handed
                // to the proxy as the queue where remote stream events are delivered back.
                var remoteCallClient = lazyResolver.Resolve<IRemoteCallClient>();
                var rebusRemoteCallServer = lazyResolver.Resolve<IRebusRemoteCallServer>();
                var remoteLocation = cfgModelConfiguration.GetRemoteLocation<TModelId>();
                // The remote interface type comes from a RegisterTypeAttribute on the concrete
                // subclass whose RegisteredType is an ICfgModelRepository with these type
                // arguments. The subclass must carry one: with none, FirstOrDefault yields null
                // and reading RegisteredType below throws.
                var modelRepositoryIfType = GetType().GetCustomAttributes(typeof(RegisterTypeAttribute), false)
                    .Where(x => x is RegisterTypeAttribute && typeof(ICfgModelRepository<TModelId, TICmdModel, TIReadModel, TCategory>).IsAssignableFrom(((RegisterTypeAttribute)x).RegisteredType)).FirstOrDefault();
                // CreateReadModel is passed as a delegate; the proxy invokes it later, once per
                // model id.
                _repository = new CfgModelRepositoryProxy<TModelId, TICmdModel, TIReadModel, TCategory>(remoteLocation, remoteCallClient, rebusRemoteCallServer.CallQueue, ((RegisterTypeAttribute) modelRepositoryIfType).RegisteredType, streamFactory, CreateReadModel);
            }
        }

        ICommandModel<TModelId, IDomainCommand<TModelId>> ICommandModelRepository<TModelId>.GetCommandModel(TModelId modelId)
        {
            return _repository.GetCommandModel(modelId);
        }

        public TIReadModel GetReadModel(TModelId id)
        {
            return _repository.GetReadModel(id);
        }

        public void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver)
        {
            _repository.RegisterRemoteStream(remoteStreamReceiver);
        }
        public void HandleRemoteStreamEvents(RemoteStreamEvents<TModelId> remoteStreamEvents)
        {
            _repository.HandleRemoteStreamEvents(remoteStreamEvents);
        }

        public void ProcessRemoteCommand(IDomainCommand<TModelId> cmd)
        {
            _repository.ProcessRemoteCommand(cmd);
        }
    }
}
