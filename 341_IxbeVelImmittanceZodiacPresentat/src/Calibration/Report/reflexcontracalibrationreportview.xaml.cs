/*
 * Code-behind for the contra reflex calibration report view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
    public partial class ReflexContraCalibrationReportView : UserControl
    {
        public ReflexContraCalibrationReportView()
        {
            InitializeComponent();
        }
    }
}
