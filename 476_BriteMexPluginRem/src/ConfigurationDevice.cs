using System.Windows.Forms;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.Process;

namespace BriteMex.Plugin.Rem.UI.ConfigurationSoundcards
{
    /// <summary>
    /// The measuring-device part of the REM configuration wizard (the wizard handler puts it
    /// first): the process's device selection page, as the VSM wizard's ConfigurationDevice gives
    /// it, with the wizard's help topic.
    /// </summary>
    public class ConfigurationDevice
    {
        private readonly RemServiceInterface service;

        public ConfigurationDevice(RemServiceInterface service)
        {
            this.service = service;
        }

        public string HelpNameSpace { get; set; }

        public string HelpKeyword { get; set; }

        public Control[] GetWizardPages()
        {
            var page = new DeviceSelection(service, service.Configuration.PersistedConfiguration, HelpNameSpace, HelpKeyword, true);
            page.BtTechnology = service.GetBtTechnology();
            return new Control[] { page };
        }
    }
}
