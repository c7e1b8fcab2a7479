/*
 * Code-behind for the dynamic tymp table view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IxbeVel.Immittance.Reporting.TympTable {
    public partial class TympTableDynamicView : UserControl {
        public TympTableDynamicView() {
            InitializeComponent();
        }
    }
}
