using System.Windows.Forms;

using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// The measuring-device part of the VSM configuration wizard (150's ConfigurationWizardHandler
    /// puts it first): the device selection page.
    /// </summary>
    public class ConfigurationDevice
    {
        private readonly VsmServiceInterface service;

        public ConfigurationDevice(VsmServiceInterface service)
        {
            this.service = service;
        }

        public Control[] GetWizardPages()
        {
            var page = new DeviceSelection(service, service.Configuration.PersistedConfiguration, LogicSingleton.GetHelpFileNameAndPath(),
                HelpInfo.strHelpKeywordConfigurationWizard, true);
            page.BtTechnology = service.GetBtTechnology();
            return new Control[] { page };
        }
    }
}
