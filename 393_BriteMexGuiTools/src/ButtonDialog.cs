using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A small modal dialog of one or two lines of text and buttons. The countdown form shows a
    /// text and the seconds left below it, counting down to zero once a second; its Cancel button
    /// closes it.
    /// </summary>
    public class ButtonDialog : Window
    {
        private readonly TextBlock secondLine = new TextBlock { Margin = new Thickness(0, 6, 0, 0) };
        private DispatcherTimer countdown;
        private int secondsLeft;

        private ButtonDialog(string firstLine, object owner)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = owner is Window ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            Title = firstLine;
            if (owner is Window)
            {
                Owner = (Window)owner;
            }
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = firstLine });
            panel.Children.Add(secondLine);
            Content = panel;
        }

        /// <summary>
        /// The text, and below it the seconds left of the given time; Cancel closes the dialog.
        /// </summary>
        public static ButtonDialog GetCountdownDialog_TwoLines_Cancel(string firstLine, int seconds, object owner)
        {
            var dialog = new ButtonDialog(firstLine, owner);
            dialog.AddButton("Cancel", true);
            dialog.StartCountdown(seconds);
            return dialog;
        }

        /// <summary>
        /// The button that closed the dialog (None until one does).
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; private set; }

        /// <summary>
        /// A heading and a text, and an OK button.
        /// </summary>
        public static ButtonDialog GetOkDialog(string firstLine, string secondLine, object owner)
        {
            var dialog = new ButtonDialog(firstLine, owner);
            dialog.secondLine.Text = secondLine;
            dialog.AddResultButton("OK", MessageBoxResult.OK, true, true);
            return dialog;
        }

        /// <summary>
        /// A heading and two lines of warning, and Yes (dialog result true) and No (false).
        /// </summary>
        public static ButtonDialog GetYesNoDialog_TwoLines_Warning(string heading, string firstLine, string secondLine, object owner)
        {
            var dialog = new ButtonDialog(heading, owner);
            dialog.secondLine.Text = firstLine + Environment.NewLine + secondLine;
            dialog.AddResultButton("Yes", MessageBoxResult.Yes, true, false);
            dialog.AddResultButton("No", MessageBoxResult.No, false, true);
            return dialog;
        }

        /// <summary>
        /// A heading and a warning, and Yes (dialog result true) and No (false).
        /// </summary>
        public static ButtonDialog GetYesNoDialog_Warning(string heading, string text, object owner = null)
        {
            var dialog = new ButtonDialog(heading, owner);
            dialog.secondLine.Text = text;
            dialog.AddResultButton("Yes", MessageBoxResult.Yes, true, false);
            dialog.AddResultButton("No", MessageBoxResult.No, false, true);
            return dialog;
        }

        /// <summary>
        /// A heading and a warning, and Yes, No and Cancel; MessageBoxResult tells which closed it.
        /// </summary>
        public static ButtonDialog GetYesNoCancelDialog_Warning(string firstLine, string secondLine, object owner)
        {
            var dialog = new ButtonDialog(firstLine, owner);
            dialog.secondLine.Text = secondLine;
            dialog.AddResultButton("Yes", MessageBoxResult.Yes, true, false);
            dialog.AddResultButton("No", MessageBoxResult.No, false, false);
            dialog.AddResultButton("Cancel", MessageBoxResult.Cancel, false, true);
            return dialog;
        }

        /// <summary>
        /// OK and Yes close the dialog with the result true, No and Cancel with false.
        /// </summary>
        private void AddResultButton(string text, MessageBoxResult result, bool isDefault, bool isCancel)
        {
            var button = new Button { Content = text, IsDefault = isDefault, IsCancel = isCancel, MinWidth = 75, Margin = new Thickness(6, 10, 0, 0) };
            button.Click += (sender, e) =>
            {
                MessageBoxResult = result;
                DialogResult = result == MessageBoxResult.OK || result == MessageBoxResult.Yes;
            };
            var panel = (StackPanel)Content;
            var buttonRow = panel.Children[panel.Children.Count - 1] as StackPanel;
            if (buttonRow == null)
            {
                buttonRow = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
                panel.Children.Add(buttonRow);
            }
            buttonRow.Children.Add(button);
        }

        private void AddButton(string text, bool isCancel)
        {
            var button = new Button { Content = text, IsCancel = isCancel, MinWidth = 75, Margin = new Thickness(0, 10, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            button.Click += (sender, e) => Close();
            ((StackPanel)Content).Children.Add(button);
        }

        private void StartCountdown(int seconds)
        {
            secondsLeft = Math.Max(0, seconds);
            ShowSecondsLeft();
            countdown = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            countdown.Tick += (sender, e) =>
            {
                if (secondsLeft > 0)
                {
                    secondsLeft--;
                    ShowSecondsLeft();
                }
                if (secondsLeft == 0)
                {
                    countdown.Stop();
                }
            };
            countdown.Start();
            Closed += (sender, e) => countdown.Stop();
        }

        private void ShowSecondsLeft()
        {
            secondLine.Text = secondsLeft + " s";
        }
    }
}
