/*
 * Command with no data, sent to the device handler, asking that the calibration-expired notice be
 * shown.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class ShowCalibrationExpiredCommand : UniqueIdCommandBase<DeviceHandlerId>
    {
        public ShowCalibrationExpiredCommand()
        {
        }
    }
}
