/*
 * Code-behind for a WPF user control whose constructor only loads its XAML content through
 * InitializeComponent.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf.Shapes
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ResizableTextShapeControl.xaml
    /// </summary>
    public partial class ResizableTextShapeControl : UserControl
    {
        public ResizableTextShapeControl()
        {
            InitializeComponent();
        }
    }
}
