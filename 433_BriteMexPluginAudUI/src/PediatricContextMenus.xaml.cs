/*
 * Click handlers for context menus in this resource dictionary, where a menu item carries a
 * RadioButton or CheckBox as its icon and clicking the item drives that control.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// Interaction logic for PediatricContextMenus.xaml
  /// </summary>
  partial class PediatricContextMenus : ResourceDictionary
  {
    private void CheckRadioButton(object sender, RoutedEventArgs e)
    {
      var menuItem = sender as MenuItem;
      if (menuItem != null)
      {
        var radioButton = menuItem.Icon as RadioButton;
        if (radioButton != null)
          radioButton.IsChecked = true;
      }
    }

    private void CheckCheckBox(object sender, RoutedEventArgs e)
    {
      var menuItem = sender as MenuItem;
      if (menuItem != null)
      {
        var checkBox = menuItem.Icon as CheckBox;
        // Negating a bool? leaves null as null, so an indeterminate check box stays indeterminate
        // while true and false swap.
        if (checkBox != null)
          checkBox.IsChecked = !checkBox.IsChecked;
      }
    }
  }
}
