/*
 * Code-behind for the pressure calibration view; its constructor only loads the XAML layout and
 * adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NorsaVel.MeasureControls;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Interaction logic for PressureCalibration.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class PressureCalibration : MeasureControl
    {
        public PressureCalibration()
        {
            InitializeComponent();
        }
    }
}
