/*
 * Declares the AboutDevice WPF routed UI command, created once in a static constructor with text
 * from StringResources.strAboutDevice.
 */
using System.Windows.Input;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    public static class HelpCommands
    {
        static HelpCommands()
        {
            AboutDevice = new RoutedUICommand(StringResources.strAboutDevice, "AboutDevice", typeof(HelpCommands));
        }

        public static RoutedUICommand AboutDevice { get; private set; }
    }
}
