/*
 * Immutable notification holding an IImmittanceDevice reference set at construction; null is
 * accepted unchecked.
 */
namespace IxbeVel.Immittance.TestModel.Interface
{
    public sealed class ImmittanceDeviceChangedEvent
    {
        public ImmittanceDeviceChangedEvent(IImmittanceDevice immittanceDevice)
        {
            ImmittanceDevice = immittanceDevice;
        }

        public IImmittanceDevice ImmittanceDevice { get; private set; }
    }
}
