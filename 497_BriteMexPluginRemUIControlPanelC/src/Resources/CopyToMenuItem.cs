/*
 * WPF menu item whose submenu holds a checkable "Button n" entry per button configuration; entries
 * stay open on click so several can be ticked. The owner sets CountButtonConfigurations, calls
 * AddCopySettingsToButtonItems to rebuild the entries and ToggleTheSourceItem to disable the
 * source, and when the submenu closes receives the ticked indexes through UseCopyToSettingChanged;
 * UpdateMenuItemChecked clears the ticks for the next use.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    /// <summary>
    /// "Copy to" entry of a measure button's context menu: one checkable entry per button
    /// (CountButtonConfigurations); when its submenu closes it reports the checked button indexes.
    /// </summary>
    public class CopyToMenuItem : MenuItem
    {
        public CopyToMenuItem()
        {
            Header = "Copy to";
            // ItemsSource is bound to the observable collection, so entries added or cleared later
            // appear without resetting it.
            ItemsSource = CopyButtonItems;
            SubmenuClosed += MenuItem_SubmenuClosed;
        }

        public ObservableCollection<MenuItem> CopyButtonItems { get; } = new ObservableCollection<MenuItem>();

        public int CountButtonConfigurations { get; set; }

        public event EventHandler<EventArgs<int[]>> UseCopyToSettingChanged;

        public void AddCopySettingsToButtonItems()
        {
            CopyButtonItems.Clear();
            // Rebuilds from scratch, so earlier ticks and disabled states are lost; a count of 3
            // gives "Button 1" to "Button 3" at indexes 0 to 2, and zero or a negative count
            // leaves the submenu empty.
            for (int i = 0; i < CountButtonConfigurations; i++)
            {
                CopyButtonItems.Add(new MenuItem { Header = "Button " + (i + 1), IsCheckable = true, StaysOpenOnClick = true });
            }
        }

        /// <summary>Enables every entry but the source button's, so settings are not copied onto themselves.</summary>
        public void ToggleTheSourceItem(int buttonIdx)
        {
            foreach (var item in CopyButtonItems)
            {
                item.IsEnabled = true;
            }
            // buttonIdx is zero-based and must be below the entry count, otherwise the indexer
            // throws ArgumentOutOfRangeException.
            CopyButtonItems[buttonIdx].IsEnabled = false;
        }

        public int[] GetCheckedButtonIndex()
        {
            // Returns zero-based indexes in ascending order, or an empty array when nothing is
            // ticked.
            return Enumerable.Range(0, CopyButtonItems.Count).Where(i => CopyButtonItems[i].IsChecked).ToArray();
        }

        public void UpdateMenuItemChecked()
        {
            foreach (var item in CopyButtonItems)
            {
                item.IsChecked = false;
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Returning true makes each MenuItem in the source its own container instead of being
            // wrapped in a new MenuItem, so the header, checkability and stay-open setting given
            // above take effect.
            return true;
        }

        private void MenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            // SubmenuClosed is a routed event that can reach this item from its entries too; only
            // this item's own closing reports the selection.
            if (e.OriginalSource == this)
            {
                UseCopyToSettingChanged?.Invoke(this, new EventArgs<int[]>(GetCheckedButtonIndex()));
            }
        }
    }
}
