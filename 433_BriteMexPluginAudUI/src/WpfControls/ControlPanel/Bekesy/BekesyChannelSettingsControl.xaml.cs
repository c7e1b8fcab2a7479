/*
 * Code-behind for a WPF user control whose constructor only builds the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy
{
    /// <summary>
    /// Interaction logic for BekesyChannelSettingsControl.xaml
    /// </summary>
    public partial class BekesyChannelSettingsControl : UserControl
    {
        public BekesyChannelSettingsControl()
        {
            InitializeComponent();
        }
    }
}
