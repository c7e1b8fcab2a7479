/*
 * Holds one static routed command for toolbar bindings, created once in the static constructor and
 * readable from anywhere.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
	public class ToolBarCommands
	{
        public static RoutedUICommand ActivateViewContent
         
        {
            get;
            private set;
        }

        #region Constructors

        static ToolBarCommands()
        {
            // The command has empty display text and belongs to the ToolBarCommands owner type.
            ActivateViewContent = new RoutedUICommand(
                               string.Empty,
                               "ActivateViewContent ",
                               typeof(ToolBarCommands));
        }

        public ToolBarCommands()
		{
        }

        #endregion
    }
}
