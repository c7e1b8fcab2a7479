/*
 * Immutable notification carrying an updated DeviceSoundOptions; the reference passed in is stored
 * as given, and null is not checked.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class DeviceSoundOptionsUpdatedEvent
    {
        public DeviceSoundOptionsUpdatedEvent(DeviceSoundOptions deviceSoundOptions)
        {
            DeviceSoundOptions = deviceSoundOptions;
        }

        public DeviceSoundOptions DeviceSoundOptions { get; private set; }
    }
}
