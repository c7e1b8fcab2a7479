/*
 * Command that asks for changes to the reflex screening flags. It carries a transaction id, the
 * screening model id and a dictionary of new values keyed by screening setting id.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public sealed class SetReflexScreeningMeasurementSettingsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetReflexScreeningMeasurementSettingsCommand(TransactionId transactionId, Dictionary<ReflexScreeningMeasurementSettingId, object> newSettings)
            : base(transactionId, ReflexScreeningMeasurementSettingsModelId.UniqueId)
        {
            // Stores the passed dictionary reference, so NewSettings is the same object the caller
            // built.
            this.NewSettings = newSettings;
        }

        public Dictionary<ReflexScreeningMeasurementSettingId, object> NewSettings { get; private set; }
    }
}
