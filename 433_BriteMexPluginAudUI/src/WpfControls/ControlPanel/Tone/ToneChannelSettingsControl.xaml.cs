/*
 * Code-behind for a MeasureControl-derived view; its constructor only loads the XAML.
 */
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public partial class ToneChannelSettingsControl : MeasureControl.MeasureControl
    {
        public ToneChannelSettingsControl()
        {
            InitializeComponent();
        }
    }
}
