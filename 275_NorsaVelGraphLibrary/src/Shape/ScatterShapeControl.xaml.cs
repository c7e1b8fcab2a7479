using System.Windows.Controls;

namespace NorsaVel.GraphLibrary.Shape
{
    /// <summary>
    /// Interaction logic for ScatterShapeControl.xaml
    /// </summary>
    public partial class ScatterShapeControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScatterShapeControl"/> class.
        /// </summary>
        public ScatterShapeControl()
        {
            // InitializeComponent must run before any named element in the XAML is used.
            this.InitializeComponent();
        }
    }
}
