using System.Windows.Controls;

namespace NorsaVel.GraphLibrary.Shape
{
    /// <summary>
    /// Interaction logic for TextShapeControl.xaml
    /// </summary>
    public partial class TextShapeControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextShapeControl"/> class.
        /// </summary>
        public TextShapeControl()
        {
            // InitializeComponent must run before any named element in the XAML is used.
            this.InitializeComponent();
        }
    }
}
