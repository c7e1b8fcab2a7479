using System.Windows.Controls;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the StatusText element from the XAML, so that field stays
        /// null until this call.
        /// </summary>
        public ProgressDialog()
        {
            InitializeComponent();
        }

    }
}
