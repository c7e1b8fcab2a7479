/*
 * Code-behind for the ABLB graph control; it only loads the XAML markup.
 */
using System.Windows.Controls;

namespace IxbeVel.Audiometry.AblbPresentation.ViewModel.AblbGraph
{
    public partial class AblbGraphView : UserControl
    {
        public AblbGraphView()
        {
            InitializeComponent();
        }
    }
}
