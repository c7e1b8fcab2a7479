/*
 * Builds the view-settings configuration aggregate around one event stream. The constructor gets a
 * stream from the factory and initializes it under PmmConfigurationId.UniqueId, with an empty seed
 * event list and a reset event for that id. It then creates a read model with the same id and
 * registers it on the stream, so the stream's events reach that model. PmmConfiguration and
 * ModelId expose that model. Configuration returns the instance itself, because the class
 * implements IConfiguration<ViewSettingsCategory>.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.Interface;
using ValdaVan.Modules.Common.Logger.Interface;


namespace IxbeVel.Pmm.PmmConfigurationModel
{

    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public partial class PmmConfigurationModel:IPmmConfigurationModel,
                                        IConfiguration<ViewSettingsCategory>,
                                        IConfigurationModel<ViewSettingsCategory>,
                                        ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>,
                                        ICommandModel<PmmConfigurationId, IDomainCommand<PmmConfigurationId>>,
                                        ICompositionDependency
    {
        /// <summary>
        /// Created once per instance in the constructor; every query model registered through
        /// RegisterReadModel subscribes to this stream.
        /// </summary>
        private readonly IEventStream<PmmConfigurationId> _eventStream;
        private readonly PmmConfigurationReadModel _pmmConfiguration;

        /// <summary>
        /// Seed events passed to stream initialization; the empty list means the stream starts with
        /// no initial events.
        /// </summary>
        private List<IEvent<PmmConfigurationId>> GetInitializePmmConfigurationReadModelEvents()
        {
            
            return new List<IEvent<PmmConfigurationId>>();
        }
        public IPmmConfiguration PmmConfiguration
        {
            get
            {
                return _pmmConfiguration;
            }
        }
        public ConfigurationModelId ModelId
        {
            get
            {
                // Always PmmConfigurationId.UniqueId, because the constructor builds the read
                // model with that id.
                return _pmmConfiguration.Id;
            }
        }

        public IConfiguration<ViewSettingsCategory> Configuration
        {
            get
            {
                return this;
            }
        }

        public void RegisterReadModel(IQueryModel<IEvent<PmmConfigurationId>> model)
        {
            // Delegates to the stream, so other query models can subscribe next to the built-in
            // read model.
            _eventStream.RegisterQueryModel(model);
        }



        public PmmConfigurationModel(IObjectFactory<IEventStream<PmmConfigurationId>> eventStreamFactory, ILogger logger)
        {
            _eventStream = eventStreamFactory.CreateInstance();
            _eventStream.Initialize(
                                    PmmConfigurationId.UniqueId,
                                    GetInitializePmmConfigurationReadModelEvents(),
                                    new ResetEvent<PmmConfigurationId>(PmmConfigurationId.UniqueId));

            // Uses the same id as the stream, so the read model's Id matches the aggregate it
            // listens to.
            _pmmConfiguration = new PmmConfigurationReadModel(PmmConfigurationId.UniqueId, logger);
            RegisterReadModel(_pmmConfiguration);
        }
    }
}
