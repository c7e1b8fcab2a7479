/*
 * Code-behind for the sweep graph view; it only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace IxbeVel.Audiometry.BekesyPresentation.ViewModel.SweepGraph
{
    /// <summary>
    /// Interaction logic for SweepGraphView.xaml
    /// </summary>
    public partial class SweepGraphView : UserControl
    {
        public SweepGraphView()
        {
            InitializeComponent();
        }
    }
}
