/*
 * Keeps one view-settings configuration, keyed by RecdConfigurationId.UniqueId, as an event
 * stream. The constructor first initializes the stream, then registers a private state model and a
 * read model, and then pushes a data-updated event with a null overlay. Overlay selection, curve
 * colour and curve style commands each become one matching event, pushed with the command's
 * transaction id. The registered read model is exposed as Configuration, and the general
 * IDomainCommand overloads throw instead of handling anything.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RecdConfigurationModel.Interface;
using IxbeVel.Pmm.RecdConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.RecdConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RecdConfigurationModel
{
    /// <summary>
    /// Registered in the container as IConfigurationModel&lt;ViewSettingsCategory&gt;; each
    /// ICommandModel interface pairs one command type with one Process overload below.
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class RecdConfigurationModel :
        ICommandModel<RecdConfigurationId, IDomainCommand<RecdConfigurationId>>,
        ICommandModel<RecdConfigurationId, RecdOverlaySelectionCommand>,
        ICommandModel<RecdConfigurationId, CurveColorCommand<RecdConfigurationId>>,
        ICommandModel<RecdConfigurationId, InitializationCompletedCommand<RecdConfigurationId>>,
        ICommandModel<RecdConfigurationId, CurveStyleCommand<RecdConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>,
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency,
        IExpectsConfigurationProvider
    {
        /// <summary>
        /// Created once per instance from the injected factory; every push and every read-model
        /// registration in this class goes through this stream.
        /// </summary>
        private IEventStream<RecdConfigurationId> _eventStream;
        private IApplicationDataConfiguration _dataConfiguration;
        private RecdConfigurationReadModel _recdConfiguration;
        private RecdConfigurationState _recdConfigurationState;

        /// <summary>
        /// Converts the read model's RecdConfigurationId to ConfigurationModelId; the repository
        /// looks this model up by the same converted UniqueId.
        /// </summary>
        public ConfigurationModelId ModelId => _recdConfiguration.Id;

        public IConfiguration<ViewSettingsCategory> Configuration => _recdConfiguration;

        public RecdConfigurationModel(IObjectFactory<IEventStream<RecdConfigurationId>> eventStreamFactory,
            IApplicationDataConfiguration dataConfiguration)
        {
            _dataConfiguration = dataConfiguration;
            _eventStream = eventStreamFactory.CreateInstance();
            // Initialized with no prior events and a ResetEvent for UniqueId, before any model is
            // registered or any event is pushed.
            _eventStream.Initialize(RecdConfigurationId.UniqueId, Array.Empty<IEvent<RecdConfigurationId>>(),
                new ResetEvent<RecdConfigurationId>(RecdConfigurationId.UniqueId));
            // A fresh transaction id is used only for the initial data-updated push.
            TransactionId transactionId = new TransactionId();
            _recdConfigurationState = new RecdConfigurationState();
            // The state model is registered before the read model, so it precedes it in
            // registration order.
            _eventStream.RegisterQueryModel(_recdConfigurationState);
            InitializeToneGeneralConfigurationReadModel(transactionId);
        }

        /// <summary>
        /// Each call creates and registers a new read model and pushes an event with a null
        /// overlay, so OverlayConfiguration starts out null; Configuration and ModelId then refer
        /// to the new instance.
        /// </summary>
        public void InitializeToneGeneralConfigurationReadModel(TransactionId transactionId)
        {
            _recdConfiguration = new RecdConfigurationReadModel(RecdConfigurationId.UniqueId);
            _eventStream.RegisterQueryModel(_recdConfiguration);
            _eventStream.Push(transactionId,
                new RecdConfigurationDataUpdatedEvent(RecdConfigurationId.UniqueId, null));
        }

        /// <summary>
        /// Lets other components attach their own query models to this same stream.
        /// </summary>
        public void RegisterReadModel(IQueryModel<IEvent<RecdConfigurationId>> model)
        {
            _eventStream.RegisterQueryModel(model);
        }

        /// <summary>
        /// The command's overlay replaces the stored one as a whole, and the event is keyed by
        /// UniqueId rather than by the command's aggregate id.
        /// </summary>
        public void Process(RecdOverlaySelectionCommand cmd)
        {
            _eventStream.Push(cmd.TransactionId,
                new RecdConfigurationDataUpdatedEvent(RecdConfigurationId.UniqueId, cmd.OverlayConfiguration));
        }

        /// <summary>
        /// Commands addressed by ConfigurationModelId are not handled by this model.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Catches command types that have no dedicated overload; the message includes the
        /// command's ToString text.
        /// </summary>
        public void Process(IDomainCommand<RecdConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Unlike the overlay command, colour and style events carry cmd.AggregateId.
        /// </summary>
        public void Process(CurveColorCommand<RecdConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId,
                new CurveColorChangedEvent<RecdConfigurationId>(cmd.AggregateId, cmd.CurveColors));
        }

        public void Process(CurveStyleCommand<RecdConfigurationId> cmd)
        {
            _eventStream.Push(cmd.TransactionId,
                new CurveStyleChangedEvent<RecdConfigurationId>(cmd.AggregateId, cmd.CurveStyle));
        }

        /// <summary>
        /// Only sets the flag; no event is pushed, so no query model is notified.
        /// </summary>
        public void Process(InitializationCompletedCommand<RecdConfigurationId> cmd)
        {
            InitializedFromProvider = true;
        }

        public bool InitializedFromProvider { get; private set; }

        /// <summary>
        /// Keeps its own copy of the last overlay from RecdConfigurationDataUpdatedEvent, and any
        /// other event reaches the empty general overload.
        /// </summary>
        private class RecdConfigurationState : IQueryModel<IEvent<RecdConfigurationId>>,
            IQueryModel<RecdConfigurationDataUpdatedEvent>
        {
            public RecdOverlayConfiguration Overlay { get; private set; }

            public void Process(IEvent<RecdConfigurationId> ev)
            {
            }

            /// <summary>
            /// Reset is not supported for this model and throws.
            /// </summary>
            public void Reset()
            {
                throw new NotSupportedException();
            }

            public void Process(RecdConfigurationDataUpdatedEvent ev)
            {
                Overlay = ev.Overlay;
            }
        }
    }
}
