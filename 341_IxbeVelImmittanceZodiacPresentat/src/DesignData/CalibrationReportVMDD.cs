/*
 * Design-time calibration report page showing page 1 of 2 with a sample serial. The device-details
 * and statistics lists get sample property lists, and the pressure list gets a four-column sample
 * under the pressure-sensor header.
 */
using IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    public class CalibrationReportVMDD : CalibrationReportVM
    {
        public CalibrationReportVMDD()
        {
            this.Page = 1;
            this.Pages = 2;
            this.Serial = "234798472747423";
            DeviceDetailsVM = new PropertyListVMDD();
            MeasurementStatisticsVM = new PropertyListVMDD();
            DevicePressureVM = new MultiPropertyListVMDD(4)
            {
                MainHeader = StringResource.PressureSensorCalibration
            };
            HeadLine = StringResource.CYROTIAZodiac + " " + StringResource.Tympanometer;
        }
    }
}
