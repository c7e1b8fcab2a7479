/*
 * Code-behind for the noise reduction legend view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionLegend
{
    public partial class NoiseReductionLegendView : UserControl
    {
        public NoiseReductionLegendView()
        {
            this.InitializeComponent();
        }
    }
}
