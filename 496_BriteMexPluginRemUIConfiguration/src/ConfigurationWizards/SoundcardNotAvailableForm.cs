using System;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.ConfigurationWizards
{
    /// <summary>
    /// The page of the connection wizard shown when the sound card is not available: Next
    /// connects the sound devices of the configuration again (owner: the window handle their
    /// warnings belong to) and goes on once they are connected.
    /// </summary>
    public class SoundcardNotAvailableForm : WizardBase
    {
        private readonly RemServiceInterface service;
        private readonly IWin32Window owner;

        public SoundcardNotAvailableForm(RemServiceInterface service, int owner, string helpNamespace, string helpKeyword)
        {
            this.service = service;
            this.owner = new WindowWrapper(new IntPtr(owner));
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = ResourceStrings.strSoundcardNotAvailable });
            Text = ResourceStrings.strSoundcard;
            SetHelp(Controls, helpNamespace, helpKeyword);
        }

        public override bool Next()
        {
            return service.ConnectSoundDevices(ConnectAction.Connect, owner) == ErrorCode.Success;
        }
    }
}
