using BriteMex.Drivers;


namespace BriteMex.Plugin.Aud.Data {
    /// <summary> Retrieves the current status of the test signal output </summary>
    public interface IGetSoundStatusCommand : IDeviceCommand {
        /// <summary>
        /// Gets the current status of the test signal (generator) for channel 1.
        /// </summary>

        SoundStatus SoundStatus1 { get; }
        /// <summary>
        /// Gets the current status of the test signal (generator) for channel 2.
        /// </summary>

        SoundStatus SoundStatus2 { get; }
    }
}
