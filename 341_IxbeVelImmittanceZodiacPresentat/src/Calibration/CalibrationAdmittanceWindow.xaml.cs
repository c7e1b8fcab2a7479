/*
 * Code-behind for the admittance calibration window, a MeasureWindow whose constructor only loads
 * its markup content through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;

using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    [ExcludeFromCodeCoverage] //Zero implementation
    public partial class AdmittanceCalibrationWindow : MeasureWindow
    {
        public AdmittanceCalibrationWindow()
        {
            InitializeComponent();
        }
    }
}
