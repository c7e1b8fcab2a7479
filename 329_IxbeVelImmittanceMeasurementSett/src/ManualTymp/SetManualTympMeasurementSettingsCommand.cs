/*
 * Command asking the manual tymp model to apply the given setting changes, tied to a transaction
 * and addressed through the single manual tymp model id.
 */
#region Using Directives

using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp
{
    public class SetManualTympMeasurementSettingsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetManualTympMeasurementSettingsCommand(TransactionId transactionId, Dictionary<ManualTympMeasurementSettingId, object> newSettings) : base(transactionId, ManualTympMeasurementSettingsModelId.UniqueId)
        {
            // Stores the dictionary reference, not a copy.
            NewSettings = newSettings;
        }

        public Dictionary<ManualTympMeasurementSettingId, object> NewSettings { get; private set; }
    }
}
