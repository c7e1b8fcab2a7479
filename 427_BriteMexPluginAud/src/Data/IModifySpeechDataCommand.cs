using BriteMex.Drivers;


namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>Command to control Modify speech data</summary>
    public interface IModifySpeechDataCommand : IDeviceCommand
    {
        /// <summary>type of change to client.</summary>
        DataModifyType ModifyType { get; set; }

        /// <summary>Contains data for the current patient</summary>
        IMeasurementSettings MeasurementSettings { get; set; }
    }
}
