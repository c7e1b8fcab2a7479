using System.Windows.Controls;

namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// The probe-tone drop-down of the control panels; its view model is a ProbeToneSelectionVM.
    /// </summary>
    public partial class ProbeToneSelector : UserControl
    {
        public ProbeToneSelector()
        {
            InitializeComponent();
        }
    }
}
