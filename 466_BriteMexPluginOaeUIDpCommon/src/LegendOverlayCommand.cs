/*
 * Exposes one shared routed UI command, ChangeOverlayContent, created once by the static
 * constructor with empty display text and owned by this class.
 */
namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    using System.Windows.Input;

    public class LegendOverlayCommand
    {
        static LegendOverlayCommand()
        {
            LegendOverlayCommand.ChangeOverlayContent = new RoutedUICommand(string.Empty, "ChangeOverlayContent", typeof(LegendOverlayCommand));
        }

        public static RoutedUICommand ChangeOverlayContent { get; private set; }
    }
}
