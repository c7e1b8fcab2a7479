/*
 * Click handlers for shared context-menu items whose Icon holds a radio button or check box, so
 * that clicking anywhere on the item changes the state of the control in its icon.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for CommonContextMenus.xaml
    /// </summary>
    public partial class CommonContextMenus : ResourceDictionary
    {
        private void CheckRadioButton(object sender, RoutedEventArgs e)
        {
           MenuItem mi = sender as MenuItem;
           if (mi != null)
           {
              RadioButton rb = mi.Icon as RadioButton;
              if (rb != null)
              {
                 // Selecting only ever sets the radio button to true rather than toggling it, so
                 // clicking an already selected item leaves it selected.
                 rb.IsChecked = true;
              }
           }
        }

        private void CheckCheckBox(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi != null)
            {
                CheckBox cb = mi.Icon as CheckBox;
                if (cb != null)
                {
                    // IsChecked is a nullable bool, and the lifted negation keeps null as null, so
                    // an indeterminate check box stays indeterminate.
                    cb.IsChecked = !cb.IsChecked;
                }
            }
        }
    }
}
