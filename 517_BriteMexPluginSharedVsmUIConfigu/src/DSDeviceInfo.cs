/*
 * Wraps a sound device as a combo-box item whose display text is the device's extended friendly
 * name, read once at construction, while keeping the device for retrieval.
 */
using System.Windows.Forms;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.UI.ConfigurationSoundcards
{
    class DSDeviceInfo
    {
        private string name;
        private DSDevice device; 
        public DSDeviceInfo(DSDevice device)
        {
            this.device = device;
            this.name = device.FriendlyNameExtended;
        }
        public override string ToString()
        {
            return name;
        }

        public DSDevice Device
        {
            get { return this.device; }
        }
    }
}
