/*
 * Command carrying general setting changes within a transaction, addressed to the general settings
 * model id.
 */
#region Using Directives

using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public sealed class SetGeneralMeasurementSettingsCommand
        : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetGeneralMeasurementSettingsCommand(TransactionId transactionId, Dictionary<GeneralMeasurementSettingId, object> newSettings) : base(transactionId,
            GeneralMeasurementSettingModelId.UniqueId)
        {
            // Keys are enum values, so aliases such as SequenceOptions, GeneralAutoSequenceOption
            // and AutoSequence collapse into one dictionary entry, and adding two of them with Add
            // throws.
            NewSettings = newSettings;
        }

        public Dictionary<GeneralMeasurementSettingId, object> NewSettings { get; private set; }
    }
}
