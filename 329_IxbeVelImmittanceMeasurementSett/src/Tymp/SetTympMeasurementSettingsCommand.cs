/*
 * Command carrying tymp setting changes within a transaction, addressed to the tymp model id
 * rather than the compare one.
 */
#region Using Directives

using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    public class SetTympMeasurementSettingsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetTympMeasurementSettingsCommand(TransactionId transactionId, Dictionary<TympMeasurementSettingId, object> newSettings) : base(transactionId, TympMeasurementSettingsModelId.UniqueId)
        {
            // Kept by reference. Plus and MaximumPressureScreener are one key, while
            // MaximumPressure means the diagnostic one.
            NewSettings = newSettings;
        }
        public Dictionary<TympMeasurementSettingId, object> NewSettings { get; private set; }
    }
}
