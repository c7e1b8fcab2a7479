using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A borderless pick list that drops down under an element and is shown as a dialog: picking
    /// an item closes it with DialogResult true; Escape or a click elsewhere closes it with false.
    /// An optional search box above the list hides the value items whose text does not hold the
    /// typed text (hidden items keep their index, so SelectedIndex still counts every item).
    /// </summary>
    public class PopupListBox : Window
    {
        private readonly TextBox searchBox;
        private bool closing;

        private PopupListBox(bool addSearchBox, bool addScrollbars)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;

            ListBox = new ListBox();
            ScrollViewer.SetVerticalScrollBarVisibility(ListBox, addScrollbars ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled);
            ScrollViewer.SetHorizontalScrollBarVisibility(ListBox, addScrollbars ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled);
            if (addScrollbars)
            {
                // Without a height limit the list would grow to its content and never scroll.
                ListBox.MaxHeight = SystemParameters.WorkArea.Height / 2;
            }
            ListBox.PreviewMouseLeftButtonUp += (s, e) => ItemPicked();
            ListBox.KeyDown += OnKeyDown;

            var panel = new DockPanel();
            if (addSearchBox)
            {
                searchBox = new TextBox();
                searchBox.TextChanged += (s, e) => Filter();
                searchBox.KeyDown += OnKeyDown;
                DockPanel.SetDock(searchBox, Dock.Top);
                panel.Children.Add(searchBox);
            }
            panel.Children.Add(ListBox);
            Content = panel;
            Deactivated += (s, e) => CloseWith(false);
            Loaded += (s, e) => ((UIElement)searchBox ?? ListBox).Focus();
        }

        /// <summary>The list; SelectedIndex is -1 when nothing was picked.</summary>
        public ListBox ListBox { get; private set; }

        /// <summary>A list placed under owner (a button), owned by owner's window.</summary>
        public static PopupListBox Create(FrameworkElement owner, bool addSearchBox, bool addScrollbars)
        {
            var popup = new PopupListBox(addSearchBox, addScrollbars);
            popup.Owner = Window.GetWindow(owner);
            popup.WindowStartupLocation = WindowStartupLocation.Manual;
            Point below = owner.PointToScreen(new Point(0, owner.ActualHeight));
            popup.Left = below.X;
            popup.Top = below.Y;
            return popup;
        }

        /// <summary>
        /// Adds an item showing text and carrying tag. A command item (Delete, Cancel) is never
        /// hidden by the search box.
        /// </summary>
        public ListBoxItem AddListBoxItem(string text, object tag, bool isCommand = false)
        {
            var item = new ListBoxItem { Content = text, Tag = tag };
            item.SetValue(IsCommandProperty, isCommand);
            ListBox.Items.Add(item);
            return item;
        }

        private static readonly DependencyProperty IsCommandProperty =
            DependencyProperty.RegisterAttached("IsCommand", typeof(bool), typeof(PopupListBox), new PropertyMetadata(false));

        private void Filter()
        {
            string filter = searchBox.Text;
            foreach (ListBoxItem item in ListBox.Items)
            {
                bool show = (bool)item.GetValue(IsCommandProperty) || filter.Length == 0 ||
                            ((string)item.Content).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
                item.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ItemPicked();
            }
            else if (e.Key == Key.Escape)
            {
                ListBox.SelectedIndex = -1;
                CloseWith(false);
            }
        }

        private void ItemPicked()
        {
            if (ListBox.SelectedIndex >= 0)
            {
                CloseWith(true);
            }
        }

        private void CloseWith(bool result)
        {
            if (closing)
            {
                return;
            }
            closing = true;
            DialogResult = result;
        }
    }
}
