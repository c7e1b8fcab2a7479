/*
 * Turns DP-gram configuration commands into events on one event stream keyed by
 * DpGramConfigurationId.UniqueId, and feeds the read models registered on that stream. The
 * constructor creates and initializes the stream with null-valued default events and a reset
 * event. It then registers the configuration read model, registers the symbol read model and
 * pushes a null symbol-type event for the latter. Each typed Process overload maps one command to
 * one event with the command's transaction id and payload. The two generic overloads throw, and
 * InitializedFromProvider turns true once an InitializationCompletedCommand arrives.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.DpGramConfigurationModel.Interface.Commands;
using IxbeVel.Oae.DpGramConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.DpGramConfigurationModel
{
    /// <summary>
    /// The configuration model
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class DpGramConfigurationModel : ICommandModel<DpGramConfigurationId, IDomainCommand<DpGramConfigurationId>>,
        ICommandModel<DpGramConfigurationId, DpGraphPlotPositionCommand>,
        ICommandModel<DpGramConfigurationId, DpGraphNormativeDataCommand>,
        ICommandModel<DpGramConfigurationId, DpGraphOverlayCommand>,
        ICommandModel<DpGramConfigurationId, DpCurveColorCommand>,
        ICommandModel<DpGramConfigurationId, DpCurveVisibilityCommand>,
        ICommandModel<DpGramConfigurationId, DpGraphDisplayDpCommand>,
        ICommandModel<DpGramConfigurationId, DpGramSymbolTypeCommand>,
        ICommandModel<DpGramConfigurationId, DpGraphHistoricCurveSelectionCommand>,
        ICommandModel<DpGramConfigurationId, InitializationCompletedCommand<DpGramConfigurationId>>,
        IDpGramConfigurationModel,
        IExpectsConfigurationProvider

    {
        /// <summary>
        /// Created once in the constructor; every read-model registration and every pushed event
        /// goes through this stream, so it must exist before anything else is set up.
        /// </summary>
        private readonly IEventStream<DpGramConfigurationId> _eventStream;

        /// <summary>
        /// The read model configuration
        /// </summary>
        private readonly DpGramConfigurationReadModel _dpGramConfiguration;

        /// <summary>
        /// The read model for the dp gram symbol configuration.
        /// </summary>
        private DpGramSymbolConfigurationReadModel _symbolConfigurationReadModel;

        /// <inheritdoc />
        public ConfigurationModelId ModelId => _dpGramConfiguration.Id;

        /// <inheritdoc />
        public IDpGramConfiguration DpGramConfiguration => _dpGramConfiguration;

        /// <inheritdoc />
        public IDpGramSymbolConfiguration SymbolConfiguration => _symbolConfigurationReadModel;
        
        /// <inheritdoc />
        public IConfiguration<ViewSettingsCategory> Configuration => _dpGramConfiguration;

        /// <summary>
        /// Initializes the configuration instance and initalizes the internal sub-read model
        /// </summary>
        /// <param name="logger">The logger instance</param>
        /// <param name="eventStreamFactory">The factory for creating event streams</param>
        public DpGramConfigurationModel(IObjectFactory<IEventStream<DpGramConfigurationId>> eventStreamFactory, ILogger logger)
        {
            // The stream has to be created before the read models are built, because
            // RegisterReadModel and the symbol setup both call into it.
            _eventStream = eventStreamFactory.CreateInstance();
            // The default events carry null payloads for every setting except the symbol type,
            // which is pushed separately in InitializeSymbolConfigurationReadModel.
            _eventStream.Initialize(DpGramConfigurationId.UniqueId, GetInitializeDpGramConfigurationReadModelEvents(), new ResetEvent<DpGramConfigurationId>(DpGramConfigurationId.UniqueId));

            // Uses the same fixed unique id as the stream, so ModelId always reports
            // DpGramConfigurationId.UniqueId.
            _dpGramConfiguration = new DpGramConfigurationReadModel(DpGramConfigurationId.UniqueId, logger);
            RegisterReadModel(_dpGramConfiguration);

            // Runs last because it pushes an event onto the already initialized stream.
            InitializeSymbolConfigurationReadModel();
        }

        /// <summary>
        /// Initializes the read model for the DP-gram symbols. Populates it with initial values.
        /// </summary>
        private void InitializeSymbolConfigurationReadModel()
        {
            // A new transaction id is made here because no command supplies one during
            // construction.
            var transaction = new TransactionId();
            _symbolConfigurationReadModel = new DpGramSymbolConfigurationReadModel(DpGramConfigurationId.UniqueId);
            // The model is registered before the push below, so it is already attached to the
            // stream when the null symbol-type event is pushed.
            RegisterReadModel(_symbolConfigurationReadModel);

            // push initial values
            _eventStream.Push(transaction, new DpGramSymbolTypeUpdatedEvent(DpGramConfigurationId.UniqueId, null));
        }

        /// <inheritdoc />
        public void RegisterReadModel(IQueryModel<IEvent<DpGramConfigurationId>> model)
        {
            // Both read models built in the constructor go through here, and the method is public,
            // so more models can be attached to the same stream later.
            _eventStream.RegisterQueryModel(model);
        }

        /// <inheritdoc />
        public void Process(IDomainCommand<DpGramConfigurationId> cmd)
        {
            // Fallback for any domain command without a typed overload; it fails with the
            // command's string form instead of ignoring it.
            throw new InvalidOperationException($"Unknown command {cmd}");
        }
        
        /// <inheritdoc />
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            // Commands addressed by a ConfigurationModelId are rejected the same way.
            throw new InvalidOperationException($"Unknown command {cmd}");
        }

        /// <inheritdoc />
        public void Process(DpGraphPlotPositionCommand cmd)
        {
            // Every typed handler ignores any id the command may carry and always targets
            // DpGramConfigurationId.UniqueId, reusing the command's transaction id.
            _eventStream.Push(cmd.TransactionId, new DpGraphPlotPositionUpdatedEvent(DpGramConfigurationId.UniqueId, cmd.DpPlotPosition));
        }

        /// <inheritdoc />
        public void Process(DpGraphOverlayCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpGraphOverlayDataUpdatedEvent(DpGramConfigurationId.UniqueId, cmd.OverlayConfiguration));
        }

        /// <inheritdoc />
        public void Process(DpGraphNormativeDataCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpGraphNormativeDataUpdatedEvent(DpGramConfigurationId.UniqueId, cmd.NormativeData));
        }

        /// <inheritdoc />
        public void Process(DpCurveColorCommand cmd)
        {
            // The whole color set from the command is passed on in one event; no merging with
            // earlier colors happens here.
            _eventStream.Push(cmd.TransactionId, new DpCurveColorChangedEvent(DpGramConfigurationId.UniqueId, cmd.CurveColors));
        }

        /// <inheritdoc />
        public void Process(DpGraphDisplayDpCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpGraphDisplayDpUpdatedEvent(DpGramConfigurationId.UniqueId, cmd.DisplayDp));
        }

        /// <inheritdoc />
        public void Process(DpCurveVisibilityCommand cmd)
        {
            // Left and right visibility travel together in one event, matching the two-argument
            // default event in the initialization list.
            _eventStream.Push(cmd.TransactionId, new DpCurveVisibilityChangedEvent(DpGramConfigurationId.UniqueId, cmd.CurveVisibilityLeft, cmd.CurveVisibilityRight));
        }

        /// <inheritdoc />
        public void Process(DpGramSymbolTypeCommand cmd)
        {
            // Uses the same event type as the null symbol-type event pushed during construction.
            _eventStream.Push(cmd.TransactionId, new DpGramSymbolTypeUpdatedEvent(DpGramConfigurationId.UniqueId, cmd.SymbolType));
        }

        /// <inheritdoc />
        public void Process(DpGraphHistoricCurveSelectionCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId, new DpHistoricCurveSelectionChangedEvent(DpGramConfigurationId.UniqueId, cmd.CurveSelection));
        }

        /// <summary>
        /// Returns full information of all events which are required for successfully initilize the complete configuration read model.
        /// </summary>
        /// <returns>All default values (here are any empty event because in this case the state should be empty) of the read model configuration.</returns>
        private List<IEvent<DpGramConfigurationId>> GetInitializeDpGramConfigurationReadModelEvents()
        {
            // Holds seven events, one per setting, each with a null payload; the symbol-type event
            // is left out of this list.
            return new List<IEvent<DpGramConfigurationId>>
            {
                new DpGraphPlotPositionUpdatedEvent(DpGramConfigurationId.UniqueId, null),
                new DpGraphNormativeDataUpdatedEvent(DpGramConfigurationId.UniqueId, null),
                new DpGraphOverlayDataUpdatedEvent(DpGramConfigurationId.UniqueId, null),
                new DpGraphDisplayDpUpdatedEvent(DpGramConfigurationId.UniqueId, null),
                new DpCurveColorChangedEvent(DpGramConfigurationId.UniqueId, null),
                new DpCurveVisibilityChangedEvent(DpGramConfigurationId.UniqueId, null, null),
                new DpHistoricCurveSelectionChangedEvent(DpGramConfigurationId.UniqueId, null),

            };
        }
        /// <summary>
        /// Starts false and is never reset in this class; only an InitializationCompletedCommand
        /// changes it.
        /// </summary>
        public bool InitializedFromProvider { get; private set; }

        /// <summary>
        /// The command's content is not read; its arrival alone marks the model as filled from the
        /// provider.
        /// </summary>
        public void Process(InitializationCompletedCommand<DpGramConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }
    }
}
