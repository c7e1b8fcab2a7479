/*
 * Describes a DSDevice from a caller-supplied friendly name, USB id and speaker channels, all set
 * once in the constructor.
 */
using BriteMex.SoundUtility;
using BriteMex.Utility;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    public class DsDeviceDefinition : DSDevice
    {
        private USB_ID usbId;

        public DsDeviceDefinition(string friendlyName, USB_ID usbId, SpeakerChannels speakerChannels)
        {
            FriendlyName = friendlyName;
            SelectedSpeakerChannels = speakerChannels;
            this.usbId = usbId;
        }

        /// <summary>
        /// Returns the stored constructor id; nothing changes it afterwards.
        /// </summary>
        public override USB_ID USB_ID => usbId;
    }
}
