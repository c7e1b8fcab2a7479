/*
 * Window whose password boxes PasswordWindowVM reads directly to check or change the calibration
 * password.
 */
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Interaction logic for PasswordWindow.xaml
    /// </summary>
    public partial class PasswordWindow : MeasureWindow
    {
        public PasswordWindow()
        {
            // Builds the XAML layout, creating the named password boxes the view model reads.
            InitializeComponent();
        }
    }
}
