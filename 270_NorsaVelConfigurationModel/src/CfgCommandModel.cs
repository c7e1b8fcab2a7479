/*
 * Base class for a configuration command model that owns one event stream for its id. Subclasses
 * handle commands and emit events through StreamPush. The stream passes those events to the read
 * model given at construction, and also to any query models or remote receivers registered later.
 * That same read model is exposed as Configuration.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace NorsaVel.ConfigurationModel
{
    public abstract class CfgCommandModel<TModelId, TReadModel, TCategory> : ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICommandModel<TModelId, InitializationCompletedCommand<TModelId>>,
        IConfigurationModel<TCategory>, ICompositionDependency, IExpectsConfigurationProvider where TModelId : ConfigurationModelId where TReadModel : IQueryModel<IEvent<TModelId>>, IConfiguration<TCategory> where TCategory : ConfigurationCategory
    {
        protected IEventStream<TModelId> EventStream;
        private TModelId _modelId;
        public virtual bool InitializedFromProvider
        {
            get;
            private set;
        }

        private readonly TReadModel _readModel;

        public CfgCommandModel(TModelId id, IObjectFactory<IEventStream<TModelId>> eventStreamFactory, TReadModel readModel)
        {
            _modelId = id;
            _readModel = readModel;
            // Each instance gets its own stream from the factory. The stream is initialized with
            // an empty history and a ResetEvent for this id before the read model is attached.
            EventStream = eventStreamFactory.CreateInstance();
            EventStream.Initialize(id, new IEvent<TModelId>[] { }, new ResetEvent<TModelId>(id));
            EventStream.RegisterQueryModel(_readModel);
        }

        public void RegisterReadModel(IQueryModel<IEvent<TModelId>> queryModel)
        {
            EventStream.RegisterQueryModel(queryModel);
        }

        public void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver)
        {
            EventStream.ReqisterRemoteStream(remoteStreamReceiver);
        }

        protected void StreamPush(TransactionId transActionId, IEvent<TModelId> ev)
        {
            // The single event is wrapped in a one-element array, so it is pushed as one batch
            // under the given transaction.
            EventStream.Push(transActionId, new[] { ev });
        }

        public virtual void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            // Default for commands that a subclass does not handle; any command reaching this
            // method throws.
            throw new System.InvalidOperationException("Unknown command " + cmd);
        }

        public virtual ConfigurationModelId ModelId => _modelId;

        public virtual IConfiguration<TCategory> Configuration => _readModel;

        public virtual void Process(InitializationCompletedCommand<TModelId> cmd)
        {
            // Only sets the flag. Its setter is private and nothing here clears it, so once true
            // it stays true.
            InitializedFromProvider = true;
        }
    }
}
