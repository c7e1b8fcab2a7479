/*
 * Command that asks for changes to reflex threshold settings. It carries a transaction id, the
 * threshold model id and a dictionary of new values keyed by threshold setting id.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public sealed class SetReflexThresholdMeasurementSettingsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetReflexThresholdMeasurementSettingsCommand(TransactionId transactionId, Dictionary<ReflexThresholdMeasurementSettingId, object> newSettings)
            : base(transactionId, ReflexThresholdMeasurementSettingsModelId.UniqueId)
        {
            // Keeps the caller's dictionary by reference; the private setter stops reassignment
            // but not changes to its entries.
            this.NewSettings = newSettings;
        }

        public Dictionary<ReflexThresholdMeasurementSettingId, object> NewSettings { get; private set; }
    }
}
