/*
 * Code-behind for the coupler information view; the constructor only loads the layout defined in
 * its XAML.
 */
using System.Windows.Controls;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdCouplerInfo
{
    public partial class RecdCouplerInfoView
    {
        public RecdCouplerInfoView()
        {
            InitializeComponent();
        }
    }
}
