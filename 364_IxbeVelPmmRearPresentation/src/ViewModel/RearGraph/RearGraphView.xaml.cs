/*
 * Code-behind for a WPF user control whose constructor loads its XAML layout and adds no other
 * behaviour.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using NorsaVel.GraphLibrary;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearGraph
{
    /// <summary>
    /// Interaction logic for RearGraphView.xaml
    /// </summary>
    public partial class RearGraphView : UserControl
    {
        public RearGraphView()
        {
            this.InitializeComponent();
        }
    }
}
