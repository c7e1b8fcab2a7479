/*
 * Holds the free-style view settings as an event-sourced configuration model. Each typed command
 * becomes one matching event, which is pushed onto a single event stream. A read model registered
 * on that stream is what callers see through Configuration and ModelId. The constructor prepares
 * the stream, builds and registers the read model, and then pushes null-valued events for nine
 * settings under one transaction; curve style is not among them. The two generic command overloads
 * throw, and the initialization-completed command only sets a flag.
 */
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Pmm.FreeStyleConfigurationModel
{
    /// <summary>
    /// Registered for dependency injection as the view-settings configuration model. Each
    /// ICommandModel interface in the list contributes one Process overload. The two IDomainCommand
    /// overloads throw, so reaching either of them is an error.
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class FreeStyleConfigurationModel : 
        ICommandModel<FreeStyleConfigurationId, IDomainCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, ScaleConfigurationCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, OverlaySelectionCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, RangeConfigurationCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, CompressionRatioCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, FittingModeCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, CurveColorCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, CurveVisibilityCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, F2BCommand>,
        ICommandModel<FreeStyleConfigurationId, CurveStyleCommand<FreeStyleConfigurationId>>,
        ICommandModel<FreeStyleConfigurationId, FrequencyWeightingUpdatedCommand>,
        ICommandModel<FreeStyleConfigurationId, InitializationCompletedCommand<FreeStyleConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>, 
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency,
        IExpectsConfigurationProvider
    {
        /// <summary>
        /// Assigned once in InitializeReadModel during construction. It backs both ModelId and
        /// Configuration, so those getters reflect whatever events the stream has delivered to it.
        /// </summary>
        private FreeStyleConfigurationReadModel _readModel;

        /// <summary>
        /// One stream serves the whole aggregate. Every Push helper writes to it, and
        /// RegisterReadModel attaches query models to it.
        /// </summary>
        private IEventStream<FreeStyleConfigurationId> _eventStream;

        /// <summary>
        /// Comes from the read model, which is built with FreeStyleConfigurationId.UniqueId.
        /// </summary>
        public ConfigurationModelId ModelId => _readModel.Id;

        public IConfiguration<ViewSettingsCategory> Configuration => _readModel;

        public FreeStyleConfigurationModel(IObjectFactory<IEventStream<FreeStyleConfigurationId>> eventStreamFactory)
        {
            _eventStream = eventStreamFactory.CreateInstance();

            // The stream is initialized with the unique id, an empty event history and a reset
            // event. This has to happen before InitializeReadModel, which registers on the stream
            // and pushes to it.
            _eventStream.Initialize(FreeStyleConfigurationId.UniqueId,
                                    new IEvent<FreeStyleConfigurationId>[0],
                                    new ResetEvent<FreeStyleConfigurationId>(FreeStyleConfigurationId.UniqueId));
            InitializeReadModel();
        }


        private void InitializeReadModel()
        {
            // A single transaction id is shared by all nine initial pushes, so they are grouped as
            // one transaction rather than nine.
            var transactionId = new TransactionId();
            _readModel = new FreeStyleConfigurationReadModel(FreeStyleConfigurationId.UniqueId);

            // Registration comes before the first push, so the read model is attached by the time
            // the initial events are pushed.
            RegisterReadModel(_readModel);

            // Passing null for each value records the setting as present but unset. Commands
            // replace these values later.
            PushScaleConfigurationEvent(FreeStyleConfigurationId.UniqueId, transactionId, null);
            PushOverlayDefinitionEvent(FreeStyleConfigurationId.UniqueId, transactionId, null);
            PushRangeDefinitionEvent(FreeStyleConfigurationId.UniqueId, transactionId, null);
            PushCompressionRatioEvent(FreeStyleConfigurationId.UniqueId, transactionId, null);
            PushFittingModeEvent(FreeStyleConfigurationId.UniqueId, transactionId, null);
            PushF2BEvent(FreeStyleConfigurationId.UniqueId, transactionId, null);
            PushFrequencyWeightingUpdatedEvent(FreeStyleConfigurationId.UniqueId, transactionId, null);
            PushCurveColorEvent(FreeStyleConfigurationId.UniqueId, transactionId, null);
            // Both the left and right visibility are null here.
            PushCurveVisibilityEvent(FreeStyleConfigurationId.UniqueId, transactionId, null, null);
        }

        /// <summary>
        /// Public, so further query models can be attached to the same stream beyond the read model
        /// registered at construction.
        /// </summary>
        public void RegisterReadModel(IQueryModel<IEvent<FreeStyleConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

        /// <summary>
        /// Each Process handler forwards the command's own aggregate id and transaction id. The
        /// resulting event therefore lands under the caller's transaction, not the one used at
        /// initialization.
        /// </summary>
        public void Process(ScaleConfigurationCommand<FreeStyleConfigurationId> cmd)
        {
            PushScaleConfigurationEvent(cmd.AggregateId, cmd.TransactionId, cmd.Scale);
        }

        public void Process(OverlaySelectionCommand<FreeStyleConfigurationId> cmd)
        {
            PushOverlayDefinitionEvent(cmd.AggregateId, cmd.TransactionId, cmd.OverlayConfiguration);
        }

        public void Process(RangeConfigurationCommand<FreeStyleConfigurationId> cmd)
        {
            PushRangeDefinitionEvent(cmd.AggregateId, cmd.TransactionId, cmd.RangeConfiguration);
        }

        public void Process(CompressionRatioCommand<FreeStyleConfigurationId> cmd)
        {
            PushCompressionRatioEvent(cmd.AggregateId, cmd.TransactionId, cmd.CompressionRatio);
        }

        public void Process(FittingModeCommand<FreeStyleConfigurationId> cmd)
        {
            PushFittingModeEvent(cmd.AggregateId, cmd.TransactionId, cmd.FittingMode);
        }

        public void Process(CurveColorCommand<FreeStyleConfigurationId> cmd)
        {
            PushCurveColorEvent(cmd.AggregateId, cmd.TransactionId, cmd.CurveColors);
        }

        public void Process(CurveVisibilityCommand<FreeStyleConfigurationId> cmd)
        {
            // The left and right visibilities travel together in one event, taken from
            // CuverVisibilityLeft and CurveVisibilityRight.
            PushCurveVisibilityEvent(cmd.AggregateId, cmd.TransactionId, cmd.CuverVisibilityLeft, cmd.CurveVisibilityRight);
        }

        public void Process(F2BCommand cmd)
        {
            PushF2BEvent(cmd.AggregateId, cmd.TransactionId, cmd.F2B);
        }
        public void Process(FrequencyWeightingUpdatedCommand cmd)
        {
            PushFrequencyWeightingUpdatedEvent(cmd.AggregateId, cmd.TransactionId, cmd.FrequencyWeighting);
        }

        /// <summary>
        /// Only the flag changes here. No event is pushed, so the read model is not touched by this
        /// command.
        /// </summary>
        public void Process(InitializationCompletedCommand<FreeStyleConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }

        /// <summary>
        /// This is the only Push helper not called from InitializeReadModel, so curve style gets an
        /// event only when a CurveStyleCommand arrives.
        /// </summary>
        private void PushCurveStyleEvent(FreeStyleConfigurationId aggregateId,
               TransactionId transactionId,
               CurveStyle curveStyle)
        {
            _eventStream.Push(transactionId,
                new IEvent<FreeStyleConfigurationId>[] { new CurveStyleChangedEvent<FreeStyleConfigurationId>(aggregateId,
                                                                                                             curveStyle)});
        }

        public void Process(CurveStyleCommand<FreeStyleConfigurationId> cmd)
        {
            PushCurveStyleEvent(cmd.AggregateId, cmd.TransactionId, cmd.CurveStyle);
        }

        /// <summary>
        /// Starts false and becomes true once an InitializationCompletedCommand is processed.
        /// Nothing in this class sets it back to false.
        /// </summary>
        public bool InitializedFromProvider
        {
            get; private set;
        }

        public void Process(IDomainCommand<FreeStyleConfigurationId> cmd)
        {
            // The message is built by concatenating the command, so it shows the command's
            // ToString output.
            throw new System.InvalidOperationException("Unknown command " + cmd);
        }

        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            // This is the catch-all for commands addressed by ConfigurationModelId, which gets the
            // same treatment as unknown free-style commands.
            throw new System.InvalidOperationException("Unknown command " + cmd);
        }

        private void PushOverlayDefinitionEvent(FreeStyleConfigurationId aggregateId,
                                                TransactionId transactionId,
                                                OverlayDefinition overlay)
        {
            // Like every Push helper, this wraps exactly one event in a single-element array and
            // pushes it under the given transaction. The value inside may be null.
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new OverlayConfigurationUpdatedEvent<FreeStyleConfigurationId>(aggregateId,
                                                                                                                              overlay)});
        }


        private void PushRangeDefinitionEvent(FreeStyleConfigurationId aggregateId,
                                               TransactionId transactionId,
                                               RangeDefinition rangeDefinition)
        {
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new RangeConfigurationUpdatedEvent<FreeStyleConfigurationId>(aggregateId,
                                                                                                                                   rangeDefinition)});
        }


        /// <summary>
        /// The Scale value is nullable, which lets initialization push an unset scale.
        /// </summary>
        private void PushScaleConfigurationEvent(FreeStyleConfigurationId id,
                                           TransactionId transactionId,
                                           Scale? scale)
        {
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new ScaleConfigurationUpdatedEvent<FreeStyleConfigurationId>(id, 
                                                                                                                                       scale) });
        }


        private void PushCompressionRatioEvent(FreeStyleConfigurationId id,
                          TransactionId transactionId,
                          CompressionRatioResolution? compressionRatio)
        {
            // The nullable resolution lets initialization push an unset compression ratio.
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new CompressionRatioEvent<FreeStyleConfigurationId>(id,
                                                                                                                              compressionRatio) });
        }

        private void PushFittingModeEvent(FreeStyleConfigurationId aggregateId,
                                          TransactionId transactionId,
                                          FittingMode? fittingMode)
        {
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new FittingModeUpdatedEvent<FreeStyleConfigurationId>(aggregateId,
                                                                                                                                  fittingMode)});
        }


        private void PushF2BEvent(FreeStyleConfigurationId aggregateId,
                                          TransactionId transactionId,
                                          bool? f2B)
        {
            // F2BEvent is the one event here without the aggregate type parameter, and it carries
            // a nullable bool.
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new F2BEvent(aggregateId,
                                                                                    f2B) });
        }


        private void PushFrequencyWeightingUpdatedEvent(FreeStyleConfigurationId aggregateId,
                                  TransactionId transactionId,
                                  FrequencyWeighting? frequencyWeighting)
        {
            // FrequencyWeightingUpdatedEvent is likewise non-generic and carries a nullable
            // weighting.
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new FrequencyWeightingUpdatedEvent(aggregateId,
                                                                                                          frequencyWeighting) });
        }


        private void PushCurveVisibilityEvent(FreeStyleConfigurationId aggregateId, 
                                                 TransactionId transactionId,
                                                 ICurveVisibility curveVisibilityLeft,
                                                 ICurveVisibility curveVisibilityRight)
        {
            // One event carries both sides, so a change to either side re-sends the pair.
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new CurveVisibilityChangedEvent<FreeStyleConfigurationId>(aggregateId,
                                                                                                                                  curveVisibilityLeft,
                                                                                                                                  curveVisibilityRight)});
        }


        private void PushCurveColorEvent(FreeStyleConfigurationId aggregateId,
                    TransactionId transactionId,
                    ICurveColors curveColors)
        {
            // The curve colors are pushed as a single ICurveColors value, which is null during
            // initialization.
            _eventStream.Push(transactionId,
                              new IEvent<FreeStyleConfigurationId>[] { new CurveColorChangedEvent<FreeStyleConfigurationId>(aggregateId,
                                                                                                                              curveColors)});
        }
    }
}
