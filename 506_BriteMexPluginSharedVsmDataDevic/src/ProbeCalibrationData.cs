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
        Both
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
        OEMDevice_Null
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
        TubeGainTooLowLeftAndRight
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
    }
}
