namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>Descriptor for the types of classes that holds references to application internal sound card ID.</summary>
    public interface IAudioPreferences
    {
        /// <summary>Gets or sets the sound card to use to play output audio.</summary>
        string SpeakerSoundCard { get; }

        /// <summary>Gets or sets the sound card to use to play output in the headphone.</summary>
        string HeadphoneSoundCard { get; }

        /// <summary>Gets or sets the sound card to use to capture input audio.</summary>
        string CaptureSoundCard { get; }
        
        /// <summary>Gets or sets the pin, locical microphone source, to use to capture input audio.</summary>
        string CapturePin { get; }
    }
}
