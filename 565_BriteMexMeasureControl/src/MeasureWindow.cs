using System.Windows;

namespace BriteMex.MeasureControl
{
    /// <summary>
    /// Base of the suite's WPF windows.
    /// </summary>
    public class MeasureWindow : Window
    {
    }
}
