/*
 * Command that changes configuration settings, always addressed to
 * ConfigurationSettingModelId.UniqueId and carrying a map from setting id to new value; the
 * transaction-only constructor starts with an empty map.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public sealed class SetConfigurationSettingsCommand : IxbeVel.Immittance.Interface.CommandBase<ConfigurationSettingModelId>
    {
        public SetConfigurationSettingsCommand(TransactionId transactionId, Dictionary<ConfigurationSettingId, object> newSettings)
            : base(transactionId, ConfigurationSettingModelId.UniqueId)
        {
            // The dictionary is held by reference, so entries added to NewSettings after
            // construction travel with the command.
            NewSettings = newSettings;
        }

        public SetConfigurationSettingsCommand(TransactionId transactionId):
            this(transactionId, new Dictionary<ConfigurationSettingId, object>())
        {
        }

        public Dictionary<ConfigurationSettingId, object> NewSettings { get; private set; }
    }
}
