/*
 * Publishes the tinnitus data handler's active evaluation date and time as messenger commands. The
 * constructor registers the provider as an external configuration consumer. Initialize subscribes
 * to the handler's data changes, sets the initialized flag, sends the current selection, then
 * sends an initialization-completed command. Each later data change resends the selection.
 */
namespace IxbeVel.Audiometry.ExternalReportingConfigurationProvider
{
    using System.Collections.Generic;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface;
    using IxbeVel.Audiometry.TinnitusConfigurationModel.Interface.Commands;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using BriteMex.DiDependentTypes;
    using BriteMex.Plugin.Aud.Logic;

    using EventArgs = System.EventArgs;

    [RegisterType(typeof(IConfigurationProvider))]
    public class TinnitusConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider, ICompositionDependency
    {
        IMessenger _messenger;
        bool _initialized;

        public TinnitusConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            _messenger = messenger;
            // The constructor registers the provider with the consumer registry after storing the
            // messenger.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        /// <summary>
        /// A new empty list is built on each access, so no configuration types are consumed.
        /// </summary>
        IEnumerable<string> IExternalConfigurationConsumer.ConsumedConfigurationTypes => new List<string>()
        {
        };

        bool IConfigurationProvider.Initialized => _initialized;

        ConfigurationModelId IConfigurationProvider.TargetConfiguration => TinnitusConfigurationId.UniqueId;

        void IConfigurationProvider.Initialize()
        {
            // Subscribing first means changes that happen after this point are forwarded as new
            // selection commands.
            TinnitusDataHandler.Instance.DataChanged += Instance_DataChanged;
            _initialized = true;
            // The selected-test command is sent before the initialization-completed command.
            UpdateSelectedTinnitus();
            var cmd = new InitializationCompletedCommand<TinnitusConfigurationId>(TinnitusConfigurationId.UniqueId, new TransactionId());
            _messenger.Send(cmd);
        }

        void UpdateSelectedTinnitus()
        {
            // Each update gets its own transaction id from a fresh GUID.
            var cmd = new SelectedTinnitusTestCommand(new TransactionId(System.Guid.NewGuid()),
                                                      TinnitusConfigurationId.UniqueId,
                                                      TinnitusDataHandler.Instance.ActiveEvaluationDateTime);
            _messenger.Send(cmd);
        }

        void Instance_DataChanged()
        {
            UpdateSelectedTinnitus();
        }

        void IExternalConfigurationConsumer.UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            // The configuration values are ignored; an initial update only sets the initialized
            // flag.
            if (initialUpdate)
            {
                _initialized = true;
            }
        }

        System.EventHandler<BriteMex.Plugin.EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;
        /// <summary>
        /// The explicit accessors add handlers to and remove them from the backing delegate field.
        /// </summary>
        event System.EventHandler<BriteMex.Plugin.EventArgs<IEnumerable<string>>> IExternalConfigurationConsumer.RequestConfigurationUpdate
        {
            add
            {
                _requestConfigurationUpdate += value;
            }

            remove
            {
                _requestConfigurationUpdate -= value;
            }
        }
    }
}
