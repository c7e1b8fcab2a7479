using System.Windows;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    /// <summary>
    /// Interaction logic for AcceptUploadWindow.xaml; its view model binds the content.
    /// </summary>
    public partial class AcceptUploadWindow : Window
    {
        public AcceptUploadWindow()
        {
            InitializeComponent();
        }
    }
}
