using System.Windows;

namespace NorsaVel.MeasureControls
{
    /// <summary>
    /// Base of the measurement module windows (XAML windows).
    /// </summary>
    public class MeasureWindow : Window
    {
    }
}
