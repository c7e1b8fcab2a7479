/*
 * Code-behind for the decay view; its constructor only loads the XAML-defined content.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [ExcludeFromCodeCoverage]
    public partial class DecayView
    {
        public DecayView()
        {
            this.InitializeComponent();
        }
    }
}
