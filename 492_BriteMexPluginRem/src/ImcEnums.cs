using System;

namespace BriteMex.Plugin.Rem
{
    // Boolean type used in the interface
    public enum ImcBoolean
    {
        /// <summary>
        /// QueryValue is 0, so a default ImcBoolean asks for the value rather than meaning false.
        /// False is 2.
        /// </summary>
        QueryValue = 0,
        True,
        False
    }

    // Indicates the current calibration state. It is calculated over all transducers involved in the calibration 
    public enum ImcCalibrationResult
    {
        Success = 0,		            // OK 
        Cancelled,                  // Calibration was cancelled 
        LevelTooLow,                // Level too low, increase speaker level 
        LevelTooHigh,               // Level too high, decrease speaker level 
        Unstable,                   // Unable to achieve stable response (repeat problem)
        Unsuccessful,                // Unable to calibrate (the ref mic that is tested with will not work)
        // names the IMC command handler (486) uses
        PerformedSuccessfully = Success,
        Failed = Unsuccessful,
        AmbientNoiseTooHigh = 40960,
        DeliverdAcousticOutputUneven = 40961,
        ProbeTubeCalibrationFailed = Unsuccessful,
        TubingResults = 40963,
        // names the IMC2 command handler (487) uses
        OK = Success,
        CalibrationAborted = Cancelled,
        VolumeTooLow = LevelTooLow,
        VolumeTooHigh = LevelTooHigh,
        SignalUnstable = Unstable,
        CalibrationFailure = Unsuccessful
    }
    public enum EncodingCode
    {
        Unicode = 0,
        UTF8,
        ASCII,
        // names the IMC command handler (486) uses
        Windows1252 = ASCII
    }
    // SPectral resolution in the frequency bands used by IMC for curve calculation and tone generation
    public enum ImcCurveResolution
    {
        /// <summary>
        /// The resolution values start at 1, so 0 is not a defined resolution.
        /// </summary>
        One3rdOctave = 1,
        One24thOctave,
        // names the IMC command handler (486) uses
        OneThird = One3rdOctave,
        HighResolution = One24thOctave,
        MediumResolution = One3rdOctave,
        // names the IMC2 command handler (487) uses: its 21-point resolution (the one it gives r21 frequencies)
        R4E1 = One3rdOctave
    }

    [Flags]
    public enum CalibrationStatusSpecifier
    {
        None = 0,
        TubeCalibration = 1 << 0,
        ChirpCalibration = 1 << 1,
        /// <summary>
        /// All is int.MaxValue, so it sets every positive bit, including flags not yet defined
        /// here.
        /// </summary>
        All = int.MaxValue,
        // names the IMC command handler (486) uses
        Chirp = ChirpCalibration,
        SpeakerCalibration = 1 << 2,
        // names the IMC2 command handler (487) uses
        SpeakerChirpWarnings = 1 << 3
    }
}
