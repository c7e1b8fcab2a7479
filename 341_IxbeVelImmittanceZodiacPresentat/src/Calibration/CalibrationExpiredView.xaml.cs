/*
 * Code-behind for the calibration expiry view; its constructor only loads the markup content
 * through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;

using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    [ExcludeFromCodeCoverage]
    public partial class CalibrationExpiredView 
    {
        public CalibrationExpiredView()
        {
            InitializeComponent();
        }
    }
}
