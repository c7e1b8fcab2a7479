/*
 * Code-behind for the latency view; its constructor only loads the view's markup through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    /// <summary>
    /// Interaction logic for LatencyView.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class LatencyView : MeasureControl
    {
        public LatencyView()
        {
            InitializeComponent();
        }        
    }
}
