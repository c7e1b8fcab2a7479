/*
 * Command asking the device handler to switch the active probe.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class SetActiveProbeCommand : IxbeVel.Immittance.Interface.CommandBase<DeviceHandlerId>
    {
        /// <summary>
        /// Creates a fresh TransactionId for each command and always targets
        /// DeviceHandlerId.UniqueId.
        /// </summary>
        public SetActiveProbeCommand(ProbeType probe) : base(new TransactionId(), DeviceHandlerId.UniqueId)
        {
            Probe = probe;
        }

        public ProbeType Probe { get; private set; }
    }
}
