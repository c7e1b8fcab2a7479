/*
 * Holds a single routed UI command, ActivateViewContent, which the static constructor creates once
 * and registers with ToolBarCommands as its owner type for WPF command routing.
 */
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;



namespace BriteMex.Plugin.Oae.UI.Te
{
    public class ToolBarCommands
    {
        public static RoutedUICommand ActivateViewContent { get; private set; }

        static ToolBarCommands()
        {
            ToolBarCommands.ActivateViewContent = new RoutedUICommand(string.Empty, "ActivateViewContent ", typeof(ToolBarCommands));
        }
    }

}
