/*
 * Immutable event reporting a new ProbeStatus together with the DeviceHandlerId of the handler it
 * concerns.
 */
namespace IxbeVel.Immittance.TestModel.Interface
{
    public sealed class ProbeStatusChangedEvent
    {
        public ProbeStatusChangedEvent(DeviceHandlerId id, ProbeStatus probeStatus)
        {
            Id = id;
            ProbeStatus = probeStatus;
        }

        public ProbeStatus ProbeStatus { get; private set; }
        public DeviceHandlerId Id { get; private set; }
    }
}
