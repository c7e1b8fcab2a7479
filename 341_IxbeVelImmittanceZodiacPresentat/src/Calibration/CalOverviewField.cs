/*
 * Identifies calibration overview fields: probe tone, stimuli, admittance, three pressure kinds,
 * plus a catch-all Other.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration {
    public enum CalOverviewField {
        Other,
        ProbeTone,
        IpsiStimulus,
        ContraStimulus,
        Admittance,
        PressureManual,
        PressureSafety,
        PressureSensor
    }
}
