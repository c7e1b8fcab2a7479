/*
 * Command carrying reflex decay setting changes within a transaction, addressed to the reflex
 * decay model id.
 */
#region Using Directives

using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public sealed class SetReflexDecayMeasurementSettingsCommand
        : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetReflexDecayMeasurementSettingsCommand(TransactionId transactionId, Dictionary<ReflexDecayMeasurementSettingId, object> newSettings) : base(transactionId, ReflexDecayMeasurementSettingsModelId.UniqueId)
        {
            // The dictionary is kept by reference. InterStimulusInterval and RepTimeDecay share
            // PauseTime's value, so they name one entry.
            NewSettings = newSettings;
        }

        public Dictionary<ReflexDecayMeasurementSettingId, object> NewSettings { get; private set; }
    }
}
