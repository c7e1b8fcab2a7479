using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.UI.ConfigurationSoundcards
{
    /// <summary>
    /// The sound card pages of a plug-in's configuration wizard, as the wizard handler uses them.
    /// </summary>
    public interface IConfigurationSoundcards
    {
        string HelpNameSpace { get; set; }

        string HelpKeyword { get; set; }

        /// <summary>Whether there are sound cards to choose from; else the wizard shows an error page.</summary>
        bool IsDevicesPresent { get; }

        Control[] GetWizardPages();
    }
}
