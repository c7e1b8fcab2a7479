/*
 * Code-behind for the admittance calibration view; its constructor only loads the markup content
 * through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;

using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    [ExcludeFromCodeCoverage] //Zero implementation
    public partial class AdmittanceCalibration 
    {
        public AdmittanceCalibration()
        {
            InitializeComponent();
        }
    }
}
