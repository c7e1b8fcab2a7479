/*
 * Code-behind for the reflex decay control panel; its constructor only loads the XAML-defined
 * content.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    [ExcludeFromCodeCoverage]
    public partial class ReflexDecayControlPanel
    {
        public ReflexDecayControlPanel()
        {
            this.InitializeComponent();
        }
    }
}
