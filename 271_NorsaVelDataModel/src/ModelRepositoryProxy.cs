/*
 * Stands in locally for a model repository that runs elsewhere and is reached by synchronous
 * remote calls naming its methods as strings. For each model id it keeps a local read model and
 * event stream. When a read model is created, a RemoteStreamReceiver is registered remotely so
 * that the server's events come back through HandleRemoteStreamEvents and are pushed into the
 * local stream that feeds the read model. A data-id to model-id descriptor cache is refreshed on
 * each GetDescriptors call. Commands go through CommandModelProxy, which forwards them to the
 * remote ProcessRemoteCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;

namespace NorsaVel.DataModel
{
    internal class ModelRepositoryProxy<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem> :
        IModelRepository<TModelId, TDataId, TICmdModel, TIReadModel>,
        IModelRepository<TModelId, TDataId, TIReadModel>,
        ICommandModelRepository<TModelId>,
        IGlobalSingletonDependency
        where TModelId : AggregateId
        where TICmdModel : ICommandModelAccess<TModelId, TDataId, TIReadModel, TIDataItem>, ICommandModel<TModelId, IDomainCommand<TModelId>>
        where TIReadModel : class, IReadModel<TModelId, TDataId, TIDataItem>
        where TIDataItem : class
    {
        private readonly IObjectFactory<IEventStream<TModelId>> _streamFactory;
        private readonly ILogger _log;
        private readonly IProxyMessenger _messenger;
        /// <summary>
        /// Null until the first GetDescriptors call; each call replaces it wholesale.
        /// </summary>
        private  IDictionary<TDataId, TModelId> _descriptorCache;
        /// <summary>
        /// Kept in step with _streams: entries are added together, rolled back together, removed
        /// together and cleared together.
        /// </summary>
        private readonly Dictionary<TModelId, TIReadModel> _readModels = new Dictionary<TModelId, TIReadModel>();
        private readonly Dictionary<TModelId, IEventStream<TModelId>> _streams = new Dictionary<TModelId, IEventStream<TModelId>>();
        private readonly IRemoteCallClient _remoteCallClient;
        /// <summary>
        /// Queue the remote repository listens on for calls.
        /// </summary>
        private readonly string _modelServerInputQueue;
        private Type _modelRepositoryIfType;
        private readonly Func<TModelId, ILogger, TIReadModel> _createReadModel;
        /// <summary>
        /// Queue on which remote stream events are delivered back to this proxy.
        /// </summary>
        private readonly string _eventReceiveQueue;
        internal ModelRepositoryProxy(
            string eventServerInputQueue, IRemoteCallClient remoteCallClient, string eventReceiveQueue,
            Type modelRepositoryIfType, 
            IObjectFactory<IEventStream<TModelId>> streamFactory, 
            IProxyMessenger messenger, 
            ILogger log, Func<TModelId, ILogger, TIReadModel> createReadModel)
        {
            _createReadModel = createReadModel;
            _streamFactory = streamFactory;
            _messenger = messenger;
            _log = log;
            _modelServerInputQueue = eventServerInputQueue;
            _remoteCallClient = remoteCallClient;
            _eventReceiveQueue = eventReceiveQueue;
            _modelRepositoryIfType = modelRepositoryIfType;
            // Both subscriptions go through the proxy messenger, which carries notifications from
            // the remote side.
            _messenger.Register<StorageResetEvent<TModelId>>(this, HandleEvent);
            _messenger.Register<StorageUpdatedEvent<TModelId>>(this, HandleEvent);
        }

        /// <summary>
        /// If the data id already maps to a model, that model is returned and nothing new is
        /// created remotely.
        /// </summary>
        public TIReadModel CreateNew(TDataId dataId)
        {
            return GetOrCreateReadModel(dataId);
        }

        private TIReadModel GetOrCreateReadModel(TDataId dataId)
        {
            var modelId = GetOrCreateModelId(dataId);
            return GetOrCreateReadModel(modelId);
        }

        /// <summary>
        /// An unknown model id is built locally without checking the descriptors first.
        /// </summary>
        private TIReadModel GetOrCreateReadModel(TModelId modelId)
        {
            if (_readModels.ContainsKey(modelId))
            {
                return _readModels[modelId];
            }
            return CreateReadModel(modelId, _log);
        }

        private TModelId GetOrCreateModelId(TDataId dataId)
        {
            var modelId = default(TModelId);
            
            // A cache hit avoids any remote call; a null cache counts as a miss.
            if (_descriptorCache?.ContainsKey(dataId) ?? false)
            {
                modelId = _descriptorCache[dataId];
            }
            else
            {
                // The return value of the remote CreateNew is not read; the new model id is
                // learned by refetching the descriptors, and a data id that is still absent ends
                // in InvalidOperationException.
                _remoteCallClient.CallSync(_modelServerInputQueue, _modelRepositoryIfType, "CreateNew", dataId);
                GetDescriptors();
                if (!GetDescriptors().ContainsKey(dataId))
                {
                    throw new InvalidOperationException("Creation of datamodel failed");
                }

                modelId = _descriptorCache[dataId];
            }
            return modelId;
        }

        /// <summary>
        /// Callers pass methodName explicitly, so the message names the remote method rather than
        /// the calling one.
        /// </summary>
        private Exception CreateException(RemoteResponse response, [CallerMemberName] string methodName = "")
        {
            if (response.Exception != null)
            {
                return new InvalidOperationException(
                    $"ModelRepositoryProxy:  {_modelRepositoryIfType}.{methodName} threw the exception {response.Exception}", response.Exception);
            }
            return new InvalidOperationException(
                $"ModelRepositoryProxy:  {_modelRepositoryIfType}.{methodName} returned the response : {response.RemoteCallStatus}");
        }

        public void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteReceiver)
        {
            throw new NotSupportedException("You cannot register a remote stream on another remote stream");
        }

        /// <summary>
        /// The local entries are added before the remote registration; if registration throws, both
        /// are removed and the exception is rethrown, so a later request tries again from scratch.
        /// </summary>
        private TIReadModel CreateReadModel(TModelId modelId, ILogger logger)
        {
            var returnValue = _createReadModel(modelId, logger);
            _readModels.Add(modelId, returnValue);
            var eventStream = _streamFactory.CreateInstance();
            // The stream starts with no history and a ResetEvent, so the read model starts empty
            // and fills from the remote events.
            eventStream.Initialize(modelId, new List<IEvent<TModelId>>(), new ResetEvent<TModelId>(modelId));
            eventStream.RegisterQueryModel(returnValue);
            _streams.Add(modelId, eventStream);
            // Tells the server to deliver this model's events to _eventReceiveQueue by calling
            // HandleRemoteStreamEvents.
            var receiver = new RemoteStreamReceiver<TModelId>(modelId, _eventReceiveQueue, _modelRepositoryIfType, "HandleRemoteStreamEvents");
            try
            {
                Call<Void>("RegisterRemoteStream", receiver);
            }
            catch
            {
                _readModels.Remove(modelId);
                _streams.Remove(modelId);
                throw;
            }
            return returnValue;
        }

        public void HandleRemoteStreamEvents(RemoteStreamEvents<TModelId> remoteStreamEvents)
        {
            // Events for a model that was never created locally are rejected.
            if (!_readModels.ContainsKey(remoteStreamEvents.ModelId))
            {
                throw new InvalidOperationException("Unknown model id");
            }
            
            var stream = _streams[remoteStreamEvents.ModelId];
            
            stream.Push(remoteStreamEvents.TransactionId, remoteStreamEvents.Events.ToArray());
        }

        public void ProcessRemoteCommand(IDomainCommand<TModelId> cmd)
        {
            throw new NotSupportedException("A proxy does not support remote commands. Only the 'real' implementation does.");
        }

        /// <summary>
        /// Only a Completed status returns a value; every other status throws. The Void type
        /// answers calls that have no return value, and other results are cast directly, so a
        /// mismatched T fails at the cast.
        /// </summary>
        private T Call<T>(string methodName, params object[] args)
        {
            var response = _remoteCallClient.CallSync(_modelServerInputQueue, _modelRepositoryIfType, methodName, args);
            if (response.RemoteCallStatus == RemoteCallStatus.Completed)
            {
                if (typeof(T) == typeof(Void))
                {
                    return (T)(object)new Void();
                }
                return (T)response.ReturnValue;
            }
            throw CreateException(response, methodName);
        }

        public TIReadModel GetReadModel(TModelId id)
        {
            return GetOrCreateReadModel(id);
        }

        /// <summary>
        /// The typed command model is not available through the proxy; the explicit
        /// ICommandModelRepository implementation below is the way to send commands.
        /// </summary>
        public TICmdModel GetCommandModel(TModelId modelId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Local models are checked first. Otherwise the cached descriptors are checked, and only
        /// when they lack the id are descriptors fetched remotely before the model is built.
        /// </summary>
        public bool TryGet(TModelId id, out TIReadModel model)
        {
            model = default(TIReadModel);
            if (_readModels.ContainsKey(id))
            {
                model = _readModels[id];
                return true;
            }
            else if((_descriptorCache?.Values.Contains(id) ?? false) || GetDescriptors().Values.Contains(id))
            {
                model = CreateReadModel(id, _log);
                return true;
            }

            return false;
        }

        ICommandModel<TModelId, IDomainCommand<TModelId>> ICommandModelRepository<TModelId>.GetCommandModel(TModelId modelId)
        {
            // modelId is not used, so the same kind of proxy is returned for any id, each time as
            // a new instance.
            return new CommandModelProxy<TModelId>(_remoteCallClient, _modelServerInputQueue, _modelRepositoryIfType, "ProcessRemoteCommand");
        }

        private void HandleEvent(StorageResetEvent<TModelId> ev)
        {
            // Drops every local model and stream, so later requests rebuild them and register
            // again remotely; the descriptor cache is kept.
            _readModels.Clear();
            _streams.Clear();
        }
        private  void HandleEvent(StorageUpdatedEvent<TModelId> ev)
        {
        }
       


        public bool OpenForEditing(TModelId id)
        {
            // The remote side decides; its boolean is returned unchanged.
            return Call<bool>("OpenForEditing", id);
        }

        public bool EndEditing(TModelId id)
        {
            return Call<bool>("EndEditing", id);
        }

        /// <summary>
        /// Drops the local read model and stream of the id, so a later request rebuilds them.
        /// </summary>
        public void Destroy(TModelId id)
        {
            // Only local state is removed; no remote call is made.
            _readModels.Remove(id);
            _streams.Remove(id);
        }

        public IDictionary<TDataId, TModelId> GetDescriptors()
        {
           // Each call is a remote round trip.
           _descriptorCache = Call<IDictionary<TDataId, TModelId>>("GetDescriptors", null);
           return _descriptorCache;
        }
    }

    /// <summary>
    /// Forwards each command to a named method of the remote repository and turns any non-completed
    /// response into InvalidOperationException.
    /// </summary>
    internal class CommandModelProxy<TModelId> : ICommandModel<TModelId, IDomainCommand<TModelId>> where TModelId:AggregateId
    {
        private readonly IRemoteCallClient _remoteCallClient;
        private readonly string _modelServerInputQueue;
        private readonly Type _modelRepositoryIfType;
        private string _processCommandName;

        public CommandModelProxy(IRemoteCallClient remoteCallClient, string modelServerInputQueue, Type modelRepositoryIfType, string processCommandName)
        {
            _remoteCallClient = remoteCallClient;
            _modelServerInputQueue = modelServerInputQueue;
            _modelRepositoryIfType = modelRepositoryIfType;
            _processCommandName = processCommandName;
        }

        public void Process(IDomainCommand<TModelId> cmd)
        {
            Call<Void>(_processCommandName, cmd);
        }
        private T Call<T>(string methodName, params object[] args)
        {
            var response = _remoteCallClient.CallSync(_modelServerInputQueue, _modelRepositoryIfType, methodName, args);
            if (response.RemoteCallStatus == RemoteCallStatus.Completed)
            {
                if (typeof(T) == typeof(Void))
                {
                    return (T)(object)new Void();
                }
                return (T)response.ReturnValue;
            }
            throw CreateException(response, methodName);
        }
        
        private Exception CreateException(RemoteResponse response, [CallerMemberName] string methodName = "")
        {
            return new InvalidOperationException(
                $"CommandModelProxy:  {_modelRepositoryIfType}.{methodName} threw the exception {response.Exception}");
        }
    }

    /// <summary>
    /// Marker type for remote calls that return nothing, letting Call&lt;T&gt; be used for void
    /// methods.
    /// </summary>
    internal class Void
    {
    }
}
