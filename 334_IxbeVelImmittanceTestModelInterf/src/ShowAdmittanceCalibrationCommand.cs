/*
 * Command with no data, sent to the device handler, asking that admittance calibration be shown.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class ShowAdmittanceCalibrationCommand : UniqueIdCommandBase<DeviceHandlerId>
    {
        public ShowAdmittanceCalibrationCommand()
        {
        }
    }
}
