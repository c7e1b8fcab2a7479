/*
 * Local repository that holds one command model per id. Each model is fetched from the
 * configuration repository on first request and kept in a dictionary. Commands received remotely
 * are dispatched to the model for their AggregateId, and remote event receivers are attached to
 * that model's stream. This makes this process the source of events rather than a consumer of
 * them.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.ConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace NorsaVel.ConfigurationModel
{
    public class CfgModelRepositoryImpl<TModelId, TICmdModel, TIReadModel, TCategory> : ICfgModelRepository<TModelId, TICmdModel, TIReadModel, TCategory>,
        IGlobalSingletonDependency
        where TModelId : ConfigurationModelId
        where TICmdModel : ICfgCommandModel<TModelId, TIReadModel, TCategory>, ICommandModel<TModelId, IDomainCommand<TModelId>>
        where TCategory : ConfigurationCategory
    {
        private readonly IObjectFactory<IEventStream<TModelId>> _streamFactory;
        /// <summary>
        /// Keys are added once and never removed. A null model returned by the configuration
        /// repository is stored as well.
        /// </summary>
        private readonly Dictionary<TModelId, TICmdModel > _models= new Dictionary<TModelId, TICmdModel>();
        private IConfigurationRepository<TCategory> _configurationRepository;

        public CfgModelRepositoryImpl(IConfigurationRepository<TCategory> configurationRepository, IObjectFactory<IEventStream<TModelId>> streamFactory)
        {
            _configurationRepository = configurationRepository;
            _streamFactory = streamFactory;
        }

        public TICmdModel GetCommandModel(TModelId modelId)
        {
            if (!_models.ContainsKey(modelId))
            {
                CreateModel(modelId);
            }
            // A null entry stays in the dictionary, so every later request for that id also throws
            // here.
            if (_models[modelId] != null)
            {
                return (TICmdModel)(_models[modelId]);
            }
            throw new System.InvalidOperationException("The " + typeof(TICmdModel) + " for this ID is null: " + modelId);
        }

        public TIReadModel GetReadModel(TModelId id)
        {
            if (!_models.ContainsKey(id))
            {
                CreateModel(id);
            }
            return _models[id].DefaultReadModel;
        }

        ICommandModel<TModelId, IDomainCommand<TModelId>> ICommandModelRepository<TModelId>.GetCommandModel(TModelId modelId)
        {
            var commandModelProxy = GetCommandModel(modelId);
            return (ICommandModel<TModelId, IDomainCommand<TModelId>>)commandModelProxy;
        }

        public void HandleRemoteStreamEvents(RemoteStreamEvents<TModelId> remoteStreamEvents)
        {
            throw new System.InvalidOperationException("This repository is the origin of events, and should not receive remoteStreamEvents");
        }

        public void ProcessRemoteCommand(IDomainCommand<TModelId> cmd)
        {
            // The dynamic argument makes overload resolution for Process happen at runtime, using
            // the command's actual type rather than IDomainCommand<TModelId>.
            GetCommandModel(cmd.AggregateId).Process((dynamic)cmd);
        }

        public void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver)
        {
            if (!_models.ContainsKey(remoteStreamReceiver.ModelId))
            {
                CreateModel(remoteStreamReceiver.ModelId);
            }
            // The model is created on demand here too, so a receiver can subscribe before any
            // command or read for that id.
            _models[remoteStreamReceiver.ModelId].RegisterRemoteStream(remoteStreamReceiver);
        }

        TIReadModel CreateModel(TModelId id)
        {
            if (!_models.ContainsKey(id))
            {
                var stream = _streamFactory.CreateInstance();
                InitializeStream(id, stream);

                // The model instance comes from the configuration repository and is cast to
                // TICmdModel. A non-null result of another type makes this cast throw.
                TICmdModel cmdModel = (TICmdModel) _configurationRepository.GetConfigurationModel(id);
                AddToModels(id, cmdModel);
            }
            return _models[id].DefaultReadModel;
        }

        private void AddToModels(TModelId id, TICmdModel cmdModel)
        {
            // The guard keeps Add from throwing when the id is already present.
            if (!_models.ContainsKey(id))
            {
                _models.Add(id, cmdModel);
            }
        }

        private void InitializeStream(TModelId id, IEventStream<TModelId> stream)
        {
            stream.Initialize(id, new IEvent<TModelId>[] {}, new ResetEvent<TModelId>(id));
        }
    }
}
