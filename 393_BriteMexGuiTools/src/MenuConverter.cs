using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FormsMainMenu = System.Windows.Forms.MainMenu;
using FormsMenu = System.Windows.Forms.Menu;
using FormsMenuItem = System.Windows.Forms.MenuItem;
using WpfMenu = System.Windows.Controls.Menu;
using WpfMenuItem = System.Windows.Controls.MenuItem;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Mirrors a WPF menu as a Windows Forms menu (the kernel shows a test modality's menu as a
    /// Forms menu): each item keeps its header, enabled and checked state and sub-items, and a
    /// click runs the WPF item (its command, else its Click), as ToolbarConverter does for
    /// toolbars.
    /// </summary>
    public static class MenuConverter
    {
        public static FormsMenu CreateFormsMenu(WpfMenu wpfMenu)
        {
            var formsMenu = new FormsMainMenu();
            if (wpfMenu != null)
            {
                AddItems(wpfMenu, formsMenu);
            }
            return formsMenu;
        }

        private static void AddItems(ItemsControl wpfItems, FormsMenu formsMenu)
        {
            foreach (var item in wpfItems.Items)
            {
                if (item is Separator)
                {
                    formsMenu.MenuItems.Add(new FormsMenuItem("-"));
                    continue;
                }

                // Items that are not menu items (e.g. data items without a container) are left out.
                var wpfItem = item as WpfMenuItem;
                if (wpfItem == null || wpfItem.Visibility != Visibility.Visible)
                {
                    continue;
                }

                var formsItem = new FormsMenuItem(HeaderText(wpfItem))
                {
                    Enabled = wpfItem.IsEnabled,
                    Checked = wpfItem.IsChecked
                };

                if (wpfItem.HasItems)
                {
                    AddItems(wpfItem, formsItem);
                }
                else
                {
                    formsItem.Click += (sender, e) => Execute(wpfItem);
                }

                formsMenu.MenuItems.Add(formsItem);
            }
        }

        private static string HeaderText(WpfMenuItem wpfItem)
        {
            // A WPF access key is marked with '_', a Forms one with '&'.
            var header = wpfItem.Header as string ?? (wpfItem.Header != null ? wpfItem.Header.ToString() : string.Empty);
            return header.Replace("&", "&&").Replace('_', '&');
        }

        private static void Execute(WpfMenuItem wpfItem)
        {
            if (wpfItem.Command == null)
            {
                wpfItem.RaiseEvent(new RoutedEventArgs(WpfMenuItem.ClickEvent, wpfItem));
                return;
            }

            // A RoutedCommand is given the WPF item as its target so routing starts from that item.
            var routedCommand = wpfItem.Command as RoutedCommand;
            if (routedCommand != null)
                routedCommand.Execute(wpfItem.CommandParameter, wpfItem.CommandTarget ?? wpfItem);
            else
                wpfItem.Command.Execute(wpfItem.CommandParameter);
        }
    }
}
