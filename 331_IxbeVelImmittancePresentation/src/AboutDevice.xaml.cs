using System.Windows;

namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// The About Device dialog; its view model is an AboutDeviceVM (shown through the dialog service).
    /// </summary>
    public partial class AboutDevice : Window
    {
        public AboutDevice()
        {
            InitializeComponent();
        }
    }
}
