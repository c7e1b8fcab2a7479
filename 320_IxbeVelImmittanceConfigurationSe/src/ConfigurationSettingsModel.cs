using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ConfigurationSettings
{
    /// <summary>
    ///     This maintains the flow of events and any changes for all the configuration settings. It exposes an
    ///     IConfigurationSettingsProvider interface to get the relevant item for the concern (editor or consumer).
    /// </summary>
    [RegisterType(typeof (IConfigurationSettingsProvider))]
    [RegisterType(typeof (ICommandModelRepository<ConfigurationSettingModelId>))]
    public class ConfigurationSettingsModel : IConfigurationSettingsProvider,
        ICommandModel<ConfigurationSettingModelId, IDomainCommand<ConfigurationSettingModelId>>,
        IGlobalSingletonDependency,
        ICommandModelRepository<ConfigurationSettingModelId>,
        ICommandModel<ConfigurationSettingModelId, SetConfigurationSettingsCommand>
    {
        private readonly IEventStream<ConfigurationSettingModelId> _stream;
        private readonly ConfigurationSettingsQueryModel _configurationSettingsQueryModel;

        /// <summary>
        ///     ctor
        /// </summary>
        /// <param name="streamFactory">factoy needed to get the event stream to add the query model to</param>
        public ConfigurationSettingsModel(IObjectFactory<IEventStream<ConfigurationSettingModelId>> streamFactory)
        {
            //////////////////////
            // note the registry has a specified factory to create these YOU CANT USE NEW
            //////////////////////
            _stream = streamFactory.CreateInstance();
            // The stream starts with no prior events and a reset event, so the query model begins
            // from its reset state rather than from whatever the constructor left.
            _stream.Initialize(ConfigurationSettingModelId.UniqueId, new IEvent<ConfigurationSettingModelId>[0],
                               new ConfigurationSettingsResetEvent(ConfigurationSettingModelId.UniqueId));

            _configurationSettingsQueryModel = new ConfigurationSettingsQueryModel();
            // Registering hands the query model every event pushed to this stream, which is how
            // settings commands reach the state that readers see.
            _stream.RegisterQueryModel(_configurationSettingsQueryModel);
        }

        /// <summary>
        ///     the aggregate id.
        /// </summary>
        public ConfigurationSettingModelId ConfigurationSettingsId
        {
            // There is only one configuration aggregate, so the id is fixed rather than passed in.
            get { return ConfigurationSettingModelId.UniqueId; }
        }


        #region IConfigurationSettingsProvider implementation

        /// <summary>
        ///     an IConfigurationSettings instance
        /// </summary>
        public IConfigurationSettings ConfigurationSettings
        {
            // Readers get the live query model itself, so they see each update as soon as the
            // event is processed.
            get { return _configurationSettingsQueryModel; }
        }

        #endregion

        #region commands

        /// <summary>
        ///     Process the given command.
        /// </summary>
        /// <param name="cmd">cmd to process</param>
        public void Process(SetConfigurationSettingsCommand cmd)
        {
            // Commands aimed at any other aggregate id are dropped silently, with no event pushed.
            if (NotForMe(cmd))
            {
                return;
            }

            ConfigurationSettingsUpdatedEvent newEvent = new ConfigurationSettingsUpdatedEvent(cmd.NewSettings);
            // State changes only through the pushed event; the command never touches the query
            // model directly.
            _stream.Push(cmd.TransactionId, newEvent);
        }

        /// <summary>
        ///     implementation for ICommandModel, bogus
        /// </summary>
        /// <param name="cmd"></param>
        public void Process(IDomainCommand<ConfigurationSettingModelId> cmd)
		{
		}

        #endregion

        #region Command/Query model repository

        bool NotForMe(IDomainCommand<ConfigurationSettingModelId> cmd)
        {
            // Any id other than the single unique id counts as foreign.
            return cmd.AggregateId != ConfigurationSettingModelId.UniqueId;
        }

        /// <summary>
        ///     Return this as the command / query model
        /// </summary>
        /// <param name="aggregateId"></param>
        /// <returns></returns>
        public ICommandModel<ConfigurationSettingModelId, IDomainCommand<ConfigurationSettingModelId>>
            GetCommandModel(ConfigurationSettingModelId aggregateId)
        {
            // The same instance serves every aggregate id, since only one aggregate exists.
            return this;
        }

        #endregion
    }
}
