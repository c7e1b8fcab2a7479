/*
 * Event marking a reset of the configuration settings aggregate; it carries only the identifier
 * handed to its constructor, stored as given without checks.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public class ConfigurationSettingsResetEvent : IEvent<ConfigurationSettingModelId>
    {
        public ConfigurationSettingModelId AggregateId { get; private set; }

        public ConfigurationSettingsResetEvent(ConfigurationSettingModelId id)
        {
            AggregateId = id;
        }
    }
}
