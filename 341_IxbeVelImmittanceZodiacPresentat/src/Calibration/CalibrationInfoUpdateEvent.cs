/*
 * Immutable messenger payload reporting calibration progress or a result for a probe. The type of
 * Value depends on Info; for example, AdmittanceCalibrationVM reads a Tuple<CalibrationCavity,
 * double> for CalibrationCavityResult.
 */
using System.Diagnostics.CodeAnalysis;

using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    [ExcludeFromCodeCoverage]
    public sealed class CalibrationInfoUpdateEvent
    {
        public CalibrationInfoUpdateEvent(ProbeType activeProbe, CalibrationInfo info, object infoValue)
        {
            Probe = activeProbe;
            Info = info;
            Value = infoValue;
        }

        public ProbeType Probe { get; private set; }
        public CalibrationInfo Info { get; private set; }
        public object Value { get; private set; }
    }
}
