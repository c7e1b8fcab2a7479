using System.Windows;
using System.Windows.Controls;

namespace BriteMex.GuiTools.WpfControls
{
    /// <summary>
    /// A text box for the small entry fields of the menus (titles, levels, frequencies); the
    /// callers use it as a plain TextBox.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        static WatermarkTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkTextBox), new FrameworkPropertyMetadata(typeof(TextBox)));
        }
    }
}
