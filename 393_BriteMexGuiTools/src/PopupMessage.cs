using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A short message shown in a small popup under an element (why a click on it did nothing);
    /// it closes on the next click anywhere.
    /// </summary>
    public static class PopupMessage
    {
        /// <summary>Shows message under placementTarget.</summary>
        public static void Show(string message, FrameworkElement placementTarget)
        {
            var text = new TextBlock
            {
                Text = message,
                Margin = new Thickness(6, 3, 6, 3),
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 300
            };
            var border = new Border
            {
                Child = text,
                Background = SystemColors.InfoBrush,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1)
            };
            var popup = new Popup
            {
                Child = border,
                PlacementTarget = placementTarget,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                AllowsTransparency = true
            };
            popup.IsOpen = true;
        }
    }
}
