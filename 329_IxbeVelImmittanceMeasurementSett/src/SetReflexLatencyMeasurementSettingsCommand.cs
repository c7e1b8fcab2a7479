/*
 * Command that asks for changes to reflex latency settings. It pairs a transaction id with the
 * latency model id and a dictionary of new values keyed by latency setting id.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public sealed class SetReflexLatencyMeasurementSettingsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetReflexLatencyMeasurementSettingsCommand(TransactionId transactionId, Dictionary<ReflexLatencyMeasurementSettingId, object> newSettings)
            : base(transactionId, ReflexLatencyMeasurementSettingsModelId.UniqueId)
        {
            // The dictionary is stored as passed, so callers should not change it after sending
            // the command.
            this.NewSettings = newSettings;
        }

        public Dictionary<ReflexLatencyMeasurementSettingId, object> NewSettings { get; private set; }
    }
}
