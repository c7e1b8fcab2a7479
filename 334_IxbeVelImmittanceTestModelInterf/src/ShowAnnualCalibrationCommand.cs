/*
 * Command with no data, sent to the device handler, asking that annual calibration be shown.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class ShowAnnualCalibrationCommand : UniqueIdCommandBase<DeviceHandlerId>
    {
        public ShowAnnualCalibrationCommand()
        {
        }
    }
}
