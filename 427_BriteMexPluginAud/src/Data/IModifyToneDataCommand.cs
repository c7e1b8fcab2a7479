using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Modify tone audiogram data
    /// </summary>
    public interface IModifyToneDataCommand : IDeviceCommand
    {
        /// <summary>
        /// Gets or sets data modification type
        /// </summary>
        DataModifyType ModifyType { get; set; }

        /// <summary>
        /// Gets or sets measurement settings
        /// </summary>
        IMeasurementSettings MeasurementSettings { get; set; }
    }
}
