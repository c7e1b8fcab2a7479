/*
 * Code-behind for the report's deflection graph control; the constructor only loads its markup via
 * InitializeComponent.
 */
namespace IxbeVel.Immittance.UIElements
{
    using NorsaVel.MeasureControls;
    using System.Diagnostics.CodeAnalysis;
    [ExcludeFromCodeCoverage]
    public partial class ReflexThresholdReportDeflectionGraph : MeasureControl
    {
        public ReflexThresholdReportDeflectionGraph()
        {
            InitializeComponent();
        }
    }
}
