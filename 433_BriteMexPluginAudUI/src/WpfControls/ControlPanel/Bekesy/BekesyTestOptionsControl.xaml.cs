/*
 * Code-behind for a view derived from MeasureControl whose constructor only builds the content
 * defined in its XAML.
 */
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy
{
    /// <summary>
    /// Interaction logic for BekesyTestOptionsControl.xaml
    /// </summary>
    public partial class BekesyTestOptionsControl : MeasureControl.MeasureControl
    {
        public BekesyTestOptionsControl()
        {
            InitializeComponent();
        }
    }
}
