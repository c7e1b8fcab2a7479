/*
 * Holds the single speech configuration aggregate as an event-sourced command model: commands
 * become events pushed onto one event stream, and the registered read models update themselves
 * from those events. The constructor builds the stream and the main read model. It initializes the
 * stream with a normative-data event and a reset event, registers the read model, then pushes
 * startup data, SDT row sorting and the symbol definitions, all under one transaction.
 * Registration has to come before these pushes so the read models see them. The public getters
 * expose only the read models, so callers change state through Process.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Commands;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using IxbeVel.Audiometry.SpeechConfigurationModel.Symbol;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Audiometry.SpeechConfigurationModel
{
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class SpeechConfigurationModel : ICommandModel<SpeechConfigurationId, IDomainCommand<SpeechConfigurationId>>,
        ICommandModel<SpeechConfigurationId, SpeechTestConfigurationCommand>,
        ICommandModel<SpeechConfigurationId, SymbolConfigurationCommand>,
        ICommandModel<SpeechConfigurationId, SpeechGraphNormativeDataCommand>,
        ICommandModel<SpeechConfigurationId, RowSortingCommand>,
        ICommandModel<SpeechConfigurationId, InitializationCompletedCommand<SpeechConfigurationId>>, 
        IConfigurationModel<ViewSettingsCategory>, 
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency, 
        ISpeechConfigurationModel,
        IExpectsConfigurationProvider
    {

        /// <summary>
        /// Created per model from the injected factory; every command handler and read-model
        /// registration goes through this stream.
        /// </summary>
        private IEventStream<SpeechConfigurationId> _eventStream;
        private SpeechConfigurationReadModel _speechConfiguration;
        /// <summary>
        /// Created once in the constructor and passed with every speech test configuration update,
        /// so commands cannot replace it; the read model stores a Clone of it.
        /// </summary>
        private SpeechAmbientNoiseConfiguration _ambientNoiseConfiguration;
        private SpeechSymbolReadModel _symbolConfiguration;

        /// <summary>
        /// Reports the id of the main read model, which the constructor sets to
        /// SpeechConfigurationId.UniqueId.
        /// </summary>
        public ConfigurationModelId ModelId { get { return _speechConfiguration.Id; } }

        public ISpeechConfiguration SpeechConfiguration  {  get { return _speechConfiguration; }  }
        public IConfiguration<ViewSettingsCategory> Configuration  {   get { return _speechConfiguration; }   }
        public ISpeechSymbolConfiguration SymbolConfiguration { get { return _symbolConfiguration; }  }

        public SpeechConfigurationModel(IObjectFactory<IEventStream<SpeechConfigurationId>> eventStreamFactory)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            _speechConfiguration = new SpeechConfigurationReadModel(SpeechConfigurationId.UniqueId);

            // One transaction id groups all the startup pushes, including the symbol definitions
            // pushed by InitializeSymbolConfigurationReadModel.
            TransactionId transactionId = new TransactionId();
            _ambientNoiseConfiguration = new SpeechAmbientNoiseConfiguration();

            // The initial event list holds a normative-data update whose axis flag and both curves
            // are null, and the reset event is handed over alongside it.
            _eventStream.Initialize(SpeechConfigurationId.UniqueId, 
                new IEvent<SpeechConfigurationId>[] { new SpeechGraphNormativeDataUpdatedEvent(SpeechConfigurationId.UniqueId, null, null, null) },
                new ResetEvent<SpeechConfigurationId>(SpeechConfigurationId.UniqueId));

            // Must precede the pushes below, otherwise this read model would miss the startup
            // legends, ambient noise and sorting.
            _eventStream.RegisterQueryModel(_speechConfiguration);
            // Legends start as null; ambient noise starts as the freshly created default
            // configuration.
            _eventStream.Push(transactionId, new SpeechConfigurationDataUpdatedEvent(SpeechConfigurationId.UniqueId, null, _ambientNoiseConfiguration));
            _eventStream.Push(transactionId, new RowSortingChangedEvent(SpeechConfigurationId.UniqueId,RowSortingType.SDT));

            // Runs last, after the main read model is in place, and reuses the startup
            // transaction.
            InitializeSymbolConfigurationReadModel(transactionId);
        }

        public void RegisterReadModel(IQueryModel<IEvent<SpeechConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

        /// <summary>
        /// Catch-all for commands without a typed overload below: they are rejected with
        /// InvalidOperationException carrying the command's ToString text.
        /// </summary>
        public void Process(IDomainCommand<SpeechConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd.ToString());
        }

        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd.ToString());
        }

        public void Process(SpeechTestConfigurationCommand cmd)
        {
            // Only the legends come from the command; the ambient noise part is always the model's
            // own instance.
            _eventStream.Push(cmd.TransactionId, new SpeechConfigurationDataUpdatedEvent(cmd.AggregateId, cmd.SpeechLegends, _ambientNoiseConfiguration));
        }

        public void Process(SymbolConfigurationCommand cmd)
        {
            // Tagged SymbolSource.Default, so the symbol read model overwrites its default
            // definitions and leaves the file-system set alone.
            _eventStream.Push(cmd.TransactionId, new SymbolConfigurationUpdatedEvent(cmd.AggregateId, cmd.SpeechSymbols, SymbolSource.Default));
        }

        public void Process(SpeechGraphNormativeDataCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, 
                new SpeechGraphNormativeDataUpdatedEvent(cmd.AggregateId,  cmd.ShowNormalizedGraphAxis, cmd.NormDataCurve1, cmd.NormDataCurve2));
        }

        public void Process(RowSortingCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new RowSortingChangedEvent(cmd.AggregateId, cmd.Sorting));
        }

        /// <summary>
        /// False until an InitializationCompletedCommand arrives; nothing here sets it back.
        /// </summary>
        public bool InitializedFromProvider { get; private set; }

        public void Process(InitializationCompletedCommand<SpeechConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }

        /// <summary>
        /// Creates and registers the symbol read model, then loads definitions from the embedded
        /// XML through SymbolXmlReader and pushes them; if reading throws, the constructor fails
        /// with that exception.
        /// </summary>
        private void InitializeSymbolConfigurationReadModel(TransactionId transactionId)
        {
            _symbolConfiguration = new SpeechSymbolReadModel(SpeechConfigurationId.UniqueId);
            RegisterReadModel(_symbolConfiguration);
            SpeechSymbolDefinitions speechSymbolDefinitions = new SymbolXmlReader().Read();
            _eventStream.Push(transactionId, new SymbolConfigurationUpdatedEvent(SpeechConfigurationId.UniqueId, speechSymbolDefinitions));
        }
    }
}
