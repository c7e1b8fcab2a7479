/*
 * Builds its whole UI in code: a horizontal panel with two small buttons and a popup placed under
 * the comments button. Tool tips and the comment box's read-only state are one-way bindings to the
 * data context. Each handler looks up the legend line at the moment it runs, so a new data context
 * needs no rewiring. Opening the popup records the comment text; closing it compares the box
 * against that record and only then sends a command.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;

    /// <summary>
    /// The buttons at the end of a legend line; its data context is the line's
    /// LegendLineProperties. The details button opens the curve's measurement settings
    /// (LaunchMeasurementSettingsDialog with the line and the button's screen position); the
    /// comments button opens the curve's comment, which is saved (SetCurveCommentsCommand) when it
    /// was changed and is not read-only.
    /// </summary>
    public class LegendButtons : UserControl
    {
        private readonly Button detailsButton = new Button { Content = "i", MinWidth = 18, Margin = new Thickness(2, 0, 0, 0) };
        private readonly Button commentsButton = new Button { Content = "...", MinWidth = 18, Margin = new Thickness(2, 0, 0, 0) };
        private readonly TextBox commentBox = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Width = 200, Height = 80 };
        /// <summary>
        /// StaysOpen false makes a click outside close the popup. That close is the only point
        /// where an edited comment is saved.
        /// </summary>
        private readonly Popup commentPopup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };
        /// <summary>
        /// Baseline for change detection, set on each opening. An absent comment is stored as the
        /// empty string.
        /// </summary>
        private string commentWhenOpened;

        public LegendButtons()
        {
            // Relative bindings resolve against the DataContext this control inherits, which is
            // the legend line.
            detailsButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ShowDetailsToolTip") { Mode = BindingMode.OneWay });
            detailsButton.Click += DetailsButton_Click;

            commentsButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ShowCommentsToolTip") { Mode = BindingMode.OneWay });
            commentsButton.Click += CommentsButton_Click;

            commentBox.SetBinding(TextBoxBase.IsReadOnlyProperty, new Binding("CommentsReadOnly") { Mode = BindingMode.OneWay });
            commentPopup.Child = new Border { BorderThickness = new Thickness(1), BorderBrush = System.Windows.Media.Brushes.Gray, Child = commentBox };
            commentPopup.PlacementTarget = commentsButton;
            commentPopup.Closed += CommentPopup_Closed;

            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(detailsButton);
            panel.Children.Add(commentsButton);
            // Adding the popup to the panel puts it in the logical tree, so the comment box
            // inherits the line as DataContext for its IsReadOnly binding.
            panel.Children.Add(commentPopup);
            Content = panel;
        }

        private LegendLineProperties Line
        {
            // Null when the data context is anything else; every handler then returns without
            // effect.
            get { return DataContext as LegendLineProperties; }
        }

        private void DetailsButton_Click(object sender, RoutedEventArgs e)
        {
            LegendLineProperties line = Line;
            if (line == null || line.CommandExecuter == null)
            {
                return;
            }

            // Point (0, ActualHeight) is the button's bottom-left corner in its own coordinates.
            // It is converted to screen coordinates and sent with the line in the command.
            Point screenPosition = detailsButton.PointToScreen(new Point(0, detailsButton.ActualHeight));
            line.CommandExecuter.Execute(new CommandDescriptor(CommandId.LaunchMeasurementSettingsDialog, line, screenPosition));
        }

        private void CommentsButton_Click(object sender, RoutedEventArgs e)
        {
            LegendLineProperties line = Line;
            if (line == null)
            {
                return;
            }

            // Null becomes the empty string, so the box and the baseline start equal, and closing
            // without edits sends nothing.
            commentWhenOpened = line.CurveComment ?? string.Empty;
            commentBox.Text = commentWhenOpened;
            commentPopup.IsOpen = true;
            // Focus goes to the box, so the user can type at once.
            commentBox.Focus();
        }

        private void CommentPopup_Closed(object sender, EventArgs e)
        {
            LegendLineProperties line = Line;
            // No command without a line or an executer, for a read-only comment, or when the text
            // equals the text at opening. This includes an edit that was typed and then undone.
            if (line == null || line.CommandExecuter == null || line.CommentsReadOnly || commentBox.Text == commentWhenOpened)
            {
                return;
            }

            // The payload is a tuple of the ear, the curve id and the new text.
            line.CommandExecuter.Execute(new CommandDescriptor(CommandId.SetCurveCommentsCommand, Tuple.Create(line.Ear, line.CurveId, commentBox.Text)));
        }
    }
}
