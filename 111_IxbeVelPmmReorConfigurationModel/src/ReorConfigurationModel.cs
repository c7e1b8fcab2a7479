/*
 * Holds the Reor view-settings configuration as an event-sourced model. Commands arrive through
 * the Process overloads, curve-color changes are pushed as events onto a private event stream, and
 * the registered read model applies them and is exposed through Configuration and ModelId. The
 * constructor initializes the stream, then registers the read model, then pushes an initial event,
 * so the read model is registered before the first color event.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.ReorConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorConfigurationModel
{
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class ReorConfigurationModel :
        IExpectsConfigurationProvider,
        ICommandModel<ReorConfigurationId, IDomainCommand<ReorConfigurationId>>,
        ICommandModel<ReorConfigurationId, CurveColorCommand<ReorConfigurationId>>,
        ICommandModel<ReorConfigurationId, InitializationCompletedCommand<ReorConfigurationId>>,
        IConfigurationModel<ViewSettingsCategory>,
        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
        ICompositionDependency
    {
        private IEventStream<ReorConfigurationId> _eventStream;
        private ReorConfigurationReadModel _occludedResponseConfiguration;

        public ConfigurationModelId ModelId => _occludedResponseConfiguration.Id;

        public IConfiguration<ViewSettingsCategory> Configuration => _occludedResponseConfiguration;

        public ReorConfigurationModel(IObjectFactory<IEventStream<ReorConfigurationId>> eventStreamFactory)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            // Starts the stream for the single fixed id with no prior events and a reset event,
            // before any query model is registered or event pushed.
            _eventStream.Initialize(ReorConfigurationId.UniqueId, new IEvent<ReorConfigurationId>[] {}, new ResetEvent<ReorConfigurationId>(ReorConfigurationId.UniqueId));
            _occludedResponseConfiguration = new ReorConfigurationReadModel(ReorConfigurationId.UniqueId);
            InitializeReorConfigurationReadModel();
        }

        private void InitializeReorConfigurationReadModel()
        {
            var transactionId = new TransactionId();
            _eventStream.RegisterQueryModel(_occludedResponseConfiguration);
            // Pushing null colors leaves the read model's CurveColor null, because its handler
            // null-propagates a missing color collection.
            _eventStream.Push(transactionId,
                new CurveColorChangedEvent<ReorConfigurationId>(ReorConfigurationId.UniqueId, null)
            );
        }

        public void Process(IDomainCommand<ReorConfigurationId> cmd)
        {
            // Commands dispatched through the general Reor command interface land here and throw;
            // curve-color and initialization-completed commands only reach their own overloads
            // when called with those types.
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Commands addressed by ConfigurationModelId are accepted and ignored.
        /// </summary>
        public void Process(IDomainCommand<ConfigurationModelId> cmd)
        {
        }

        public void Process(CurveColorCommand<ReorConfigurationId> cmd)
        {
            // Uses the command's own transaction and aggregate ids, not the fixed UniqueId, and
            // passes its colors through unchanged.
            _eventStream.Push(cmd.TransactionId,
                new CurveColorChangedEvent<ReorConfigurationId>(cmd.AggregateId, cmd.CurveColors)
            );
        }

        public bool InitializedFromProvider { get; private set; }

        public void Process(InitializationCompletedCommand<ReorConfigurationId> cmd)
        {
            // Only sets the flag; no event is pushed and the read model is untouched.
            InitializedFromProvider = true;
        }
    }
}
