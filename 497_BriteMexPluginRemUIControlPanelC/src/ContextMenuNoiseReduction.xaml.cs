/*
 * Builds the context menu for a noise-reduction button and turns its clicks and submenu closings
 * into calls on the REMBaseContextMenu base class for title, level, signal type, button function
 * and copy-to settings. The constructor wires up the copy-to submenu and stores ItemConfig objects
 * in item Tags. The click handlers later read those Tags back, so every item they handle must
 * carry an ItemConfig.
 */
using BriteMex.GuiTools.WpfControls;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Interaction logic for ContextMenuNoiseReduction.xaml
    /// </summary>
    public partial class ContextMenuNoiseReduction : REMBaseContextMenu
    {
        public ContextMenuNoiseReduction()
        {
            this.InitializeComponent();
            // The count is assigned before AddCopySettingsToButtonItems runs so that call sees
            // three configurations; the rear menu uses five.
            copyToMenuItem.CountButtonConfigurations = 3;
            copyToMenuItem.AddCopySettingsToButtonItems();
            copyToMenuItem.UseCopyToSettingChanged += new EventHandler<Plugin.EventArgs<int[]>>(copyToMenuItem_UseCopyToSettingChanged);

            // contextMenu_ButtonFunctionChanged reads this ItemConfig from the Tag to learn which
            // function was picked, here InternalReferenceSignal.
            ItemConfig inSignalItemConfig = new ItemConfig("", true, true);
            inSignalItemConfig.ButtonFunction = Data.Configuration.ButtonFunction.InternalReferenceSignal;
            inSignalItemConfig.HeaderContent = StringResource.InternalSignal;
            this.internalSignalMenuItem.Tag = inSignalItemConfig;

            ItemConfig changeTitleItemConfig = new ItemConfig("", StringResource.ChangeTitle);
            this.changeTitleMenuItem.Tag = changeTitleItemConfig;
        }

        /// <summary>
        /// Passes the int array carried by the copy-to item's event unchanged to the base class.
        /// </summary>
        void copyToMenuItem_UseCopyToSettingChanged(object sender, Plugin.EventArgs<int[]> e)
        {
            this.OnUseCopyToSettingChanged(e.Value);
        }

        private void changeTitleMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // SubmenuClosed bubbles up from nested items, so the name test lets only the closing
            // of changeTitleMenuItem itself report the title; marking it handled stops the event
            // at this item.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "changeTitleMenuItem")
            {
                this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reports the same dialog title through the dialog's own event, independent of the submenu
        /// closing.
        /// </summary>
        private void changeTitleMenuItem_changeTitle(object sender, EventArgs e)
        {
            this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
        }

        private void levelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Here the closing source must be the dialog item itself; its Value is cast to int
            // before being reported.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "levelMenuItemDialog")
            {
                this.OnLevelChange((int)this.levelMenuItemDialog.Value);
                e.Handled = true;
            }
        }

        private void signalTypeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item's Tag must be an ItemConfig whose own Tag is a string, or the casts
            // throw InvalidCastException.
            this.OnSignalTypeChanged((string)((ItemConfig)(e.OriginalSource as System.Windows.Controls.MenuItem).Tag).Tag);
        }

        private void contextMenu_ButtonFunctionChanged(object sender, RoutedEventArgs e)
        {
            this.OnButtonFunctionChanged(((ItemConfig)(e.OriginalSource as System.Windows.Controls.MenuItem).Tag).ButtonFunction);
        }

        private void CopyToMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Only the copy-to item's own opening is marked handled; events from its child items
            // keep bubbling.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "copyToMenuItem")
            {
                e.Handled = true;
            }
        }
        private void CopyToMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {               
            // Only the copy-to item's own closing is marked handled; closings of its child items
            // keep bubbling.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "copyToMenuItem")
            {
                e.Handled = true;
            }
        }
    }
}
