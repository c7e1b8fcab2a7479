/*
 * A menu item whose submenu is a fixed list of six checkable entries, labelled with a resource
 * string and the numbers 1 to 6. Callers disable one source entry with ToogleTheSourceItem, read
 * the checked positions with GetCheckedButtonIndex and clear them with UpdateMenuItemChecked.
 * UseCopyToSettingChanged is raised whenever the submenu closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.OaeConfiguration.ConfigItems;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public partial class CopyToMenuItem : MenuItem
    {
        #region Properties
        /// <summary>
        /// Gets or sets the CopyButtonItems
        /// </summary>
        public ObservableCollection<MenuItem> CopyButtonItems
        {
            get { return copyButtonItems; }
            set { copyButtonItems = value; }
        }
        /// <summary>
        /// Initialized inline so the constructor can fill it before it becomes the ItemsSource.
        /// </summary>
        private ObservableCollection<MenuItem> copyButtonItems = new ObservableCollection<MenuItem>();
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyToMenuItem"/> class.
        /// </summary>
        public CopyToMenuItem()
        {
            InitializeComponent();
            
            for (int i = 0; i < 6; i++)
            {
                // StaysOpenOnClick keeps the submenu open, so several entries can be checked in
                // one visit.
                copyButtonItems.Add(new MenuItem() { Header = StringResources.strButton + " " + (i + 1).ToString(), IsCheckable = true, StaysOpenOnClick = true });
            }

            this.ItemsSource = CopyButtonItems;

        }
        #endregion

        /// <summary>
        /// Re-enables every entry, then disables only the one at buttonIdx, which must lie in 0 to
        /// Count-1 or the collection indexer throws.
        /// </summary>
        public void ToogleTheSourceItem(int buttonIdx)
        {
            for (int i = 0; i < this.CopyButtonItems.Count; i++)
            {
                this.CopyButtonItems[i].IsEnabled = true;
            }

            this.CopyButtonItems[buttonIdx].IsEnabled = false;
        }

        /// <summary>
        /// Returns positions in ascending order; e.g. entries 1 and 4 checked give {0, 3}, and none
        /// checked gives an empty array.
        /// </summary>
        public int[] GetCheckedButtonIndex()
        {
            List<int> index = new List<int>();
            for (int i = 0; i < this.CopyButtonItems.Count; i++)
            {
                if ((bool)this.CopyButtonItems[i].IsChecked)
                {                    
                    index.Add(i);
                }
            }
            int[] retIdx = new int[index.Count];
            for (int i = 0; i < retIdx.Count(); i++)
            {
                retIdx[i] = index[i];
            }

            return retIdx;
        }

        public void UpdateMenuItemChecked()
        {
            foreach (MenuItem menuItem in this.CopyButtonItems)
            {
                menuItem.IsChecked = false;
            }
        }

        /// <summary>
        /// Treats every item as its own container.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override bool IsItemItsOwnContainerOverride(Object item)
        {
            // The entries are already MenuItems, so the ItemsControl uses them directly instead of
            // wrapping each in a new container.
            return true;
        }

        #region Events triggered
        /// <summary>
        ///  Event is triggered when the submenu of the item is closed.
        /// </summary>
        public event EventHandler<EventArgs<bool>> UseCopyToSettingChanged;
        #endregion

        private void MenuItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (this.UseCopyToSettingChanged != null)
            {
                // The argument is always true.
                this.UseCopyToSettingChanged(this, new EventArgs<bool>(true));
            }

            // Marks the routed event handled so it stops here.
            e.Handled = true;
        }
    }


}
