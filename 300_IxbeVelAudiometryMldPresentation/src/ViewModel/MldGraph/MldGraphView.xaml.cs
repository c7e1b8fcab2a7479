/*
 * Code-behind for the MLD graph view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph
{
    public partial class MldGraphView : UserControl
    {
        public MldGraphView()
        {
            InitializeComponent();
        }
    }
}
