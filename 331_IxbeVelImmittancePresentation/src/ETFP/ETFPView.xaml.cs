/*
 * Code-behind for the ETFP measurement view, a MeasureControl whose constructor only loads its
 * XAML through InitializeComponent.
 */
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.ETFP
{
    /// <summary>
    /// Interaction logic for EtfpView.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class ETFPView : MeasureControl
    {
        public ETFPView()
        {
            InitializeComponent();
        }


    }
}
