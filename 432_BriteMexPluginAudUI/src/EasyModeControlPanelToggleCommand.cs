/*
 * Each execution flips the Enable flag of the easy control panels setup in the plugin
 * configuration, so two calls restore the original value.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal class EasyModeControlPanelToggleCommand : ServiceCommandEx
    {
        public EasyModeControlPanelToggleCommand(AudService service) : base(service)
        {
        }

        public override void Execute()
        {
            service.Configuration.PluginConfiguration.EasyControlPanelsSetup.Enable =
                !service.Configuration.PluginConfiguration.EasyControlPanelsSetup.Enable;
        }
    }
}
