using System.Windows.Controls;

namespace IxbeVel.Pmm.CommonPresentation.ViewModel
{
    /// <summary>
    /// Interaction logic for DataTableView.xaml
    /// </summary>
    public partial class DataTableView : UserControl
    {
        /// <summary>
        /// Code-behind only builds the XAML tree; the view holds no logic of its own.
        /// </summary>
        public DataTableView()
        {
            InitializeComponent();
        }
    }
}
