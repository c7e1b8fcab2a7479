using System.Windows;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    /// <summary>
    /// Interaction logic for ServiceWindow.xaml; its view model binds the content.
    /// </summary>
    public partial class ServiceWindow : Window
    {
        public ServiceWindow()
        {
            InitializeComponent();
        }
    }
}
