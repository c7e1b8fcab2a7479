/*
 * Code-behind for the test-input panel view; its constructor only loads the markup-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// Interaction logic for TestInputControl
    /// </summary>
    public partial class TestInputControl : BriteMex.MeasureControl.MeasureControl
    {
        public TestInputControl()
        {
            InitializeComponent();
        }
    }
}
