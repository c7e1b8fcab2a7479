/*
 * Returns the configuration wizard as one TMConfiguration page, built from the help keyword, the
 * given configuration and the plugin metadata looked up by PluginAdapter's type name.
 */
using System.Windows.Forms;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
  public class ConfigurationWizard
  {
    public static Control[] GetWizardPages(PluginConfiguration configuration)
    {
      return new Control[] {new TMConfiguration(HelpNamespaceProvider.HelpNamespace,
        HelpInfo.strHelpKeywordConfigurationWizardTestType, 
        configuration, PluginAdapter.KernelAccess.GetPluginMetaData(typeof(PluginAdapter).ToString()))};
    }
  }
}
