/*
 * Click handlers for context menu items whose Icon holds a radio button or check box, so clicking
 * the item text changes that control.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class SpeechContextMenus : ResourceDictionary
    {
        private void CheckRadioButton(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                var radioButton = menuItem.Icon as RadioButton;
                if (radioButton != null)
                {
                    // Only checks the radio button. Unchecking the other radio buttons in its
                    // group is left to WPF's grouping.
                    radioButton.IsChecked = true;
                }
            }
        }

        private void CheckCheckBox(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                var checkBox = menuItem.Icon as CheckBox;
                if (checkBox != null)
                {
                    // IsChecked is a bool?, and ! on null gives null. An indeterminate check box
                    // therefore stays indeterminate instead of toggling.
                    checkBox.IsChecked = !checkBox.IsChecked;
                }
            }
        }

    }
}
