using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A button split in two: the main button raises MainButtonClick; the expand button beside it
    /// (shown as ExpandButtonVisible says) opens the control's context menu below it.
    /// </summary>
    public class SplitButton : UserControl
    {
        public static readonly DependencyProperty ExpandButtonVisibleProperty =
            DependencyProperty.Register("ExpandButtonVisible", typeof(Visibility), typeof(SplitButton),
                new PropertyMetadata(Visibility.Visible));

        private readonly Button mainButton;
        private readonly ToggleButton expandButton;

        public SplitButton()
        {
            mainButton = new Button();
            mainButton.Click += MainButton_Click;

            expandButton = new ToggleButton { Content = "\u25BC" };
            expandButton.SetBinding(UIElement.VisibilityProperty,
                new System.Windows.Data.Binding("ExpandButtonVisible") { Source = this });
            expandButton.Checked += ExpandButton_Checked;

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(expandButton, Dock.Right);
            panel.Children.Add(expandButton);
            panel.Children.Add(mainButton);
            Content = panel;
        }

        /// <summary> Raised when the main (left) part of the button is clicked. </summary>
        public event EventHandler MainButtonClick;

        /// <summary> Whether the expand (drop-down) part of the button is shown. </summary>
        public Visibility ExpandButtonVisible
        {
            get { return (Visibility)GetValue(ExpandButtonVisibleProperty); }
            set { SetValue(ExpandButtonVisibleProperty, value); }
        }

        private void MainButton_Click(object sender, RoutedEventArgs e)
        {
            if (MainButtonClick != null)
            {
                MainButtonClick(this, EventArgs.Empty);
            }
        }

        private void ExpandButton_Checked(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = ContextMenu;
            if (menu == null)
            {
                expandButton.IsChecked = false;
                return;
            }

            menu.PlacementTarget = this;
            menu.Placement = PlacementMode.Bottom;
            RoutedEventHandler closed = null;
            closed = delegate
            {
                menu.Closed -= closed;
                expandButton.IsChecked = false;
            };
            menu.Closed += closed;
            menu.IsOpen = true;
        }
    }
}
