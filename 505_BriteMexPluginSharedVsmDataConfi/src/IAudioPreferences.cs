namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    /// <summary>
    /// Interface for a description of preferred audio devices
    /// </summary>
    public interface IAudioPreferences
    {
        /// <summary>
        /// Each property gives the preferred cards for one role, in the order they were configured.
        /// </summary>
        AudioPreference[] SpeakerSoundCard { get; }

        AudioPreference[] HeadphoneSoundCard { get; }

        AudioPreference[] CaptureSoundCard { get; }
    }
}
