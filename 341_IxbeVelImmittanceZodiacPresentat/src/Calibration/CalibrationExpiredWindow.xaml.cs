/*
 * Code-behind for the measure window shown when calibration has expired; it only loads its XAML
 * content.
 */
using System.Windows;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Interaction logic for CalibrationExpiredWindow.xaml
    /// </summary>
    public partial class CalibrationExpiredWindow : MeasureWindow
    {
        public CalibrationExpiredWindow()
        {
            InitializeComponent();
        }
    }
}
