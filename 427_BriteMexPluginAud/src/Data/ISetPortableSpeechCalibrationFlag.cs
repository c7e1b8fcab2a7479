using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Command to set the portable speech calibration flag
    /// </summary>
    public interface ISetPortableSpeechCalibrationFlag : IDeviceCommand
    {
        /// <summary>
        /// Gets or sets the portable speech calibration flag
        /// </summary>
        bool Flag { get; set; }
    }
}
