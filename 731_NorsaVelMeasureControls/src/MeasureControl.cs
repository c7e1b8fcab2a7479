using System.Windows.Controls;

namespace NorsaVel.MeasureControls
{
    /// <summary>
    /// Base of the measurement module views (XAML user controls).
    /// </summary>
    public class MeasureControl : UserControl
    {
    }
}
