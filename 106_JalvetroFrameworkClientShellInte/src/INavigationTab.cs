/*
 * A ribbon tab with a header and a read-only, observable list of tab groups.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

public interface INavigationTab : INotifyPropertyChanged
{
    string Header { get; }
    ReadOnlyObservableCollection<INavigationTabGroup> Groups { get; }
}
