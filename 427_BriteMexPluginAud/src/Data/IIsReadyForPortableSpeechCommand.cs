using BriteMex.Drivers;


namespace BriteMex.Plugin.Aud.Data
{
    /// <summary> IIsReadyForPortableSpeechCommand Command we can use to get ready to be able to run portable spiq or spin test 
    /// and to be sure the status of the required channel individually</summary>
    public interface IIsReadyForPortableSpeechCommand : IDeviceCommand
    {
        /// <summary>
        /// Gets or sets Desired Stimulus
        /// </summary>
        ExtendedOutputType ExtendedOutputType { get; set; }

        /// <summary>
        /// Gets status of the required channel
        /// </summary>
        bool Ready { get; }
    }
}
