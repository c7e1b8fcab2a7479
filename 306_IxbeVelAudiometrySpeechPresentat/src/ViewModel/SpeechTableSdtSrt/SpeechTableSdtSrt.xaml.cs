/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent, holding no state of its own.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableSdtSrt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SpeechTableSdtSrt.xaml
    /// </summary>
    public partial class SpeechTableSdtSrt : UserControl
    {
        #region constructor

        public SpeechTableSdtSrt()
        {
            InitializeComponent();
        }

        #endregion

    }
}
