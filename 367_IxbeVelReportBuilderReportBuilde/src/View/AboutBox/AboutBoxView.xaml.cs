using System.Windows.Controls;

namespace IxbeVel.ReportBuilder.ReportBuilder.View.AboutBox
{
    /// <summary>
    /// Interaction logic for AboutBoxView.xaml
    /// </summary>
    public partial class AboutBoxView : UserControl
    {
        public AboutBoxView()
        {
            // Loads the XAML so buttonOK exists; accessing named elements before this call yields
            // null.
            InitializeComponent();
        }
    }
}
