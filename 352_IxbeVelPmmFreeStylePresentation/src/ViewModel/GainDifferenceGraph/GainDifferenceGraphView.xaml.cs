/*
 * Code-behind for a WPF user control whose only behaviour is loading its markup-defined content in
 * the constructor.
 */
using System.Windows.Controls;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.GainDifferenceGraph
{
    /// <summary>
    /// Interaction logic for GainDifferenceGraphView.xaml
    /// </summary>
    public partial class GainDifferenceGraphView : UserControl
    {
        public GainDifferenceGraphView()
        {
            InitializeComponent();
        }
    }
}
