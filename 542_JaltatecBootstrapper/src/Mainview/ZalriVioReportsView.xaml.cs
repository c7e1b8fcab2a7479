using System.Windows.Controls;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Interaction logic for ZalriVioReportsView.xaml
    /// </summary>
    public partial class ZalriVioReportsView : UserControl
    {
        /// <summary>
        /// Loads the markup defined in ZalriVioReportsView.xaml.
        /// </summary>
        public ZalriVioReportsView()
        {
            InitializeComponent();
        }
    }
}
