/*
 * Code-behind whose constructor only loads the control's XAML-defined layout.
 */
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.SequenceDialog
{
    public partial class ReflexThresholdOptionsDialog : MeasureControl
    {
        public ReflexThresholdOptionsDialog()
        {
            InitializeComponent();
        }
    }
}
