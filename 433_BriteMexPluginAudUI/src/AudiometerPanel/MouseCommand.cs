using System.Windows;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    /// <summary>
    /// The mouse events the audiometer panel's buttons raise its view model's commands on, as the
    /// test screens listen to them: Press (the button pressed) and Release (let go) pass their
    /// MouseButtonEventArgs, Enter and Leave (the pointer over the button and off it) their
    /// MouseEventArgs. Press and release are read before the button takes them for its click.
    /// </summary>
    public static class MouseCommand
    {
        public static readonly DependencyProperty PressProperty =
            DependencyProperty.RegisterAttached("Press", typeof(ICommand), typeof(MouseCommand), new PropertyMetadata(null, OnPressChanged));

        public static readonly DependencyProperty ReleaseProperty =
            DependencyProperty.RegisterAttached("Release", typeof(ICommand), typeof(MouseCommand), new PropertyMetadata(null, OnReleaseChanged));

        public static readonly DependencyProperty EnterProperty =
            DependencyProperty.RegisterAttached("Enter", typeof(ICommand), typeof(MouseCommand), new PropertyMetadata(null, OnEnterChanged));

        public static readonly DependencyProperty LeaveProperty =
            DependencyProperty.RegisterAttached("Leave", typeof(ICommand), typeof(MouseCommand), new PropertyMetadata(null, OnLeaveChanged));

        public static ICommand GetPress(DependencyObject element) { return (ICommand)element.GetValue(PressProperty); }

        public static void SetPress(DependencyObject element, ICommand value) { element.SetValue(PressProperty, value); }

        public static ICommand GetRelease(DependencyObject element) { return (ICommand)element.GetValue(ReleaseProperty); }

        public static void SetRelease(DependencyObject element, ICommand value) { element.SetValue(ReleaseProperty, value); }

        public static ICommand GetEnter(DependencyObject element) { return (ICommand)element.GetValue(EnterProperty); }

        public static void SetEnter(DependencyObject element, ICommand value) { element.SetValue(EnterProperty, value); }

        public static ICommand GetLeave(DependencyObject element) { return (ICommand)element.GetValue(LeaveProperty); }

        public static void SetLeave(DependencyObject element, ICommand value) { element.SetValue(LeaveProperty, value); }

        // Each element is hooked once, when its first command is set; the handler runs the command
        // the property holds at the time of the event.
        private static void OnPressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == null)
            {
                ((UIElement)d).PreviewMouseDown += (sender, args) => Execute(GetPress(d), args);
            }
        }

        private static void OnReleaseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == null)
            {
                ((UIElement)d).PreviewMouseUp += (sender, args) => Execute(GetRelease(d), args);
            }
        }

        private static void OnEnterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == null)
            {
                ((UIElement)d).MouseEnter += (sender, args) => Execute(GetEnter(d), args);
            }
        }

        private static void OnLeaveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == null)
            {
                ((UIElement)d).MouseLeave += (sender, args) => Execute(GetLeave(d), args);
            }
        }

        private static void Execute(ICommand command, MouseEventArgs args)
        {
            if (command != null && command.CanExecute(args))
            {
                command.Execute(args);
            }
        }
    }
}
