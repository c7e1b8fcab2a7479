/*
 * Code-behind for the reflex threshold result table; the constructor only loads its markup via
 * InitializeComponent.
 */
namespace IxbeVel.Immittance.UIElements
{
    using NorsaVel.MeasureControls;
    using System.Diagnostics.CodeAnalysis;
    [ExcludeFromCodeCoverage]
    public partial class ReflexThresholdResultTable : MeasureControl
    {
        public ReflexThresholdResultTable()
        {
            InitializeComponent();
        }
    }
}
