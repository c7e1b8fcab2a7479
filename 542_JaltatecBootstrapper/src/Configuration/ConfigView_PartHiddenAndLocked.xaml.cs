/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigView_PartHiddenAndLocked.xaml
    /// </summary>
    public partial class ConfigView_PartHiddenAndLocked : UserControl
    {
        public ConfigView_PartHiddenAndLocked()
        {
            InitializeComponent();
        }
    }
}
