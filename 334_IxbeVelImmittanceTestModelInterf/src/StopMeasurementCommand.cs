/*
 * Command telling the measurement handler to stop, optionally carrying the id of the active
 * settings.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class StopMeasurementCommand : IxbeVel.Immittance.Interface.CommandBase<MeasurementHandlerId>
    {
        /// <summary>
        /// ActiveTm is null when omitted and, unlike the inherited fields, stays settable after
        /// construction.
        /// </summary>
        public StopMeasurementCommand(TransactionId transactionId, MeasurementHandlerId aggregateId, SettingsModelId activeTm = null)
            : base(transactionId, aggregateId)
        {
            ActiveTm = activeTm;
        }

        public SettingsModelId ActiveTm { get; set; }
    }
}
