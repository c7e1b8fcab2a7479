using System;
using BriteMex.Drivers;


namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>ISetSpeechMeasurementTypeCommand Sets Speech Measurement Type </summary>
    public interface ISetSpeechMeasurementTypeCommand : IDeviceCommand
    {
        /// <summary>Gets and Sets Speech Type Measurement Settings </summary>
        SpeechTypeMeasurementSettings SpeechTypeMeasurementSettings { get; set; }
    }
}
