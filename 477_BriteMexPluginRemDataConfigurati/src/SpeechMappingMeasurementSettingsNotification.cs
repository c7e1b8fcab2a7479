/*
 * Identifies which speech mapping measurement setting changed. Unspecified is zero and the later
 * members count upward in order, so inserting a member shifts every value after it.
 */
namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public enum SpeechMappingMeasurementSettingsNotification
    {
        /// <summary>Unspecified settings.</summary>
        Unspecified = 0,

        /// <summary>The working file changed.</summary>
        FileSelection,

        SoundSourceSelection,
        CdTrackIndex,
        CdContent,
        SoundAttenuationCd,
        CurrentCdDrive,
        MicrophoneSensitivity,
        CurrentVolume,
        SingleSpeakerVolume,
    }
}
