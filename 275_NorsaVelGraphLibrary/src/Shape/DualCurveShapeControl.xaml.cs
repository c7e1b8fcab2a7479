/*
 * Code-behind for a user control whose content comes from its XAML; it only loads that markup.
 */
using System.Windows.Controls;

namespace NorsaVel.GraphLibrary.Shape
{
    public partial class DualCurveShapeControl : UserControl
    {
        public DualCurveShapeControl()
        {
            InitializeComponent();
        }
    }
}
