/*
 * A read model for the pediatric tone configuration, keyed by a ToneConfigurationId. Each
 * PediatricConfigurationUpdatedEvent given to Process overwrites the Enable6kHz setting, so the
 * model always holds the value from the last event processed.
 */
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using NorsaVel.ConfigurationModel;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
    public class PediatricConfigurationReadModel : CfgReadModel<ToneConfigurationId, ViewSettingsCategory>, IPediatricConfiguration,
                                                    IQueryModel<PediatricConfigurationUpdatedEvent>
    {
        public bool? Enable6kHz
        {
            get;
            set;
        }
        public PediatricConfigurationReadModel(ToneConfigurationId id) : base(id)
        {
        }

        #region IQueryModel<PediatricConfigurationUpdatedEvent>
        public void Process(PediatricConfigurationUpdatedEvent ev)
        {
            // A null event resets the setting to null rather than keeping the previous value, and
            // null stays distinct from an explicit false.
            Enable6kHz = ev?.Enable6kHz;
        }
        #endregion IQueryModel<PediatricConfigurationUpdatedEvent>
    }
}
