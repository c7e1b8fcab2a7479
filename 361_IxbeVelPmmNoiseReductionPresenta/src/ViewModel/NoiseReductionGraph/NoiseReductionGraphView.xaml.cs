/*
 * Code-behind for the noise-reduction graph view; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGraph
{
    /// <summary>
    /// Interaction logic for NoiseReductionGraphView.xaml
    /// </summary>
    public partial class NoiseReductionGraphView : UserControl
    {
        public NoiseReductionGraphView()
        {
            InitializeComponent();
        }
    }
}
