/*
 * Code-behind for a WPF user control whose layout lives in its XAML, and the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph.PediatricFrontPage
{
    /// <summary>
    /// Interaction logic for PediatricView.xaml
    /// </summary>
    public partial class PediatricView : UserControl
    {
        public PediatricView()
        {
            InitializeComponent();
        }
    }
}
