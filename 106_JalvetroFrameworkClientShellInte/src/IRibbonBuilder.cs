/*
 * Write side that matches IRibbon. It adds and removes menu items, tabs, tab groups and group
 * items by string key, and appends quick-access items. Add methods return the created element, and
 * Remove methods return a bool.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

public interface IRibbonBuilder : IGlobalSingletonDependency
{
    IMenuItem AddMenuItem(string menuItemKey, string header, string imageUri, ICommand command,
        ObservableCollection<IMenuItem> menuItems);

    bool RemoveMenuItem(string menuItemKey);

    INavigationTab AddTab(string tabKey, string header);
    bool RemoveTab(string tabKey);

    /// <summary>
    /// The trailing params array takes tab keys, and a call with none passes a zero-length array.
    /// </summary>
    INavigationTabGroup AddTabGroup(string tabGroupKey, string header, params string[] tabsToRegisterIn);
    bool RemoveTabGroup(string tabGroupKey);

    /// <summary>
    /// The toggle variant takes an IHandleIsChecked in place of a command.
    /// </summary>
    INavigationTabGroupItem AddTabGroupButton(string tabGroupItemKey, string label, string largeImageUri, string smallImageUri, ICommand command, params string[] tabGroupsToRegisterIn);
    INavigationTabGroupItem AddTabGroupToggleButton(string tabGroupItemKey, string label, string largeImageUri, string smallImageUri, IHandleIsChecked isCheckedHandler, params string[] tabGroupsToRegisterIn);
    bool RemoveTabGroupItem(string tabGroupItemKey);

    /// <summary>
    /// Takes no key, so no Remove method matches it.
    /// </summary>
    void AddQuickAccessItem(string header, string imageUri, ICommand command);
}
