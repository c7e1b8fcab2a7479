using System.Windows.Controls;

namespace BriteMex.MeasureControl
{
    /// <summary>
    /// Base of the suite's WPF user controls (views, test screens, control panels).
    /// </summary>
    public class MeasureControl : UserControl
    {
    }
}
