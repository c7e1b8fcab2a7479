using System.Windows;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    /// <summary>
    /// Interaction logic for BcMsOrFhQuestion.xaml; its view model binds the content.
    /// </summary>
    public partial class BcMsOrFhQuestion : Window
    {
        public BcMsOrFhQuestion()
        {
            InitializeComponent();
        }
    }
}
