/*
 * Immutable message carrying a probe, a calibration cavity and that cavity's status.
 * AdmittanceCalibrationVM receives it through the messenger and updates that cavity's status field
 * and the instruction text.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    public class
        AdmittanceCalibrationCavityEvent
    {
        public AdmittanceCalibrationCavityEvent(ProbeType probe, CalibrationCavity cavity, CalibrationCavityStatus status)
        {
            Probe = probe;
            Cavity = cavity;
            Status = status;
        }


        public ProbeType Probe { get; private set; }
        public CalibrationCavity Cavity { get; private set; }
        public CalibrationCavityStatus Status { get; private set; }
    }
}
