/*
 * Command asking the device handler to use a given probe tone frequency, stored as an int.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class SetActiveProbeToneFrequencyCommand : IxbeVel.Immittance.Interface.CommandBase<DeviceHandlerId>
    {
        /// <summary>
        /// Each instance gets a new TransactionId and targets DeviceHandlerId.UniqueId; the
        /// frequency is not range checked.
        /// </summary>
        public SetActiveProbeToneFrequencyCommand(int probeToneFrequency) : base(new TransactionId(), DeviceHandlerId.UniqueId)
        {
            ProbeToneFrequency = probeToneFrequency;
        }

        public int ProbeToneFrequency { get; private set; }
    }
}
