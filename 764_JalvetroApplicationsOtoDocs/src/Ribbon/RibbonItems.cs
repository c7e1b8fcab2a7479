using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;

namespace Jalvetro.Applications.OtoDocs.Ribbon
{
    /// <summary>
    /// An entry of the application menu or the quick-access bar: its header, picture and command,
    /// and the entries under it. The builder gives no key tip or tool tip.
    /// </summary>
    public class MenuItem : IMenuItem
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public MenuItem(string header, string imageUri, ICommand command, ObservableCollection<IMenuItem> items)
        {
            Header = header;
            ImageUri = imageUri;
            Command = command;
            Items = new ReadOnlyObservableCollection<IMenuItem>(items ?? new ObservableCollection<IMenuItem>());
        }

        public string Header { get; private set; }
        public string ImageUri { get; private set; }
        public ICommand Command { get; private set; }
        public string KeyTip { get; private set; }
        public string ToolTipImageUri { get; private set; }
        public string ToolTipTitle { get; private set; }
        public string ToolTipDescription { get; private set; }
        public string ToolTipFooterDescription { get; private set; }
        public string ToolTipFooterImageUri { get; private set; }
        public string ToolTipFooterTitle { get; private set; }
        public ReadOnlyObservableCollection<IMenuItem> Items { get; private set; }
    }

    /// <summary>
    /// A tab of the ribbon and the groups shown in it, in the order they were added.
    /// </summary>
    public class NavigationTab : INavigationTab
    {
        private readonly ObservableCollection<INavigationTabGroup> _groups = new ObservableCollection<INavigationTabGroup>();

        public event PropertyChangedEventHandler PropertyChanged;

        public NavigationTab(string header)
        {
            Header = header;
            Groups = new ReadOnlyObservableCollection<INavigationTabGroup>(_groups);
        }

        public string Header { get; private set; }
        public ReadOnlyObservableCollection<INavigationTabGroup> Groups { get; private set; }

        internal void Add(INavigationTabGroup group)
        {
            if (!_groups.Contains(group))
            {
                _groups.Add(group);
            }
        }

        internal void Remove(INavigationTabGroup group)
        {
            _groups.Remove(group);
        }
    }

    /// <summary>
    /// A group of a tab and its buttons, in the order they were added.
    /// </summary>
    public class NavigationTabGroup : INavigationTabGroup
    {
        private readonly ObservableCollection<INavigationTabGroupItem> _items = new ObservableCollection<INavigationTabGroupItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        public NavigationTabGroup(string header)
        {
            Header = header;
            Items = new ReadOnlyObservableCollection<INavigationTabGroupItem>(_items);
        }

        public string Header { get; private set; }
        public ReadOnlyObservableCollection<INavigationTabGroupItem> Items { get; private set; }

        internal void Add(INavigationTabGroupItem item)
        {
            if (!_items.Contains(item))
            {
                _items.Add(item);
            }
        }

        internal void Remove(INavigationTabGroupItem item)
        {
            _items.Remove(item);
        }
    }

    /// <summary>
    /// A button of a group: its label, pictures and the command it runs.
    /// </summary>
    public class NavigationTabGroupButton : INavigationTabGroupItem
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public NavigationTabGroupButton(string label, string largeImageUri, string smallImageUri, ICommand command)
        {
            Label = label;
            LargeImageUri = largeImageUri;
            SmallImageUri = smallImageUri;
            Command = command;
        }

        public string Label { get; private set; }
        public string LargeImageUri { get; private set; }
        public string SmallImageUri { get; private set; }
        public ICommand Command { get; private set; }
    }

    /// <summary>
    /// A toggle button of a group: its label, pictures and the switch whose state it shows and sets.
    /// </summary>
    public class NavigationTabGroupToggleButton : INavigationTabGroupItem
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public NavigationTabGroupToggleButton(string label, string largeImageUri, string smallImageUri, IHandleIsChecked isCheckedHandler)
        {
            Label = label;
            LargeImageUri = largeImageUri;
            SmallImageUri = smallImageUri;
            IsCheckedHandler = isCheckedHandler;
        }

        public string Label { get; private set; }
        public string LargeImageUri { get; private set; }
        public string SmallImageUri { get; private set; }
        public IHandleIsChecked IsCheckedHandler { get; private set; }
    }
}
