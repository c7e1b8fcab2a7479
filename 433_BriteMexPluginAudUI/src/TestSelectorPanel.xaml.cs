/*
 * Code-behind that only builds the panel from its XAML through InitializeComponent.
 */
namespace BriteMex.Plugin.Aud.UI
{
    public partial class TestSelectorPanel
    {
        public TestSelectorPanel()
        {
            InitializeComponent();
        }
    }
}
