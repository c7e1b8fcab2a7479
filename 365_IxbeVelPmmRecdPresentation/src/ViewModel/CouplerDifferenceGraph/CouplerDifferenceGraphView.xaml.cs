/*
 * Code-behind for the coupler difference graph view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.CouplerDifferenceGraph
{
    public partial class CouplerDifferenceGraphView : UserControl
    {
        public CouplerDifferenceGraphView()
        {
            InitializeComponent();
        }
    }
}
