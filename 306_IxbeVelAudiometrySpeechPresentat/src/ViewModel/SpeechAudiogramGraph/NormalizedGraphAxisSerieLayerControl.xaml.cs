/*
 * Code-behind for the WPF user control; the constructor only loads its XAML layout.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    using System.Windows.Controls;

    public partial class NormalizedGraphAxisSerieLayerControl : UserControl
    {
        public NormalizedGraphAxisSerieLayerControl()
        {
            InitializeComponent();
        }
    }
}
