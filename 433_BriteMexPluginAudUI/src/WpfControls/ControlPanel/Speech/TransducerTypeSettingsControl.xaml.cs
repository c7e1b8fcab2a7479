/*
 * Code-behind for the transducer-type settings view; its only logic is the constructor loading the
 * markup content through InitializeComponent.
 */
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// Interaction logic for TransducerTypeSettingsControl.xaml
    /// </summary>
    public partial class TransducerTypeSettingsControl : BriteMex.MeasureControl.MeasureControl
    {
        public TransducerTypeSettingsControl()
        {
            InitializeComponent();
        }
    }
}
