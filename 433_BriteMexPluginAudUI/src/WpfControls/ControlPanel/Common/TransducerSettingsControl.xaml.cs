/*
 * Code-behind for a transducer settings measure control; its constructor only loads the markup.
 */
using System.Diagnostics.CodeAnalysis;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    public partial class TransducerSettingsControl : MeasureControl.MeasureControl
    {
        public TransducerSettingsControl()
        {
            InitializeComponent();
        }
    }
}
