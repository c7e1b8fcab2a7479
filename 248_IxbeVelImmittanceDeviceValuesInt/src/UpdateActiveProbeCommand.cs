using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    /// <summary>
    /// Update the active <see cref="ProbeType" />.
    /// </summary>
    public class UpdateActiveProbeCommand : IxbeVel.Immittance.Interface.CommandBase<DeviceDetailsId>
    {
        /// <summary>
        /// The currently active <see cref="ProbeType" />.
        /// </summary>
        public ProbeType ActiveProbe { get; private set; }

        /// <summary>
        /// Create an instance of the <see cref="UpdateActiveProbeCommand"/> class.
        /// </summary>
        /// <param name="transactionId">The <see cref="TransactionId" />.</param>
        /// <param name="activeProbe">the active probe <see cref="ProbeType" />.</param>
        public UpdateActiveProbeCommand(TransactionId transactionId, ProbeType activeProbe) : base(transactionId,UniqueAggregateId<DeviceDetailsId>.UniqueId)
        {
            // The aggregate id is fixed by the base call to the shared unique id, so callers
            // supply only the transaction and probe.
            ActiveProbe = activeProbe;
        }
    }
}
