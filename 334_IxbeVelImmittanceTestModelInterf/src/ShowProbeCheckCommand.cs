/*
 * Command with no data, sent to the device handler, asking that the probe check be shown.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class ShowProbeCheckCommand : UniqueIdCommandBase<DeviceHandlerId>
    {
        public ShowProbeCheckCommand()
        {
        }
    }
}
