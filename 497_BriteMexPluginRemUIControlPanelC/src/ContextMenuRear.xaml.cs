/*
 * Builds the rear-button context menu. Besides title, level, signal type and copy-to, it offers
 * duration, MPO coupler and real-ear levels, and a choice of button function through either menu
 * items or radio buttons. The constructor puts one ItemConfig per function in the Tag of both the
 * menu item and its radio button. Whichever control raises the change, the same ButtonFunction
 * reaches the base class. Submenu handlers read dialog values only when the named item itself is
 * the closing source.
 */
using BriteMex.GuiTools.WpfControls;
using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Interaction logic for ContextMenuRear.xaml
    /// </summary>
    public partial class ContextMenuRear : REMBaseContextMenu
    {
        public ContextMenuRear()
        {
            this.InitializeComponent();
                       
            ItemConfig inSignalItemConfig = new ItemConfig("", true, true);
            inSignalItemConfig.ButtonFunction = Data.Configuration.ButtonFunction.InternalReferenceSignal;
            inSignalItemConfig.HeaderContent = StringResource.InternalSignal;
            this.internalSignalMenuItem.Tag = inSignalItemConfig;
            // Both controls hold a reference to the same ItemConfig instance, so either can be the
            // source in contextMenu_ButtonFunctionChanged and yield InternalReferenceSignal.
            this.internaSignalRadioButton.Tag = inSignalItemConfig;

            ItemConfig mpoItemConfig = new ItemConfig("", true);
            mpoItemConfig.ButtonFunction = Data.Configuration.ButtonFunction.MPO;
            mpoItemConfig.HeaderContent = StringResource.MPO;
            this.mpoMenuItem.Tag = mpoItemConfig;
            // Same sharing for MPO: one ItemConfig is the Tag of both mpoMenuItem and
            // mpoRadioButton.
            this.mpoRadioButton.Tag = mpoItemConfig;

            ItemConfig changeTitleItemConfig = new ItemConfig("", StringResource.ChangeTitle);
            this.changeTitleMenuItem.Tag = changeTitleItemConfig;

            // Five configurations here, assigned before AddCopySettingsToButtonItems builds the
            // items; the subscription follows InitializeComponent, which creates copyToMenuItem.
            copyToMenuItem.CountButtonConfigurations = 5;
            copyToMenuItem.AddCopySettingsToButtonItems();
            copyToMenuItem.UseCopyToSettingChanged += new EventHandler<Plugin.EventArgs<int[]>>(copyToMenuItem_UseCopyToSettingChanged);
        }
        /// <summary>
        /// Passes the int array from the copy-to item straight to the base class.
        /// </summary>
        void copyToMenuItem_UseCopyToSettingChanged(object sender, Plugin.EventArgs<int[]> e)
        {
            this.OnUseCopyToSettingChanged(e.Value);
        }

        private void changeTitleMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Only the closing of changeTitleMenuItem itself reports the title; marking it handled
            // stops the bubbling event at this item.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "changeTitleMenuItem")
            {
                this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reports the title from the dialog's own event, independent of the submenu closing.
        /// </summary>
        private void changeTitleMenuItem_changeTitle(object sender, EventArgs e)
        {
            this.OnTitleChanged(this.buttonTitleMenuDialog.ButtonTitle);
        }

        private void levelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Only the closing of levelMenuItemDialog reads its Value, which is cast to int.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "levelMenuItemDialog")
            {
                this.OnLevelChange((int)this.levelMenuItemDialog.Value);
                e.Handled = true;
            }
        }
        
        private void signalTypeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item's Tag must be an ItemConfig carrying a string Tag, or the casts
            // throw.
            this.OnSignalTypeChanged((string)((ItemConfig)(e.OriginalSource as System.Windows.Controls.MenuItem).Tag).Tag);
        }

        private void durationTimeMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Duration is reported as a double read from durationTimeMenuItemDialog; the tested
            // name is the menu item, not the dialog.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "durationTimeMenuItem")
            {
                this.OnDurationChanged((double)this.durationTimeMenuItemDialog.Value);
                e.Handled = true;
            }
        }

        private void internalSignal_Click(object sender, RoutedEventArgs e)
        {
            // Sets the radio button shown as the menu item's Icon to the opposite of the clicked
            // item's IsChecked; nothing happens if the sender is not a MenuItem or its Icon is not
            // a RadioButton.
            var menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem != null)
            {
                var radioButton = menuItem.Icon as System.Windows.Controls.RadioButton;
                if (radioButton != null)
                {
                    radioButton.IsChecked = !((e.OriginalSource as System.Windows.Controls.MenuItem).IsChecked);
                }
            }
        }

        private void mpoCouplerLevelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // The coupler level comes from the non-VOC dialog and is reported, cast to int, only
            // when that dialog item closes.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "mpoCouplerLevelMenuDialogNonVOC")
            {
                this.OnMPOCouplerLevelChanged((int)this.mpoCouplerLevelMenuDialogNonVOC.Value);
                e.Handled = true;
            }
        }

        private void mpoRealEarLevelMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Same pattern for the real-ear level: reported only when its non-VOC dialog item is
            // the closing source.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "mpoRealEarLevelMenuDialogNonVOC")
            {
                this.OnMPORealEarLevelChanged((int)this.mpoRealEarLevelMenuDialogNonVOC.Value);
                e.Handled = true;
            }
        }

        private void contextMenu_ButtonFunctionChanged(object sender, RoutedEventArgs e)
        {
            // The sender's type picks the cast applied to OriginalSource; RadioButton and MenuItem
            // are unrelated types, so at most one of the two calls is made.
            if (sender is System.Windows.Controls.RadioButton)
            {
                this.OnButtonFunctionChanged(((ItemConfig)(e.OriginalSource as System.Windows.Controls.RadioButton).Tag).ButtonFunction);
            }
            if (sender is System.Windows.Controls.MenuItem)
            {
                this.OnButtonFunctionChanged(((ItemConfig)(e.OriginalSource as System.Windows.Controls.MenuItem).Tag).ButtonFunction);
            }
        }

        private void CopyToMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // Only the copy-to item's own opening is marked handled; child items' events keep
            // bubbling.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "copyToMenuItem")
            {
                e.Handled = true;
            }
        }
        private void CopyToMenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Only the copy-to item's own closing is marked handled.
            if ((e.OriginalSource as System.Windows.Controls.MenuItem).Name == "copyToMenuItem")
            {
                e.Handled = true;
            }
        }
    }
}
