/*
 * Fixes the three flag combinations: blank starts empty and clears the device, based keeps the
 * existing audiogram and clears the device, and from-device keeps the audiogram without clearing
 * the device. ConnectCommand chooses one of them from the dialog result.
 */
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
    internal class NewBlankAudiogramActionCommand : NewAudiogramActionCommand
    {
        public NewBlankAudiogramActionCommand(Logic.AudService service)
            : base(service, false, true)
        {
        }
    }

    internal class NewBasedAudiogramActionCommand : NewAudiogramActionCommand
    {
        public NewBasedAudiogramActionCommand(Logic.AudService service)
            : base(service, true, true)
        {
        }
    }

    internal class NewAudiogramActionFromDeviceCommand : NewAudiogramActionCommand
    {
        public NewAudiogramActionFromDeviceCommand(Logic.AudService service)
            : base(service, true, false)
        {
        }
    }
}
