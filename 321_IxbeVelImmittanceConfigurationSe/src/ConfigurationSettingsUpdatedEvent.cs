/*
 * Event carrying a map of changed configuration settings, always addressed to
 * ConfigurationSettingModelId.UniqueId; a helper reports whether the probe-tone toggle list is
 * among the changes.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public sealed class ConfigurationSettingsUpdatedEvent : IxbeVel.Immittance.Interface.EventBase<ConfigurationSettingModelId>
    {
        public ConfigurationSettingsUpdatedEvent(Dictionary<ConfigurationSettingId, object> newSettings, Guid eventId = default(Guid))
            : base(ConfigurationSettingModelId.UniqueId, eventId)
        {
            NewSettings = newSettings;
        }

        public Dictionary<ConfigurationSettingId, object> NewSettings { get; private set; }

        public bool HasNewProbeToneFrequencyForToggleAvailable()
        {
            // Enum aliases such as ProbeToneFrequenciesToToggle share this value, so a key added
            // under any alias also matches here.
            return NewSettings.ContainsKey(ConfigurationSettingId.AvailableProbeToneFrequenciesForToggle);
        }
    }
}
