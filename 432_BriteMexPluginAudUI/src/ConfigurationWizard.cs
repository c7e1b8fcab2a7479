using System.Windows.Forms;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The audiometry pages of the kernel's configuration wizard (AudPlugin.GetWizardPages).
    /// </summary>
    public static class ConfigurationWizard
    {
        /// <summary>
        /// The audiometry plug-in brings no page of its own to the configuration wizard: its device
        /// is chosen through the plug-in configuration, and the wizard only stops the running test
        /// and the device detection while it is open (AudPlugin.WizardOpen).
        /// </summary>
        public static Control[] GetWizardPages(AudService service)
        {
            return new Control[0];
        }
    }
}
