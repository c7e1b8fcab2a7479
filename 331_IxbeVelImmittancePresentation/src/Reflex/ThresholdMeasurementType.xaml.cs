/*
 * Code-behind for the threshold measurement type selector; its constructor only loads the
 * XAML-defined content.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [ExcludeFromCodeCoverage]
    public partial class ThresholdMeasurementType
    {
        public ThresholdMeasurementType()
        {
            this.InitializeComponent();
        }
    }
}
