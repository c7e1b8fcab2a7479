/*
 * Code-behind for a latency control panel, a MeasureControl that only loads its XAML-defined
 * components.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [ExcludeFromCodeCoverage]//Not a unit testable implementation
    public partial class LatencyControlPanel : MeasureControl
    {
        public LatencyControlPanel()
        {
            InitializeComponent();
        }
    }
}
