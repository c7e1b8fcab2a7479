/*
 * Holds the current symbol definition for one configuration id and replaces it whenever a matching
 * update event is processed.
 */
using NorsaVel.ConfigurationModel;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface;
using IxbeVel.Audiometry.AblbConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.AblbConfigurationModel
{
    public class AblbConfigurationReadModel
            : CfgReadModel<AblbConfigurationId, ViewSettingsCategory>,
              IQueryModel<AblbSymbolConfigurationUpdatedEvent>, IAblbConfiguration {
        public AblbSymbolDefinition SymbolDictionary {get; private set;}

        public AblbConfigurationReadModel(AblbConfigurationId id) : base(id)
        { }

        //Events

        public void Process(AblbSymbolConfigurationUpdatedEvent ev)
        {
            if (Id != ev.AggregateId)
            {
                // Events carrying a different aggregate id leave the state untouched.
                return;
            }

            // Overwrites the previous value outright, so a null from the seed event clears it.
            SymbolDictionary = ev.SymbolDictionary;
        }

    }
}
