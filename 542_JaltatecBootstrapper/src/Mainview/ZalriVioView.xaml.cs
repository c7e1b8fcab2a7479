using System.Windows.Controls;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Interaction logic for ZalriVioView.xaml
    /// </summary>
    public partial class ZalriVioView : UserControl
    {
        /// <summary>
        /// Loads the markup defined in ZalriVioView.xaml.
        /// </summary>
        public ZalriVioView()
        {
            InitializeComponent();
        }
    }
}
