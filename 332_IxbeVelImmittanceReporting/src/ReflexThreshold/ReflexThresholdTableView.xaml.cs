/*
 * Code-behind for the reflex threshold table view, a MeasureControl whose constructor only loads
 * its XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
    [ExcludeFromCodeCoverage]
    public partial class ReflexThresholdTableView : MeasureControl
    {
        public ReflexThresholdTableView()
        {
            InitializeComponent();
        }
    }
}
