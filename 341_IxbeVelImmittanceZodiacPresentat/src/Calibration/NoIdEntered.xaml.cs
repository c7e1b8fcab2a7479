using System.Windows.Controls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// UI control for invalid ID (saving the calibration without ID is not allowed)
    /// </summary>
    public partial class NoIdEntered : Grid
    {
        public NoIdEntered()
        {
            InitializeComponent();
        }
    }
}
