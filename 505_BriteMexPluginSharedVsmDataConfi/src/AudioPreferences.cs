/*
 * Holds preferred audio devices, each a friendly name with a USB_ID, grouped into three arrays for
 * speaker, headphone and capture use. Parameterless constructors and public setters let the
 * objects be filled one property at a time. IAudioPreferences exposes the arrays through getters
 * only, and each array stays null until it is assigned.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using BriteMex.SoundUtility;

    public class AudioPreference
    {
        private string friendlyName;

        /// <summary>
        /// Starts at zero for both ids, so a preference made with the parameterless constructor
        /// still has a USB_ID object, holding zeros.
        /// </summary>
        private USB_ID usbId = new USB_ID(0, 0);

        public AudioPreference()
        { }

        /// <summary>
        /// Takes pid before vid and writes both into the USB_ID created by the field initializer.
        /// </summary>
        public AudioPreference(string friendlyName, int pid, int vid)
        {
            this.friendlyName = friendlyName;
            this.usbId.PID = pid;
            this.usbId.VID = vid;
        }

        public string FriendlyName
        {
            get => this.friendlyName;
            set => this.friendlyName = value;
        }

        public USB_ID UsbId { get => this.usbId; set => this.usbId = value; }
    }


    /// <summary>
    /// Implementation for a description of audio preferences
    /// </summary>
    public class AudioPreferences : IAudioPreferences
    {
        /// <summary>
        /// Each array is null until assigned.
        /// </summary>
        private AudioPreference[] speakerSoundCard;
        private AudioPreference[] headphoneSoundCard;
        private AudioPreference[] captureSoundCard;

        public AudioPreference[] SpeakerSoundCard { get => this.speakerSoundCard; set => this.speakerSoundCard = value; }

        public AudioPreference[] HeadphoneSoundCard { get => this.headphoneSoundCard; set => this.headphoneSoundCard = value; }

        public AudioPreference[] CaptureSoundCard { get => this.captureSoundCard; set => this.captureSoundCard = value; }
    }
}
