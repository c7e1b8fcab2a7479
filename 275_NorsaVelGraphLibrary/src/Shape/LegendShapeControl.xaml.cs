using System.Windows.Controls;

namespace NorsaVel.GraphLibrary.Shape
{
    /// <summary>
    /// Interaction logic for LegendShapeControl.xaml
    /// </summary>
    public partial class LegendShapeControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LegendShapeControl" /> class.
        /// </summary>
        public LegendShapeControl()
        {
            // InitializeComponent must run before any named element in the XAML is used.
            InitializeComponent();
        }
    }
}
