/*
 * An abstract internal implementation of IRibbonBuilder whose explicit members only return default
 * values. Each Add method returns null for its element interface, each Remove method returns
 * false, and AddQuickAccessItem has an empty body. Because every member is an explicit interface
 * implementation, callers reach them only through an IRibbonBuilder reference, not through the
 * class type. The abstract modifier and the protected constructor mean that instances exist only
 * as derived types.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

internal abstract class IRibbonBuilderContract : IRibbonBuilder
{
    IMenuItem IRibbonBuilder.AddMenuItem(string menuItemKey, string header, string imageUri, ICommand command,
        ObservableCollection<IMenuItem> menuItems)
    {
        return default(IMenuItem);
    }

    void IRibbonBuilder.AddQuickAccessItem(string header, string imageUri, ICommand command)
    {
    }

    bool IRibbonBuilder.RemoveMenuItem(string menuItemKey)
    {
        return default(bool);
    }

    INavigationTab IRibbonBuilder.AddTab(string tabKey, string header)
    {
        return default(INavigationTab);
    }

    bool IRibbonBuilder.RemoveTab(string tabKey)
    {
        return default(bool);
    }

    INavigationTabGroup IRibbonBuilder.AddTabGroup(string tabGroupKey, string header, params string[] tabsToRegisterIn)
    {
        return default(INavigationTabGroup);
    }

    bool IRibbonBuilder.RemoveTabGroup(string tabGroupKey)
    {
        return default(bool);
    }

    INavigationTabGroupItem IRibbonBuilder.AddTabGroupButton(string tabGroupItemKey, string label,
        string largeImageUri, string smallImageUri, ICommand command, params string[] tabGroupsToRegisterIn)
    {
        return default(INavigationTabGroupItem);
    }

    INavigationTabGroupItem IRibbonBuilder.AddTabGroupToggleButton(string tabGroupItemKey, string label,
        string largeImageUri, string smallImageUri, IHandleIsChecked isCheckedHandler,
        params string[] tabGroupsToRegisterIn)
    {
        return default(INavigationTabGroupItem);
    }

    bool IRibbonBuilder.RemoveTabGroupItem(string tabGroupItemKey)
    {
        return default(bool);
    }

    /// <summary>
    /// Empty, and only derived classes can call it.
    /// </summary>
    protected IRibbonBuilderContract()
    {
    }
}
