/*
 * Command choosing which measurement settings the measurement handler should use, identified by a
 * SettingsModelId.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public sealed class SetActiveMeasurementSettingsCommand : IxbeVel.Immittance.Interface.CommandBase<MeasurementHandlerId>
    {
        public SettingsModelId MeasurementSettingsId { get; private set; }

        /// <summary>
        /// Always addresses MeasurementHandlerId.UniqueId, so callers supply only the transaction
        /// id and the settings id.
        /// </summary>
        public SetActiveMeasurementSettingsCommand(TransactionId transactionId, SettingsModelId measurementSettingsId)
           : base(transactionId, MeasurementHandlerId.UniqueId)
        {
            MeasurementSettingsId = measurementSettingsId;
        }
    }
}
