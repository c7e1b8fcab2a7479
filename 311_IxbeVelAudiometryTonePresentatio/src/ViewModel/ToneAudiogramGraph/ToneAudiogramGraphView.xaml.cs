/*
 * WPF user control code-behind whose constructor only loads the layout defined in XAML.
 */
namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
#region Namespace
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;
#endregion

    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Interaction logic for ToneAudiogramGraphView.xaml
    /// </summary>
    public partial class ToneAudiogramGraphView : UserControl
    {
        public ToneAudiogramGraphView()
        {
            // Builds the element tree from the XAML; named child elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
