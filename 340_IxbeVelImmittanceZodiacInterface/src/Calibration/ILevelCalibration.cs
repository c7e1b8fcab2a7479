using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration
{
	/// <summary>
	/// Read-only access to the stored level calibration; unlike the stored Get methods, the Level*
	/// calls on IZodiacCalibration are what play tones and save new sensitivities.
	/// </summary>
	public interface ILevelCalibration
    {
        /// <summary>
        /// Get stored reflex stimulus level sensitivities. Sensitivity is in dB(amplitude).
        /// </summary>
        double GetReflexStimulusSensitivity(ProbeType probe, bool contra, ReflexSignalType signal);

        /// <summary>
        /// Get stored reflex stimulus level couplers
        /// </summary>
        CalibrationCoupler GetReflexStimulusCoupler(ProbeType probe, bool contra);

        /// <summary>
        /// Get stored reflex stimulus RETSPL. Returned value is in dB(sound pressure level)
        /// </summary>
        double GetReflexStimulusRETSPL(ProbeType probe, bool contra, ReflexSignalType signal);

        /// <summary>
        /// Get stored probetone level sensitivities. Sensitivity is in dB(amplitude).
        /// </summary>
        double GetProbeToneSensitivity(ProbeType probe, int probetone);

        /// <summary>
        /// Get stored probetone level couplers
        /// </summary>
        CalibrationCoupler GetProbeToneCoupler(ProbeType probe);
    }
}
