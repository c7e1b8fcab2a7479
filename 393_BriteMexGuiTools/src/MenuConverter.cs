using System.Windows;
using System.Windows.Input;
using FormsMenu = System.Windows.Forms.Menu;
using FormsMainMenu = System.Windows.Forms.MainMenu;
using FormsMenuItem = System.Windows.Forms.MenuItem;
using WpfMenu = System.Windows.Controls.Menu;
using WpfMenuItem = System.Windows.Controls.MenuItem;
using WpfSeparator = System.Windows.Controls.Separator;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Mirrors a WPF menu as a Windows Forms menu (the kernel window's menu): same headers and
    /// nesting, separators, check marks and enabled state following the WPF items; a click does
    /// what a click on the WPF item does (its Click handlers, then its command).
    /// </summary>
    public static class MenuConverter
    {
        public static FormsMenu CreateFormsMenu(WpfMenu wpfMenu)
        {
            var formsMenu = new FormsMainMenu();
            if (wpfMenu == null)
                return formsMenu;

            foreach (var item in wpfMenu.Items)
            {
                var formsItem = CreateFormsMenuItem(item);
                if (formsItem != null)
                    formsMenu.MenuItems.Add(formsItem);
            }
            return formsMenu;
        }

        static FormsMenuItem CreateFormsMenuItem(object item)
        {
            if (item is WpfSeparator)
                return new FormsMenuItem("-");

            var wpfItem = item as WpfMenuItem;
            // Only menu items and separators are mirrored; other content has no Forms counterpart.
            if (wpfItem == null)
                return null;

            var formsItem = new FormsMenuItem(HeaderText(wpfItem))
            {
                Enabled = wpfItem.IsEnabled,
                Visible = wpfItem.Visibility == Visibility.Visible,
                Checked = wpfItem.IsChecked
            };
            wpfItem.IsEnabledChanged += (sender, e) => formsItem.Enabled = (bool)e.NewValue;
            wpfItem.Checked += (sender, e) => formsItem.Checked = true;
            wpfItem.Unchecked += (sender, e) => formsItem.Checked = false;
            // The header may change later (e.g. a measure button's title).
            var headerDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(WpfMenuItem.HeaderProperty, typeof(WpfMenuItem));
            if (headerDescriptor != null)
                headerDescriptor.AddValueChanged(wpfItem, (sender, e) => formsItem.Text = HeaderText(wpfItem));

            if (wpfItem.Items.Count > 0)
            {
                foreach (var child in wpfItem.Items)
                {
                    var formsChild = CreateFormsMenuItem(child);
                    if (formsChild != null)
                        formsItem.MenuItems.Add(formsChild);
                }
            }
            else
            {
                formsItem.Click += (sender, e) => Click(wpfItem);
            }
            return formsItem;
        }

        /// <summary>
        /// As a click on the WPF item: its Click event, then its command (a routed command starts
        /// routing at the item).
        /// </summary>
        static void Click(WpfMenuItem wpfItem)
        {
            wpfItem.RaiseEvent(new RoutedEventArgs(WpfMenuItem.ClickEvent, wpfItem));
            if (wpfItem.Command == null)
                return;
            var routedCommand = wpfItem.Command as RoutedCommand;
            if (routedCommand != null)
                routedCommand.Execute(wpfItem.CommandParameter, wpfItem.CommandTarget ?? wpfItem);
            else
                wpfItem.Command.Execute(wpfItem.CommandParameter);
        }

        static string HeaderText(WpfMenuItem wpfItem)
        {
            // Headers are text in the OAE menus; other header content shows as its text form.
            return wpfItem.Header == null ? string.Empty : wpfItem.Header.ToString();
        }
    }
}
