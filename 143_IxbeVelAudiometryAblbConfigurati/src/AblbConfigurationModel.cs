/*
 * Turns symbol-configuration commands for the single configuration with id
 * AblbConfigurationId.UniqueId into AblbSymbolConfigurationUpdatedEvent entries on the event
 * stream. Construction first pushes one such event with a null dictionary, so the stream starts in
 * a defined state before any command arrives. The read model handed to the base class has a
 * Process method for exactly this event type.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.ConfigurationModel;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface.Commands;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.AblbConfigurationModel
{
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class AblbConfigurationModel
        : CfgCommandModel<AblbConfigurationId, AblbConfigurationReadModel, ViewSettingsCategory>,
          ICommandModel<AblbConfigurationId, IDomainCommand<AblbConfigurationId>>,
          ICommandModel<AblbConfigurationId, AblbSymbolConfigurationCommand>
    {
        public AblbConfigurationModel(IObjectFactory<IEventStream<AblbConfigurationId>> eventStreamFactory)
                : base(AblbConfigurationId.UniqueId, eventStreamFactory, new AblbConfigurationReadModel(AblbConfigurationId.UniqueId))
        {
            var transactionId = new TransactionId();
            // The seed event gets its own fresh transaction, because no command is available here
            // to supply one.
            EventStream.Push(transactionId,
                    new AblbSymbolConfigurationUpdatedEvent(AblbConfigurationId.UniqueId, null));
        }

        //Commands

        public void Process(IDomainCommand<AblbConfigurationId> cmd)
        {
            // Any command type without a more specific overload lands here and fails, so
            // supporting a new command needs its own Process overload.
            throw new System.InvalidOperationException("Unknown command " + cmd);
        }

        public void Process(AblbSymbolConfigurationCommand cmd)
        {
            var id = cmd.AggregateId;
            var attribute = cmd.SymbolDictionary;

            // Reuses the command's transaction id rather than creating one, and passes the
            // dictionary through unchanged, including null.
            EventStream.Push(cmd.TransactionId,
                    new AblbSymbolConfigurationUpdatedEvent(id, attribute));
        }
    }
}
