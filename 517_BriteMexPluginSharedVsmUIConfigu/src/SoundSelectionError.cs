using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.Plugin.Shared.Vsm.UI.ConfigurationSoundcards
{
    /// <summary>
    /// The sound card page shown instead of the sound selection when the PC has no sound
    /// devices to choose from (from the VSM configuration wizard's call): it says so and
    /// lets the wizard go on.
    /// </summary>
    public class SoundSelectionError : WizardBase
    {
        private readonly IConfigurationSoundcards soundcards;

        public SoundSelectionError(IConfigurationSoundcards soundcards)
        {
            this.soundcards = soundcards;
            var text = new Label { Dock = DockStyle.Fill, Padding = new Padding(12), Text = StringResource.strNoSoundDevices, ForeColor = Color.Red };
            Controls.Add(text);
            Text = StringResource.strSoundSelectionHeadline;
        }

        /// <summary>The page with the wizard's help topic (the REM configuration wizard's call).</summary>
        public SoundSelectionError(IConfigurationSoundcards soundcards, string helpNameSpace, string helpKeyword) : this(soundcards)
        {
            SetHelp(Controls, helpNameSpace, helpKeyword);
        }
    }
}
