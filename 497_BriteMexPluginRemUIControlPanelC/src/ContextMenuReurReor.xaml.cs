/*
 * Builds a smaller context menu with title, level, signal type, duration and button function, but
 * without copy-to settings or radio buttons. The handlers pass values from dialogs and from
 * ItemConfig Tags to the REMBaseContextMenu base class. Submenu handlers act only when the named
 * item is the event's own source.
 */
using BriteMex.GuiTools.WpfControls;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Interaction logic for ContextMenuReurReor.xaml
    /// </summary>
    public partial class ContextMenuReurReor : REMBaseContextMenu
    {
        public ContextMenuReurReor()
        {
            this.InitializeComponent();

            // The ItemConfig in the Tag supplies InternalReferenceSignal to
            // contextMenu_ButtonFunctionChanged; it is set after InitializeComponent has created
            // the item.
            ItemConfig inSignalItemConfig = new ItemConfig("", true, true);
            inSignalItemConfig.ButtonFunction = Data.Configuration.ButtonFunction.InternalReferenceSignal;
            inSignalItemConfig.HeaderContent = StringResource.InternalSignal;
            this.internalSignalMenuItem.Tag = inSignalItemConfig;

            ItemConfig changeTitleItemConfig = new ItemConfig("", StringResource.ChangeTitle);
            this.changeTitleMenuItem.Tag = changeTitleItemConfig;
            
        }

        private void contextMenu_ButtonFunctionChanged(object sender, RoutedEventArgs e)
        {
            // The clicked item's Tag must be an ItemConfig, or the cast throws.
            this.OnButtonFunctionChanged(((ItemConfig)(e.OriginalSource as System.Windows.Controls.MenuItem).Tag).ButtonFunction);
        }

        private void changeTitleMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // The name test keeps closings of nested items from reporting a title; marking it
            // handled ends bubbling here.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "changeTitleMenuItem")
            {
                this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The title is also reported from the dialog's own event.
        /// </summary>
        private void changeTitleMenuItem_changeTitle(object sender, EventArgs e)
        {
            this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
        }

        private void levelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Only the dialog item's own closing reports its Value, cast to int.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "levelMenuItemDialog")
            {
                this.OnLevelChange((int)this.levelMenuItemDialog.Value);
                e.Handled = true;
            }
        }

        private void signalTypeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item must carry an ItemConfig whose Tag is a string.
            this.OnSignalTypeChanged((string)((ItemConfig)(e.OriginalSource as System.Windows.Controls.MenuItem).Tag).Tag);
        }

        private void durationTimeMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Duration is read as a double when durationTimeMenuItem itself closes.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "durationTimeMenuItem")
            {
                this.OnDurationChanged((double)this.durationTimeMenuItemDialog.Value);
                e.Handled = true;
            }
        }
    }
}
