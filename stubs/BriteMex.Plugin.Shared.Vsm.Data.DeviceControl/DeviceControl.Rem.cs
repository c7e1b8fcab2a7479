// Stands in for the VSM/REM measuring device driver DeviceControl: the calls only the REM device manager (481) makes (rem-481).
namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    public partial class DeviceControl
    {
        /// <summary>
        /// Starts the FFT task with the probe-input gain the REM measurements ask for; the
        /// simulated unit has no adjustable gain, so the measurement starts as without one.
        /// </summary>
        public virtual ProbeStatus StartMeasurementFFT(FftParameters parameters, DeviceGainSetting deviceGainSetting)
        {
            return StartMeasurementFFT(parameters);
        }
    }
}
