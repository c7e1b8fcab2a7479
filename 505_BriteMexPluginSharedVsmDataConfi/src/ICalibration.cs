/*
 * Read-only calibration settings: a probe interval in months, a full-scale RMS level, an
 * amplification reserve, and per-device calibration files with their levels.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public interface ICalibration
    {
        int ProbeCalibrationIntervalInMonths { get; }

        double FullScaleLevelRMS { get; }

        double RecommendedAmplificationReserve { get; }

        string HeadphoneCalibrationFile { get; }

        /// <summary>
        /// Headphone, reference microphone, tube and speaker each pair a file name with a
        /// dB-of-full-scale value.
        /// </summary>
        double HeadphoneCalibrationFileDbOfFullScale { get; }

        double HeadphoneCalibrationReferenceLevel { get; }

        string RefMicCalibrationFile { get; }

        double RefMicCalibrationFileDbOfFullScale { get; }

        string TubeCalibrationFile { get; }

        double TubeCalibrationFileDbOfFullScale { get; }

        string SpeakerCalibrationFile { get; }

        double SpeakerCalibrationFileDbOfFullScale { get; }
    }
}
