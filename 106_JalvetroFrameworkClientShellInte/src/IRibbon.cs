/*
 * Read side of the ribbon, exposing its menu items, tabs and quick-access entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

public interface IRibbon : IGlobalSingletonDependency
{
    ReadOnlyObservableCollection<IMenuItem> MenuItems { get; }
    ReadOnlyObservableCollection<INavigationTab> Tabs { get; }
    /// <summary>
    /// A plain List, unlike the other two, so it raises no collection-change notifications and
    /// callers can modify it.
    /// </summary>
    List<IMenuItem> QuickAccessMenuItems { get; }
}
