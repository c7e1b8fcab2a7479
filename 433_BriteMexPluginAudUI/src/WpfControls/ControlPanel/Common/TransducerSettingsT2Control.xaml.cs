/*
 * Code-behind for the T2 transducer settings measure control; construction only loads the markup,
 * with no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    /// <summary>
    /// Interaction logic for TransducerSettingsT2Control.xaml
    /// </summary>
    public partial class TransducerSettingsT2Control : MeasureControl.MeasureControl
    {
        public TransducerSettingsT2Control()
        {
            InitializeComponent();
        }
    }
}
