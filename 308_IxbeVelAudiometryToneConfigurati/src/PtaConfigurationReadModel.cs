/*
 * A read model for the PTA configuration, keyed by a ToneConfigurationId. Process replaces the AC
 * and BC frequency multiplier sequences with those carried by each
 * PtaConfigurationDataUpdatedEvent, so the model reflects the latest event it processed.
 */
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.ConfigurationModel;
using System.Collections.Generic;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
    public class PtaConfigurationReadModel : CfgReadModel<ToneConfigurationId, ViewSettingsCategory>, IPtaConfiguration,
                                            IQueryModel<PtaConfigurationDataUpdatedEvent>
    {
        public IEnumerable<FrequencyMultiplier> AC { get; set; }

        public IEnumerable<FrequencyMultiplier> BC { get; set; }

        public PtaConfigurationReadModel(ToneConfigurationId id) : base(id)
        {
        }

        #region IQueryModel<PtaConfigurationDataUpdatedEvent>
        /// <summary>
        /// The event's members are read directly, so ev must not be null here.
        /// </summary>
        public void Process(PtaConfigurationDataUpdatedEvent ev)
        {
            // The sequences are assigned, not copied, so this model and the event share the same
            // sequence instances.
            AC = ev.AC;
            BC = ev.BC;
        }
        #endregion IQueryModel<PtaConfigurationDataUpdatedEvent>
    }
}
