/*
 * Accepts configuration commands for the DP-IO view and turns each one into an event on a single
 * event stream, whose state is held by the read model this class exposes. The constructor first
 * creates and initializes the stream with one null-payload event per setting kind plus a reset
 * event, then builds the read model and registers it with that stream. Each typed Process overload
 * copies the command's payload into the matching event and pushes it under the command's
 * transaction id. The generic IDomainCommand overloads reject whatever reaches them by throwing,
 * while the initialization-completed command only sets a flag.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.Events;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class DpIoConfigurationModel :
        ICommandModel<DpIoConfigurationId, IDomainCommand<DpIoConfigurationId>>,
        ICommandModel<DpIoConfigurationId, DpIoCurveColorCommand>,
        ICommandModel<DpIoConfigurationId, DpIoCurveVisibilityCommand>,
        ICommandModel<DpIoConfigurationId, DpIoDisplayDpCommand>,
        ICommandModel<DpIoConfigurationId, DpIoNormativeDataCommand>,
        ICommandModel<DpIoConfigurationId, DpIoOverlayCommand>,
        ICommandModel<DpIoConfigurationId, DpIoSymbolTypeCommand>,
        ICommandModel<DpIoConfigurationId, DpIoGraphSettingsCommand>,
        ICommandModel<DpIoConfigurationId, DpIoHistoricCurveSelectionCommand>,
        ICommandModel<DpIoConfigurationId, InitializationCompletedCommand<DpIoConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>,
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency,
        IDpIoConfigurationModel,
        IExpectsConfigurationProvider
    {
        /// <summary>
        /// The one stream for the fixed DpIoConfigurationId.UniqueId aggregate; every event this
        /// class produces is pushed here.
        /// </summary>
        private readonly IEventStream<DpIoConfigurationId> _eventStream;
        /// <summary>
        /// The single read model instance; ModelId, DpIoConfiguration and Configuration all return
        /// this same object through different interfaces.
        /// </summary>
        private readonly DpIoConfigurationReadModel _configurationReadModel;
        /// <summary>
        /// The model reports the read model's Id as its own, so both share one identifier.
        /// </summary>
        public ConfigurationModelId ModelId => _configurationReadModel.Id;
        public IDpIoConfiguration DpIoConfiguration => _configurationReadModel;
        public IConfiguration<ViewSettingsCategory> Configuration => _configurationReadModel;

        public DpIoConfigurationModel(IObjectFactory<IEventStream<DpIoConfigurationId>> eventStreamFactory,
            ILogger logger)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            // Initialize is called once, here, before any Process overload can push, and is given
            // both the seed events and a reset event for the same id.
            _eventStream.Initialize(DpIoConfigurationId.UniqueId, GetInitializeDpIoConfigurationReadModelEvents(),
                new ResetEvent<DpIoConfigurationId>(DpIoConfigurationId.UniqueId));

            _configurationReadModel = new DpIoConfigurationReadModel(DpIoConfigurationId.UniqueId);
            // Goes through RegisterReadModel, the same public method other query models can use to
            // attach to this stream.
            RegisterReadModel(_configurationReadModel);
        }

        public void RegisterReadModel(IQueryModel<IEvent<DpIoConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

        /// <summary>
        /// One event per setting kind, all with null payloads; the read model's handlers turn these
        /// into null properties, and the two-argument visibility event clears both ears at once.
        /// </summary>
        private IEnumerable<IEvent<DpIoConfigurationId>> GetInitializeDpIoConfigurationReadModelEvents()
        {
            return new List<IEvent<DpIoConfigurationId>>()
            {
                new DpIoCurveColorUpdatedEvent(DpIoConfigurationId.UniqueId, null),
                new DpIoCurveVisibilityChangedEvent(DpIoConfigurationId.UniqueId, null, null),
                new DpIoDisplayDpUpdatedEvent(DpIoConfigurationId.UniqueId, null),
                new DpIoNormativeDataUpdatedEvent(DpIoConfigurationId.UniqueId, null),
                new DpIoOverlayConfigurationUpdatedEvent(DpIoConfigurationId.UniqueId, null),
                new DpIoSymbolTypeUpdatedEvent(DpIoConfigurationId.UniqueId, null),
                new DpIoGraphSettingsUpdatedEvent(DpIoConfigurationId.UniqueId, null),
                new DpIoHistoricCurveSelectionChangedEvent(DpIoConfigurationId.UniqueId, null)
            };
        }

        /// <summary>
        /// Every typed overload follows one pattern: wrap the payload in the matching event for
        /// UniqueId and push it under cmd.TransactionId, with no validation, so a null payload is
        /// pushed as is.
        /// </summary>
        public void Process(DpIoCurveColorCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpIoCurveColorUpdatedEvent(DpIoConfigurationId.UniqueId, cmd.CurveColors));
        }

        public void Process(DpIoCurveVisibilityCommand cmd)
        {
            // Left and right visibility travel in one event, so both sides are replaced together
            // even when only one of them changed.
            _eventStream.Push(cmd.TransactionId, new DpIoCurveVisibilityChangedEvent(DpIoConfigurationId.UniqueId, cmd.CurveVisibilityLeft, cmd.CurveVisibilityRight));
        }

        public void Process(DpIoDisplayDpCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpIoDisplayDpUpdatedEvent(DpIoConfigurationId.UniqueId, cmd.DisplayDp));
        }

        public void Process(DpIoNormativeDataCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpIoNormativeDataUpdatedEvent(DpIoConfigurationId.UniqueId, cmd.NormativeData));
        }

        public void Process(DpIoOverlayCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpIoOverlayConfigurationUpdatedEvent(DpIoConfigurationId.UniqueId, cmd.OverlayConfiguration));
        }

        public void Process(DpIoSymbolTypeCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpIoSymbolTypeUpdatedEvent(DpIoConfigurationId.UniqueId, cmd.SymbolType));
        }

        public void Process(DpIoGraphSettingsCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpIoGraphSettingsUpdatedEvent(DpIoConfigurationId.UniqueId, cmd.GraphSettings));
        }

        public void Process(DpIoHistoricCurveSelectionCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpIoHistoricCurveSelectionChangedEvent(DpIoConfigurationId.UniqueId, cmd.CurveSelection));
        }

        #region Are only commands that are outside the scope for the DpIoConfigurationModel
        /// <summary>
        /// Reached when a command is handed over typed only as IDomainCommand; the exception
        /// message includes the command's ToString text.
        /// </summary>
        public void Process(IDomainCommand<DpIoConfigurationId> cmd)
        {
            throw new System.InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Same rejection for commands addressed by ConfigurationModelId.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new System.InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Has a public setter, so besides the initialization-completed command, outside code can
        /// also set or clear it.
        /// </summary>
        public bool InitializedFromProvider { get; set; }

        /// <summary>
        /// Pushes no event, so the read model is untouched and only the flag changes.
        /// </summary>
        public void Process(InitializationCompletedCommand<DpIoConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }

        #endregion
    }
}
