/*
 * An abstract internal IRibbon implementation whose explicit property getters each return null,
 * the default for these reference types. Its protected constructor limits creation to derived
 * classes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

internal abstract class IRibbonContract : IRibbon
{
    ReadOnlyObservableCollection<IMenuItem> IRibbon.MenuItems
    {
        get { return default(ReadOnlyObservableCollection<IMenuItem>); }
    }

    ReadOnlyObservableCollection<INavigationTab> IRibbon.Tabs
    {
        get { return default(ReadOnlyObservableCollection<INavigationTab>); }
    }

    List<IMenuItem> IRibbon.QuickAccessMenuItems
    {
        get { return default(List<IMenuItem>); }
    }

    protected IRibbonContract()
    {
    }
}
