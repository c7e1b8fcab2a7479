/*
 * Command with no data, sent to the device handler, asking it to take control.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class TakeControlCommand : UniqueIdCommandBase<DeviceHandlerId>
    {
        public TakeControlCommand()
        {
        }
    }
}
