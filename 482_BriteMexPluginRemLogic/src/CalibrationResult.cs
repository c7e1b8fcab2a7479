/*
 * Value object carrying a calibration outcome: the success flag, error text and code, the measured
 * left and right chirp RMS values, and whether the secondary speaker was calibrated.
 */
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.Logic
{
    public struct CalibrationResult
    {
        /// <summary>
        /// The only way to set values from outside, since every setter is private; a default
        /// instance has Success false, a null ErrorMessage and zero RMS values.
        /// </summary>
        public static CalibrationResult Create(bool success, string errorMessage, int chirpLeftRMS,
            int chirpRightRMS, ErrorCode errorCode, bool secondarySpeaker)
        {
            return new CalibrationResult
            {
                Success = success,
                ErrorMessage = errorMessage,
                ChirpLeftRMS = chirpLeftRMS,
                ChirpRightRMS = chirpRightRMS,
                ErrorCode = errorCode,
                SecondarySpeaker = secondarySpeaker
            };
        }

        public bool Success { get; private set; }

        public string ErrorMessage { get; private set; }

        public int ChirpLeftRMS { get; private set; }

        public int ChirpRightRMS { get; private set; }

        public ErrorCode ErrorCode { get; private set; }

        public bool SecondarySpeaker { get; private set; }
    }
}
