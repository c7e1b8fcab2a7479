using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// A borderless list that drops down under a button and is shown as a dialog: picking an item
    /// closes it with DialogResult true, leaving it (Escape, a click elsewhere) closes it with false.
    /// Each item carries a tag the caller reads back from the picked ListBoxItem.
    /// </summary>
    public class PopupListBox : Window
    {
        private readonly bool closeOnSelection;
        private bool closing;

        private PopupListBox(bool closeOnSelection, bool multipleSelection)
        {
            this.closeOnSelection = closeOnSelection;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            ListBox = new ListBox
            {
                SelectionMode = multipleSelection ? SelectionMode.Multiple : SelectionMode.Single
            };
            ListBox.PreviewMouseLeftButtonUp += (s, e) => ItemPicked();
            ListBox.KeyDown += OnListKeyDown;
            Content = ListBox;
            Deactivated += (s, e) => CloseWith(false);
        }

        /// <summary>The list; SelectedIndex is -1 when nothing was picked.</summary>
        public ListBox ListBox { get; private set; }

        /// <summary>A list placed under the given element (a button).</summary>
        public static PopupListBox Create(FrameworkElement placementTarget, bool closeOnSelection, bool multipleSelection)
        {
            var popup = new PopupListBox(closeOnSelection, multipleSelection);
            popup.Owner = Window.GetWindow(placementTarget);
            popup.WindowStartupLocation = WindowStartupLocation.Manual;
            Point below = placementTarget.PointToScreen(new Point(0, placementTarget.ActualHeight));
            popup.Left = below.X;
            popup.Top = below.Y;
            return popup;
        }

        /// <summary>Adds an item with its text and the tag it stands for; selected marks it as picked beforehand.</summary>
        public ListBoxItem AddListBoxItem(string text, object tag, bool selected)
        {
            var item = new ListBoxItem { Content = text, Tag = tag, IsSelected = selected };
            ListBox.Items.Add(item);
            return item;
        }

        private void OnListKeyDown(object sender, KeyEventArgs e)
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
            if (closeOnSelection && ListBox.SelectedIndex >= 0)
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
