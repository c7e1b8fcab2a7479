/*
 * One item in a tab group: a label plus large and small image URIs.
 */
using System.ComponentModel;

namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

public interface INavigationTabGroupItem : INotifyPropertyChanged
{
    string Label { get; }
    string LargeImageUri { get; }
    string SmallImageUri { get; }
}
