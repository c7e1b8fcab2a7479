/*
 * Code-behind for the reflex threshold graph; the constructor only loads its markup through
 * InitializeComponent.
 */
namespace IxbeVel.Immittance.UIElements
{
    using NorsaVel.MeasureControls;
    using System.Diagnostics.CodeAnalysis;
    [ExcludeFromCodeCoverage]
    public partial class ReflexThresholdGraph : MeasureControl
    {
        public ReflexThresholdGraph()
        {
            InitializeComponent();
        }
    }
}
