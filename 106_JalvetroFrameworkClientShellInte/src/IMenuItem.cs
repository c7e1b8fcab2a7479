/*
 * Describes one ribbon menu entry: its header, image, command, key tip and tooltip texts, with
 * change notifications. Child entries are exposed read-only through Items.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

public interface IMenuItem : INotifyPropertyChanged
{
    string Header { get; }
    string ImageUri { get; }
    ICommand Command { get; }
    string KeyTip { get; }
    string ToolTipImageUri { get; }
    string ToolTipTitle { get; }
    string ToolTipDescription { get; }
    string ToolTipFooterDescription { get; }
    string ToolTipFooterImageUri { get;}
    string ToolTipFooterTitle { get; }
    /// <summary>
    /// Each child is itself an IMenuItem, so menus can nest to any depth.
    /// </summary>
    ReadOnlyObservableCollection<IMenuItem> Items { get; }
}
