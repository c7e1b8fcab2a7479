using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class ToneContextMenus : ResourceDictionary
    {
        // Mark the clicked radio button as checked whenever that MenuItem is clicked
        private void CheckRadioButton(object sender, RoutedEventArgs e)
        {
            // Ignores senders that are not menu items.
            var menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                // Only menu items whose Icon is a RadioButton are handled. Any other icon is
                // ignored.
                var radioButton = menuItem.Icon as RadioButton;
                if (radioButton != null)
                {
                    // Setting true is enough; WPF unchecks the other radio buttons in the same
                    // group.
                    radioButton.IsChecked = true;
                }
            }
        }

        // Mark the clicked checkbox as checked whenever that MenuItem is clicked
        private void CheckCheckBox(object sender, RoutedEventArgs e)
        {
            // Ignores senders that are not menu items.
            var menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                var checkBox = menuItem.Icon as CheckBox;
                if (checkBox != null)
                {
                    // Inverts a two-state checkbox. An indeterminate (null) state stays null.
                    checkBox.IsChecked = checkBox.IsChecked == null ? null : !checkBox.IsChecked;
                }
            }
        }
    }
}
