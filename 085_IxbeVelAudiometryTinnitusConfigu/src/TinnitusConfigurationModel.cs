using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface.Commands;
using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface.Event;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.TinnitusConfigurationModel.Interface
{
    /// <summary>
    /// Command model for the tinnitus view settings (the selected tinnitus test), kept as its speech sibling:
    /// every change is pushed as an event on one stream and applied by the read model.
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class TinnitusConfigurationModel : ICommandModel<TinnitusConfigurationId, IDomainCommand<TinnitusConfigurationId>>,
        ICommandModel<TinnitusConfigurationId, SelectedTinnitusTestCommand>,
        ICommandModel<TinnitusConfigurationId, InitializationCompletedCommand<TinnitusConfigurationId>>,
        ITinnitusConfigurationModel,
        IExpectsConfigurationProvider
    {
        private readonly IEventStream<TinnitusConfigurationId> _eventStream;
        private readonly TinnitusConfigurationReadModel _tinnitusConfiguration;

        public ConfigurationModelId ModelId { get { return _tinnitusConfiguration.Id; } }

        public ITinnitusConfiguration TinnitusConfiguration { get { return _tinnitusConfiguration; } }
        public IConfiguration<ViewSettingsCategory> Configuration { get { return _tinnitusConfiguration; } }

        public TinnitusConfigurationModel(IObjectFactory<IEventStream<TinnitusConfigurationId>> eventStreamFactory)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            _tinnitusConfiguration = new TinnitusConfigurationReadModel(TinnitusConfigurationId.UniqueId);

            // No test is selected until a command names one.
            _eventStream.Initialize(TinnitusConfigurationId.UniqueId,
                new IEvent<TinnitusConfigurationId>[] { new SelectedTinnitusTestUpdatedEvent(TinnitusConfigurationId.UniqueId, null) },
                new ResetEvent<TinnitusConfigurationId>(TinnitusConfigurationId.UniqueId));
            _eventStream.RegisterQueryModel(_tinnitusConfiguration);
        }

        public void RegisterReadModel(IQueryModel<IEvent<TinnitusConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

        /// <summary>
        /// Fallback for command types without a dedicated overload; always throws.
        /// </summary>
        public void Process(IDomainCommand<TinnitusConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd.ToString());
        }

        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd.ToString());
        }

        public void Process(SelectedTinnitusTestCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new SelectedTinnitusTestUpdatedEvent(cmd.AggregateId, cmd.SelectedTinnitusTestTimeStamp));
        }

        /// <summary>
        /// Set once the initialization-completed command arrives; never reset here.
        /// </summary>
        public bool InitializedFromProvider { get; private set; }

        public void Process(InitializationCompletedCommand<TinnitusConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }
    }

    /// <summary>
    /// Read model holding the tinnitus view settings, updated only by applying events from the stream.
    /// </summary>
    public class TinnitusConfigurationReadModel : ITinnitusConfiguration,
        IQueryModel<IEvent<TinnitusConfigurationId>>,
        IQueryModel<SelectedTinnitusTestUpdatedEvent>
    {
        public TinnitusConfigurationId Id { get; private set; }

        public DateTime? SelectedTinnitusTestTimeStamp { get; private set; }

        public TinnitusConfigurationReadModel(TinnitusConfigurationId id)
        {
            Id = id;
        }

        /// <summary>
        /// Catch-all for events this model does not track; intentionally ignored.
        /// </summary>
        public void Process(IEvent<TinnitusConfigurationId> ev) { }

        public void Process(SelectedTinnitusTestUpdatedEvent ev)
        {
            SelectedTinnitusTestTimeStamp = ev.SelectedTinnitusTestTimeStamp;
        }

        /// <summary>
        /// Reset does nothing, so values persist until overwritten by later events.
        /// </summary>
        public void Reset()
        {
        }
    }

    /// <summary>
    /// Gives the command processor the one tinnitus configuration model, as the speech configuration's
    /// repository does.
    /// </summary>
    [RegisterType(typeof(ICommandModelRepository<TinnitusConfigurationId>))]
    public class TinnitusConfigurationModelRepository : ICommandModelRepository<TinnitusConfigurationId>, IGlobalSingletonDependency
    {
        private readonly ICommandModel<TinnitusConfigurationId, IDomainCommand<TinnitusConfigurationId>> _tinnitusConfigurationModel;

        public TinnitusConfigurationModelRepository(IConfigurationRepository<ViewSettingsCategory> configurationRepository)
        {
            _tinnitusConfigurationModel = (ICommandModel<TinnitusConfigurationId, IDomainCommand<TinnitusConfigurationId>>)configurationRepository.GetConfigurationModel(TinnitusConfigurationId.UniqueId);
        }

        /// <summary>
        /// The id is ignored; only one tinnitus configuration aggregate exists.
        /// </summary>
        public ICommandModel<TinnitusConfigurationId, IDomainCommand<TinnitusConfigurationId>> GetCommandModel(TinnitusConfigurationId aggregateId)
        {
            return _tinnitusConfigurationModel;
        }
    }
}
