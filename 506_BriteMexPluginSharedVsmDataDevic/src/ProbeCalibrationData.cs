using System;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    /// <summary>
    /// Which probes a check found at the ears.
    /// </summary>
    public enum ProbeStatus
    {
        None,
        OK,
        Left,
        Right,
        Both,
        // The REM names. Left/Right/Both tell which probe is missing (510's
        // MissingProbeString); the tube calibration calls a missing probe "open" (Open: left,
        // Open2: right) and counts TooLow as the left probe being present, TooHigh the right.
        Ok = OK,
        ERROR_NONE = OK,
        Found = OK,
        NoProbe = None,
        Missing = Both,
        MissingLeft = Left,
        MissingRight = Right,
        Open = Left,
        Open2 = Right,
        TooHigh = Left,
        TooLow = Right
    }

    /// <summary>
    /// How a probe microphone is calibrated, as the device stores it with the calibration.
    /// </summary>
    public enum ProbeStatusExt
    {
        /// <summary>Not known (n/a).</summary>
        Unknown,
        /// <summary>Standard or OEM default values.</summary>
        Uncalibrated,
        /// <summary>Calibrated.</summary>
        Miniature_UACP,
        /// <summary>Custom calibrated.</summary>
        OEMDevice_Null,
        // The REM service interface's (489) names: unknown, calibrated (status OK, valid); overload no counterpart
        StatusUnknown = Unknown,
        StatusOK = Miniature_UACP,
        Valid = StatusOK,
        Overload = 53248,
    }

    /// <summary>
    /// The outcome of a probe tube calibration.
    /// </summary>
    public enum TubeCalibrationResult
    {
        Success,
        NotConnected,
        SoundLevelTooHigh,
        SoundLevelTooLow,
        SoundLevelUnstable,
        TubeCalibrationUnsuccessful,
        TubeGainTooLowLeft,
        TubeGainOutsideLimitRight,
        TubeGainTooLowLeftAndRight,
        // The REM tube calibration's names (481)
        Finish = Success,
        ProbingTubeGainOutsideLimitLeft = TubeGainTooLowLeft,
        ProbingTubeGainOutsideLimitRight = TubeGainOutsideLimitRight,
        BothProbingTubeGainOutsideLimit = TubeGainTooLowLeftAndRight,
        IdeallyFinish = 32768,
        CalibrationTakesTooLong = 32769,
        Aborded = 32770,
        // Names the IMC command handler (486) uses
        Completed = Success,
        Completed_PnormOutsideNA = 40960,
        Completed_ToleranceTooHigh = 40961,
        Completed_ToleranceTooLow = 40962,
        Failed_Echo = 40963,
        Failed_PnormUniformity = 40964
    }

    /// <summary>
    /// The calibration of one ear's probe, as read from and written to the device.
    /// </summary>
    public class ProbeCalibrationData
    {
        public ProbeStatusExt ProbeStatusExt { get; set; }

        /// <summary>When the probe was last calibrated.</summary>
        public DateTime CalibrationDate { get; set; }

        /// <summary>The write access level the device asks for when the calibration is written back.</summary>
        public int Password { get; set; }

        /// <summary>The kind of probe attached (the REM service interface reads it).</summary>
        public ProbeType ProbeType { get; set; }

        /// <summary>The serial number of the calibration (the REM service interface's per-ear identifier).</summary>
        public string CalibrationSN { get; set; }
    }
}
