/*
 * Connects a routed command to a view-model ICommand. Attaching adds a CommandBinding for
 * RoutedCommand to the element, and when that routed command reaches the element, Command answers
 * both execute and can-execute. PassArguments decides whether the routed parameter is forwarded or
 * null is passed instead.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    [ExcludeFromCodeCoverage]
    public class RoutedCommandBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty RoutedCommandProperty =
            DependencyProperty.Register("RoutedCommand", typeof(ICommand), typeof(RoutedCommandBehavior), new PropertyMetadata(null, OnRoutedCommandChanged));

        public static readonly DependencyProperty CommandProperty
            = DependencyProperty.Register("Command", typeof(ICommand), typeof(RoutedCommandBehavior));

        /// <summary>
        /// This defaults to false, so Command receives null unless it is switched on.
        /// </summary>
        public static readonly DependencyProperty PassArgumentsProperty
            = DependencyProperty.Register("PassArguments", typeof(bool), typeof(RoutedCommandBehavior), new PropertyMetadata(false));

        public ICommand RoutedCommand
        {
            get { return (ICommand)GetValue(RoutedCommandProperty); }
            set { SetValue(RoutedCommandProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public bool PassArguments
        {
            get { return (bool)GetValue(PassArgumentsProperty); }
            set { SetValue(PassArgumentsProperty, value); }
        }

        /// <summary>
        /// If RoutedCommand changes after attachment, a binding is added for the new value. Before
        /// attachment, OnAttached picks up whatever value is current.
        /// </summary>
        private static void OnRoutedCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RoutedCommandBehavior behavior = (RoutedCommandBehavior)d;

            if (behavior.AssociatedObject != null)
            {
                behavior.AttachHandler((ICommand)e.NewValue);
            }
        }

        protected override void OnAttached()
        {
            AttachHandler(RoutedCommand);
        }

        private void AttachHandler(ICommand routedCommand)
        {
            AssociatedObject.CommandBindings.Add(new CommandBinding(routedCommand, ExecuteCommand, CanExecuteCommand));
        }

        private void ExecuteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Execute checks CanExecute again with the same parameter, so a command that has
            // become unavailable is skipped without any error.
            var param = PassArguments ? e.Parameter : null;
            if (Command != null && Command.CanExecute(param))
            {
                Command.Execute(param);
            }
        }

        private void CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var param = PassArguments ? e.Parameter : null;
            // With no Command set, CanExecute keeps its default of false, so the routed command
            // shows as unavailable.
            if (Command != null)
            {
                e.CanExecute = Command.CanExecute(param);
            }
        }
    }
}
