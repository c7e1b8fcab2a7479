/*
 * A headed group within a tab, exposing its items as a read-only observable collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

public interface INavigationTabGroup : INotifyPropertyChanged
{
    string Header { get; }
    ReadOnlyObservableCollection<INavigationTabGroupItem> Items { get; }
}
