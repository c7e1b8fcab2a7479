/*
 * Code-behind for the ETFP control panel, a MeasureControl whose constructor only loads its XAML
 * through InitializeComponent.
 */
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.ETFP
{
    /// <summary>
    /// Interaction logic for EtfpControlPanel.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class ETFPControlPanel : MeasureControl
    {
        public ETFPControlPanel()
        {
            InitializeComponent();
        }
    }
}
