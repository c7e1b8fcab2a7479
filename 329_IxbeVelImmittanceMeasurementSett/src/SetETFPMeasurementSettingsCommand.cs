/*
 * Command that asks for changes to ETFP settings. It carries a transaction id, the ETFP model id
 * and a dictionary of the new values keyed by setting id.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class SetETFPMeasurementSettingsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetETFPMeasurementSettingsCommand(TransactionId transactionId, Dictionary<ETFPMeasurementSettingId, object> newSettings)
            : base(transactionId, ETFPMeasurementSettingsModelId.UniqueId)
        {
            // Keeps the caller's dictionary reference without copying it.
            this.NewSettings = newSettings;
        }

        public Dictionary<ETFPMeasurementSettingId, object> NewSettings { get; private set; }
    }
}
