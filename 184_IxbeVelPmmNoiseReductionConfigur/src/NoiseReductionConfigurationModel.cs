/*
 * Holds the noise-reduction view settings as an event-sourced model: commands become update events
 * pushed onto one event stream, and a read model registered on that stream serves as the resulting
 * configuration. The constructor creates and initializes the stream, then registers the read model
 * and pushes one event per setting with null values, all under a single transaction. Each typed
 * Process overload maps one command's payload to its event, while the two generic overloads throw.
 * InitializationCompletedCommand only sets a flag and pushes nothing.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.NoiseReductionConfigurationModel
{
    /// <summary>
    /// The repository in this document fetches a configuration model by
    /// NoiseReductionConfigurationId.UniqueId and casts it to the generic command model interface
    /// this class implements.
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class NoiseReductionConfigurationModel :
        ICommandModel<NoiseReductionConfigurationId, IDomainCommand<NoiseReductionConfigurationId>>,
        ICommandModel<NoiseReductionConfigurationId, ScaleConfigurationCommand<NoiseReductionConfigurationId>>,
        ICommandModel<NoiseReductionConfigurationId, OverlaySelectionCommand<NoiseReductionConfigurationId>>,
        ICommandModel<NoiseReductionConfigurationId, RangeConfigurationCommand<NoiseReductionConfigurationId>>,
        ICommandModel<NoiseReductionConfigurationId, FittingModeCommand<NoiseReductionConfigurationId>>,
        ICommandModel<NoiseReductionConfigurationId, CurveColorCommand<NoiseReductionConfigurationId>>,
        ICommandModel<NoiseReductionConfigurationId, CurveVisibilityCommand<NoiseReductionConfigurationId>>,
        ICommandModel<NoiseReductionConfigurationId, CurveStyleCommand<NoiseReductionConfigurationId>>,
        ICommandModel<NoiseReductionConfigurationId, InitializationCompletedCommand<NoiseReductionConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>,
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency,
        IExpectsConfigurationProvider
    {
        /// <summary>
        /// Not readonly because InitializeReadModel assigns it; ModelId and Configuration read it,
        /// so they rely on the constructor having run that method.
        /// </summary>
        private NoiseReductionConfigurationReadModel _readModel;
        /// <summary>
        /// One stream for all settings; every push goes here with the caller's transaction id.
        /// </summary>
        private readonly IEventStream<NoiseReductionConfigurationId> _eventStream;

        public NoiseReductionConfigurationModel(IObjectFactory<IEventStream<NoiseReductionConfigurationId>> eventStreamFactory)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            // Initialized with the fixed unique id, an empty event history and a ResetEvent,
            // before any read model is registered.
            _eventStream.Initialize(
                NoiseReductionConfigurationId.UniqueId,
                new IEvent<NoiseReductionConfigurationId>[0],
                new ResetEvent<NoiseReductionConfigurationId>(NoiseReductionConfigurationId.UniqueId));

            // Must follow Initialize, since it registers on the stream and pushes events onto it.
            InitializeReadModel();
        }

        private void InitializeReadModel()
        {
            // One transaction id shared by all seven default pushes.
            var transactionId = new TransactionId();
            _readModel = new NoiseReductionConfigurationReadModel(NoiseReductionConfigurationId.UniqueId);
            // Registration comes before the pushes, so the read model is already on the stream
            // when the default events are pushed.
            RegisterReadModel(_readModel);
            // Each default event carries null for its setting.
            PushScaleConfigurationEvent(NoiseReductionConfigurationId.UniqueId, transactionId, null);
            PushOverlayDefinitionEvent(NoiseReductionConfigurationId.UniqueId, transactionId, null);
            PushRangeDefinitionEvent(NoiseReductionConfigurationId.UniqueId, transactionId, null);
            PushFittingModeEvent(NoiseReductionConfigurationId.UniqueId, transactionId, null);
            PushCurveColorEvent(NoiseReductionConfigurationId.UniqueId, transactionId, null);
            // Visibility has two values, left and right, and both start as null.
            PushCurveVisibilityEvent(NoiseReductionConfigurationId.UniqueId, transactionId, null, null);
            PushCurveStyleEvent(NoiseReductionConfigurationId.UniqueId, transactionId, null);
        }

        public void RegisterReadModel(IQueryModel<IEvent<NoiseReductionConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

        /// <summary>
        /// The id comes from the read model rather than the stream.
        /// </summary>
        public ConfigurationModelId ModelId { get { return _readModel.Id; } }
        public IConfiguration<ViewSettingsCategory> Configuration { get { return _readModel; } }

        /// <summary>
        /// Reached when a command is dispatched through the generic interface; it always throws,
        /// naming the command in the message.
        /// </summary>
        public void Process(IDomainCommand<NoiseReductionConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// The ConfigurationModelId side accepts no commands: every one throws.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Each typed overload forwards the command's aggregate id, transaction id and payload to
        /// its push helper, so the event keeps the caller's transaction.
        /// </summary>
        public void Process(ScaleConfigurationCommand<NoiseReductionConfigurationId> cmd)
        {
            PushScaleConfigurationEvent(cmd.AggregateId, cmd.TransactionId, cmd.Scale);
        }

        public void Process(OverlaySelectionCommand<NoiseReductionConfigurationId> cmd)
        {
            PushOverlayDefinitionEvent(cmd.AggregateId, cmd.TransactionId, cmd.OverlayConfiguration);
        }

        public void Process(RangeConfigurationCommand<NoiseReductionConfigurationId> cmd)
        {
            PushRangeDefinitionEvent(cmd.AggregateId, cmd.TransactionId, cmd.RangeConfiguration);
        }

        public void Process(FittingModeCommand<NoiseReductionConfigurationId> cmd)
        {
            PushFittingModeEvent(cmd.AggregateId, cmd.TransactionId, cmd.FittingMode);
        }

        public void Process(CurveColorCommand<NoiseReductionConfigurationId> cmd)
        {
            PushCurveColorEvent(cmd.AggregateId, cmd.TransactionId, cmd.CurveColors);
        }

        public void Process(CurveVisibilityCommand<NoiseReductionConfigurationId> cmd)
        {
            // Left and right visibility travel together in a single event.
            PushCurveVisibilityEvent(cmd.AggregateId, cmd.TransactionId, cmd.CuverVisibilityLeft, cmd.CurveVisibilityRight);
        }

        public void Process(CurveStyleCommand<NoiseReductionConfigurationId> cmd)
        {
            PushCurveStyleEvent(cmd.AggregateId, cmd.TransactionId, cmd.CurveStyle);
        }

        /// <summary>
        /// Records only that provider initialization finished; no event is pushed, so the read
        /// model is not told.
        /// </summary>
        public void Process(InitializationCompletedCommand<NoiseReductionConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }

        /// <summary>
        /// False until an InitializationCompletedCommand is processed; nothing in this class sets
        /// it back.
        /// </summary>
        public bool InitializedFromProvider { get; private set; }

        /// <summary>
        /// Each push helper wraps one value in its event for the given aggregate id and pushes it
        /// on the shared stream; null values pass through unchanged, as the constructor's defaults
        /// show.
        /// </summary>
        private void PushOverlayDefinitionEvent(NoiseReductionConfigurationId aggregateId, TransactionId transactionId, OverlayDefinition overlay)
        {
            _eventStream.Push(transactionId, new OverlayConfigurationUpdatedEvent<NoiseReductionConfigurationId>(aggregateId, overlay));
        }

        private void PushRangeDefinitionEvent(NoiseReductionConfigurationId aggregateId, TransactionId transactionId, RangeDefinition rangeDefinition)
        {
            _eventStream.Push(transactionId, new RangeConfigurationUpdatedEvent<NoiseReductionConfigurationId>(aggregateId, rangeDefinition));
        }

        private void PushScaleConfigurationEvent(NoiseReductionConfigurationId id, TransactionId transactionId, Scale? scale)
        {
            _eventStream.Push(transactionId, new ScaleConfigurationUpdatedEvent<NoiseReductionConfigurationId>(id, scale));
        }

        private void PushFittingModeEvent(NoiseReductionConfigurationId aggregateId, TransactionId transactionId, FittingMode? fittingMode)
        {
            _eventStream.Push(transactionId, new FittingModeUpdatedEvent<NoiseReductionConfigurationId>(aggregateId, fittingMode));
        }

        private void PushCurveVisibilityEvent(NoiseReductionConfigurationId aggregateId, TransactionId transactionId, ICurveVisibility curveVisibilityLeft, ICurveVisibility curveVisibilityRight)
        {
            _eventStream.Push(transactionId, new CurveVisibilityChangedEvent<NoiseReductionConfigurationId>(aggregateId, curveVisibilityLeft, curveVisibilityRight));
        }

        private void PushCurveStyleEvent(NoiseReductionConfigurationId aggregateId, TransactionId transactionId, CurveStyle? curveStyle)
        {
            _eventStream.Push(transactionId, new CurveStyleChangedEvent<NoiseReductionConfigurationId>(aggregateId, curveStyle));
        }

        private void PushCurveColorEvent(NoiseReductionConfigurationId aggregateId, TransactionId transactionId, ICurveColors curveColors)
        {
            _eventStream.Push(transactionId, new CurveColorChangedEvent<NoiseReductionConfigurationId>(aggregateId, curveColors));
        }
    }
}
