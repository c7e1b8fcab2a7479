/*
 * Client repository for models hosted in another process. Commands go out through a new
 * CfgCommandModelProxy per request, which targets the server's ProcessRemoteCommand. Read models
 * are built locally on first request, each with its own event stream, and the server is asked
 * through RegisterRemoteStream to send that model's events to _eventReceiveQueue. Incoming batches
 * arrive through HandleRemoteStreamEvents and are pushed into the matching stream, which updates
 * the read model. The two dictionaries share keys because entries are added together and removed
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.ConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;

namespace NorsaVel.ConfigurationModel
{
    public class CfgModelRepositoryProxy<TModelId, TICmdModel, TIReadModel, TCategory> : ICfgModelRepository<TModelId, TICmdModel, TIReadModel, TCategory>,
        IGlobalSingletonDependency
        where TModelId : ConfigurationModelId
        where TIReadModel : IQueryModel<IEvent<TModelId>>
        where TCategory : ConfigurationCategory
    {
        private readonly IObjectFactory<IEventStream<TModelId>> _streamFactory;
        private readonly IRemoteCallClient _remoteCallClient;
        /// <summary>
        /// Queue of the server that hosts the models; every outgoing call is sent here.
        /// </summary>
        readonly string _modelServerInputQueue;
        Type _modelRepositoryIfType;
        /// <summary>
        /// Queue in this process where the server delivers event batches. It travels to the server
        /// inside each RemoteStreamReceiver.
        /// </summary>
        private readonly string _eventReceiveQueue;
        /// <summary>
        /// Builds an empty read model for an id; supplied by the owning repository.
        /// </summary>
        private readonly Func<TModelId, TIReadModel> _createReadModel;
        private readonly Dictionary<TModelId, TIReadModel> _readModels = new Dictionary<TModelId, TIReadModel>();
        private readonly Dictionary<TModelId, IEventStream<TModelId>> _streams = new Dictionary<TModelId, IEventStream<TModelId>>();

        public CfgModelRepositoryProxy(string eventServerInputQueue, IRemoteCallClient remoteCallClient, string eventReceiveQueue, Type modelRepositoryIfType,
            IObjectFactory<IEventStream<TModelId>> streamFactory, Func<TModelId, TIReadModel> createReadModel) 
        {
            _createReadModel = createReadModel;
            _streamFactory = streamFactory;
            _modelServerInputQueue = eventServerInputQueue;
            _remoteCallClient = remoteCallClient;
            _eventReceiveQueue = eventReceiveQueue;
            _modelRepositoryIfType = modelRepositoryIfType;
        }

        ICommandModel<TModelId, IDomainCommand<TModelId>> ICommandModelRepository<TModelId>.GetCommandModel(TModelId aggregateId)
        {
            // A new proxy is returned on each call and nothing is cached. The proxy calls
            // ProcessRemoteCommand on the server, where the local repository dispatches the
            // command.
            return new CfgCommandModelProxy<TModelId>(_remoteCallClient, _modelServerInputQueue, _modelRepositoryIfType, nameof(ProcessRemoteCommand));
        }

        public void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver)
        {
            // This class only consumes streams, so it cannot be the source that another process
            // subscribes to.
            throw new NotSupportedException("You cannot register a remote stream on another remote stream");
        }

        public void ProcessRemoteCommand(IDomainCommand<TModelId> cmd)
        {
            throw new NotSupportedException("A proxy does not support remote commands. Only the 'real' implementation does.");
        }

        public TIReadModel GetReadModel(TModelId id)
        {
            return GetOrCreateReadModel(id);
        }

        TIReadModel GetOrCreateReadModel(TModelId modelId)
        {
            // Once created, a read model is reused for that id; only the first request triggers
            // the remote subscription.
            if (_readModels.ContainsKey(modelId))
            {
                return _readModels[modelId];
            }
            return CreateReadModel(modelId);
        }

        /// <summary>
        /// Order matters. The read model and stream are registered locally before subscribing, so
        /// any events the server sends right after RegisterRemoteStream find a stream in _streams.
        /// If the remote call fails, the local entries are removed so a later request for the
        /// id subscribes again.
        /// </summary>
        TIReadModel CreateReadModel(TModelId modelId)
        {
            var readModel = _createReadModel(modelId);
            _readModels.Add(modelId, readModel);

            var stream = _streamFactory.CreateInstance();
            stream.Initialize(modelId, new List<IEvent<TModelId>>(), new ResetEvent<TModelId>(modelId));
            stream.RegisterQueryModel(readModel);

            _streams.Add(modelId, stream);

            // The receiver tells the server where to send events and which method to call:
            // HandleRemoteStreamEvents on this interface type, through the local receive queue.
            var receiver = new RemoteStreamReceiver<TModelId>(modelId, _eventReceiveQueue, _modelRepositoryIfType, nameof(HandleRemoteStreamEvents));

            try
            {
                Call<Void>(nameof(RegisterRemoteStream), receiver);
            }
            catch
            {
                _readModels.Remove(modelId);
                _streams.Remove(modelId);
                throw;
            }

            return readModel;
        }

        private T Call<T>(string methodName, params object[] args)
        {
            var resp = _remoteCallClient.CallSync(_modelServerInputQueue, _modelRepositoryIfType, methodName, args);
            if (resp.RemoteCallStatus == RemoteCallStatus.Success)
            {
                var t = typeof(T);
                if (t == typeof(Void))
                {
                    // A void remote method has no return value, so a fresh Void instance is
                    // returned instead of casting ReturnValue.
                    return (T)(object)new Void();
                }

                return (T)resp.ReturnValue;
            }
            // Any non-success status throws, and the message carries the remote exception text.
            throw CreateException(resp, methodName);
        }

        private Exception CreateException(RemoteResponse response, [CallerMemberName] string methodName = "")
        {
            return new InvalidOperationException($"CommandModelProxy:  {_modelRepositoryIfType}.{methodName} threw the exception {response.Exception}");
        }

        public void HandleRemoteStreamEvents(RemoteStreamEvents<TModelId> remoteStreamEvents)
        {
            // Checking _readModels is enough for the _streams lookup below, because both
            // dictionaries hold the same keys.
            if (!_readModels.ContainsKey(remoteStreamEvents.ModelId))
            {
                throw new InvalidOperationException("Unknown model id");
            }

            // The whole batch is pushed in one call, under the transaction id the server sent.
            _streams[remoteStreamEvents.ModelId].Push(remoteStreamEvents.TransactionId, remoteStreamEvents.Events.ToArray());
        }
   }
}
