/*
 * Code-behind for the SISI comment table view; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiCommentTable
{
    /// <summary>
    /// Interaction logic for SiSiCommentTableView.xaml
    /// </summary>
    public partial class SiSiCommentTableView : UserControl
    {
        public SiSiCommentTableView()
        {
            InitializeComponent();
        }
    }
}
