/*
 * Wraps a delegate, and an optional predicate, as a WPF ICommand, casting the command parameter to
 * T.
 */
using System;
using System.Windows.Input;

namespace NorvoVex.ViewModel
{
    /// <summary>
    /// A command that hands its parameter, as T, to a delegate.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// Forwarding to CommandManager.RequerySuggested lets WPF re-ask CanExecute whenever it
        /// requeries commands, such as after input or focus changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Without a predicate the command is always enabled. A parameter that is not a T fails the
        /// cast here and in Execute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}
