/*
 * Command with no data, sent to the device handler, asking for a standalone screen dump.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class StandaloneScreendumpCommand : UniqueIdCommandBase<DeviceHandlerId>
    {
        public StandaloneScreendumpCommand()
        {
        }
    }
}
