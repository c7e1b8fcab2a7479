/*
 * Design-time pressure calibration view model. It has a sample monitor graph, four gauge controls
 * at -600, -300, 200 and 400, sample target, pump, probe and manual pressures, and paired probe
 * and device averages.
 */
using IxbeVel.Immittance.UIElements.DesignData;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class PressureCalibrationVMDD : PressureCalibrationVM
    {
        public PressureCalibrationVMDD()
        {
            this.PressureMonitorGraphUpdater = new PressureMonitorGraphUpdater(new PressureMonitorGraphDDVM());
            this.PressureGaugeM600VM = new SingleUpdownVM(-600);
            this.PressureGaugeM300VM = new SingleUpdownVM(-300);
            this.PressureGauge200VM = new SingleUpdownVM(200);
            this.PressureGauge400VM = new SingleUpdownVM(400);

            this.TargetPressure = 200.12234846572457;
            this.PumpPressure = 190.23484526354;
            this.ProbePressure = 180.321497732;
            this.ManualPressure = 333.0;

            // Probe averages sit 1 below each point and device averages 1 above, for example -601
            // and -599 at -600, so the two columns differ.
            this.ProbeAvg0 = -1;
            this.ProbeAvgM600 = -600 - 1;
            this.ProbeAvgM300 = -300 - 1;
            // The 200 and 400 points are NaN, so the view's handling of points with no number is
            // shown.
            this.ProbeAvg200 = double.NaN;
            this.ProbeAvg400 = double.NaN;

            this.DeviceAvg0 = +1;
            this.DeviceAvgM600 = -600 + 1;
            this.DeviceAvgM300 = -300 + 1;
            this.DeviceAvg200 = double.NaN;
            this.DeviceAvg400 = double.NaN;

            this.SensorCalStatus = "Some info...";
            this.NextButtonText = "Hallo";
        }
    }
}
