/*
 * Code-behind for the ear response graph view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.EarResponseGraph
{
    public partial class EarResponseGraphView : UserControl
    {
        public EarResponseGraphView()
        {
            InitializeComponent();
        }
    }
}
