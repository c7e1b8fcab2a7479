/*
 * Keeps each ribbon item in a dictionary under its key. What the window shows is held in
 * observable collections exposed read-only. Menu items and tabs go into both places. A tab group
 * is attached to the tabs named when it is added, and a tab-group item to the named groups. A tab
 * or group that does not exist yet is simply skipped, so tabs must be added before their groups
 * and groups before their items. Removing a group or item detaches it from every tab or group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Applications.OtoDocs.Ribbon
{
    /// <summary>
    /// The main window's ribbon: the application menu, the tabs with their groups and buttons, and
    /// the quick-access bar. One global instance is both the ribbon the window shows (IRibbon) and
    /// the builder the application's menu configurer fills (IRibbonBuilder). Every item is kept
    /// under its key: adding a key that is there already returns the item that holds it.
    /// </summary>
    [RegisterType(typeof(IRibbon))]
    [RegisterType(typeof(IRibbonBuilder))]
    public class Ribbon : IRibbon, IRibbonBuilder
    {
        private readonly ObservableCollection<IMenuItem> _menuItems = new ObservableCollection<IMenuItem>();
        private readonly ObservableCollection<INavigationTab> _tabs = new ObservableCollection<INavigationTab>();
        /// <summary>
        /// Holds the same items as _menuItems. The dictionary catches repeated keys, and the
        /// collection keeps the order the window shows.
        /// </summary>
        private readonly Dictionary<string, IMenuItem> _menuItemsByKey = new Dictionary<string, IMenuItem>();
        private readonly Dictionary<string, NavigationTab> _tabsByKey = new Dictionary<string, NavigationTab>();
        /// <summary>
        /// Groups live only here and inside the tabs; no top-level collection of groups exists.
        /// </summary>
        private readonly Dictionary<string, NavigationTabGroup> _tabGroupsByKey = new Dictionary<string, NavigationTabGroup>();
        private readonly Dictionary<string, INavigationTabGroupItem> _tabGroupItemsByKey = new Dictionary<string, INavigationTabGroupItem>();

        public Ribbon()
        {
            // The read-only wrappers reflect later adds and removes on the private collections and
            // pass on their change notifications.
            MenuItems = new ReadOnlyObservableCollection<IMenuItem>(_menuItems);
            Tabs = new ReadOnlyObservableCollection<INavigationTab>(_tabs);
            // A plain List, so adding to it raises no change notification, unlike MenuItems and
            // Tabs.
            QuickAccessMenuItems = new List<IMenuItem>();
        }

        public ReadOnlyObservableCollection<IMenuItem> MenuItems { get; private set; }

        public ReadOnlyObservableCollection<INavigationTab> Tabs { get; private set; }

        public List<IMenuItem> QuickAccessMenuItems { get; private set; }

        /// <summary>
        /// On a repeated key, the header, image, command and submenu passed in are ignored, and the
        /// first item comes back unchanged.
        /// </summary>
        public IMenuItem AddMenuItem(string menuItemKey, string header, string imageUri, ICommand command, ObservableCollection<IMenuItem> menuItems)
        {
            IMenuItem menuItem;
            if (!_menuItemsByKey.TryGetValue(menuItemKey, out menuItem))
            {
                menuItem = new MenuItem(header, imageUri, command, menuItems);
                _menuItemsByKey.Add(menuItemKey, menuItem);
                _menuItems.Add(menuItem);
            }
            return menuItem;
        }

        public bool RemoveMenuItem(string menuItemKey)
        {
            IMenuItem menuItem;
            // The && chain stops at the first false. An unknown key gives false without touching
            // the collection, and true comes back only when both removals succeed.
            return _menuItemsByKey.TryGetValue(menuItemKey, out menuItem) && _menuItemsByKey.Remove(menuItemKey) && _menuItems.Remove(menuItem);
        }

        public INavigationTab AddTab(string tabKey, string header)
        {
            NavigationTab tab;
            if (!_tabsByKey.TryGetValue(tabKey, out tab))
            {
                tab = new NavigationTab(header);
                _tabsByKey.Add(tabKey, tab);
                _tabs.Add(tab);
            }
            return tab;
        }

        public bool RemoveTab(string tabKey)
        {
            NavigationTab tab;
            return _tabsByKey.TryGetValue(tabKey, out tab) && _tabsByKey.Remove(tabKey) && _tabs.Remove(tab);
        }

        /// <summary>
        /// The group is shown in each of the named tabs that exists.
        /// </summary>
        public INavigationTabGroup AddTabGroup(string tabGroupKey, string header, params string[] tabsToRegisterIn)
        {
            NavigationTabGroup group;
            if (!_tabGroupsByKey.TryGetValue(tabGroupKey, out group))
            {
                group = new NavigationTabGroup(header);
                _tabGroupsByKey.Add(tabGroupKey, group);
            }
            // Unlike AddMenuItem, this loop also runs for a repeated key. Example:
            // AddTabGroup("g", "G", "t1") followed by AddTabGroup("g", "X", "t2") keeps the header
            // "G" and adds the same group to t2 as well.
            foreach (var tabKey in tabsToRegisterIn)
            {
                NavigationTab tab;
                if (_tabsByKey.TryGetValue(tabKey, out tab))
                {
                    tab.Add(group);
                }
            }
            return group;
        }

        public bool RemoveTabGroup(string tabGroupKey)
        {
            NavigationTabGroup group;
            if (!_tabGroupsByKey.TryGetValue(tabGroupKey, out group))
            {
                return false;
            }
            // Which tabs hold the group is not recorded, so every tab is asked to remove it.
            foreach (var tab in _tabsByKey.Values)
            {
                tab.Remove(group);
            }
            return _tabGroupsByKey.Remove(tabGroupKey);
        }

        public INavigationTabGroupItem AddTabGroupButton(string tabGroupItemKey, string label, string largeImageUri, string smallImageUri, ICommand command, params string[] tabGroupsToRegisterIn)
        {
            // The delegate defers construction, so a button is built only for a new key. On a
            // repeated key, the label, images and command are ignored.
            return AddTabGroupItem(tabGroupItemKey, () => new NavigationTabGroupButton(label, largeImageUri, smallImageUri, command), tabGroupsToRegisterIn);
        }

        public INavigationTabGroupItem AddTabGroupToggleButton(string tabGroupItemKey, string label, string largeImageUri, string smallImageUri, IHandleIsChecked isCheckedHandler, params string[] tabGroupsToRegisterIn)
        {
            return AddTabGroupItem(tabGroupItemKey, () => new NavigationTabGroupToggleButton(label, largeImageUri, smallImageUri, isCheckedHandler), tabGroupsToRegisterIn);
        }

        public bool RemoveTabGroupItem(string tabGroupItemKey)
        {
            INavigationTabGroupItem item;
            if (!_tabGroupItemsByKey.TryGetValue(tabGroupItemKey, out item))
            {
                return false;
            }
            foreach (var group in _tabGroupsByKey.Values)
            {
                group.Remove(item);
            }
            return _tabGroupItemsByKey.Remove(tabGroupItemKey);
        }

        public void AddQuickAccessItem(string header, string imageUri, ICommand command)
        {
            // Quick-access items have no key. Each call appends a new item without a submenu, so
            // repeated calls add duplicates, and this class offers no way to remove them.
            QuickAccessMenuItems.Add(new MenuItem(header, imageUri, command, null));
        }

        /// <summary>
        /// The item is shown in each of the named groups that exists.
        /// </summary>
        private INavigationTabGroupItem AddTabGroupItem(string tabGroupItemKey, System.Func<INavigationTabGroupItem> create, string[] tabGroupsToRegisterIn)
        {
            INavigationTabGroupItem item;
            if (!_tabGroupItemsByKey.TryGetValue(tabGroupItemKey, out item))
            {
                item = create();
                _tabGroupItemsByKey.Add(tabGroupItemKey, item);
            }
            // Unknown group keys are filtered out by ContainsKey before the indexer runs, so they
            // are skipped instead of throwing KeyNotFoundException. For example, groups "a" and
            // "zz" where only "a" exists add the item to "a" alone.
            foreach (var group in tabGroupsToRegisterIn.Where(_tabGroupsByKey.ContainsKey).Select(x => _tabGroupsByKey[x]))
            {
                group.Add(item);
            }
            return item;
        }
    }
}
