/*
 * A menu item whose radio button click raises UseAdvancedFrequencySettingChanged with the value
 * false.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.GuiTools.WpfControls;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Interaction logic for frequencyMenuDialog.xaml
    /// </summary>
    public partial class FrequencyMenuDialog : System.Windows.Controls.MenuItem
    {
        public event System.EventHandler<BriteMex.Plugin.EventArgs<bool>> UseAdvancedFrequencySettingChanged;

        public FrequencyMenuDialog()
        {
            this.InitializeComponent();
            // XAML bindings resolve against this control itself.
            this.DataContext = this;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Each child item acts as its own container, so items are not wrapped in generated
            // MenuItems.
            return true;
        }
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Raises the event with false on every click; if there are no subscribers, nothing
            // happens.
            if (UseAdvancedFrequencySettingChanged != null)
            { UseAdvancedFrequencySettingChanged(this, new BriteMex.Plugin.EventArgs<bool>(false)); }
        }
    }
}
