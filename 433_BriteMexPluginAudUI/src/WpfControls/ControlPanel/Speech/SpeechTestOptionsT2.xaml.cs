/*
 * Code-behind for the second speech test-options view; like the first, its constructor only calls
 * InitializeComponent to load the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using NorsaVel.CommonControls;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    ///     Interaction logic for SpeechTestOptionsT2.xaml
    /// </summary>
    public partial class SpeechTestOptionsT2 : MeasureControl.MeasureControl
    {
        public SpeechTestOptionsT2()
        {
            InitializeComponent();
        }
    }
}
