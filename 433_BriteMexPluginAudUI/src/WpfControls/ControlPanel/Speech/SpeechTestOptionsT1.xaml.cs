/*
 * Code-behind for the first speech test-options view: a MeasureControl whose constructor only
 * loads its XAML-defined content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using NorsaVel.CommonControls;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    ///     Interaction logic for SpeechTestOptionsT1.xaml
    /// </summary>
    public partial class SpeechTestOptionsT1 : MeasureControl.MeasureControl
    {
        public SpeechTestOptionsT1()
        {
            InitializeComponent();
        }
    }
}
