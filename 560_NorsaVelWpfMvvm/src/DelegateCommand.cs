using System;
using System.ComponentModel;
using System.Windows.Input;

namespace NorsaVel.WpfMvvm
{
    /// <summary>
    /// Command over an action. When an owner view model is given, every property change of the
    /// owner asks the bound controls to query CanExecute again; WPF's requery does the same.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private INotifyPropertyChanged _owner;
        private Action _execute;
        private Func<bool> _canExecute;
        private EventHandler _canExecuteChanged;

        public DelegateCommand(Action execute)
            : this(null, execute)
        {
        }

        public DelegateCommand(INotifyPropertyChanged owner, Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
            _owner = owner;
            if (_owner != null)
            {
                _owner.PropertyChanged += OwnerPropertyChanged;
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add { _canExecuteChanged += value; CommandManager.RequerySuggested += value; }
            remove { _canExecuteChanged -= value; CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute?.Invoke();
        }

        private void OwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Detaches from the owner and drops the delegates, after which the command does nothing.
        /// </summary>
        public void Teardown()
        {
            if (_owner != null)
            {
                _owner.PropertyChanged -= OwnerPropertyChanged;
                _owner = null;
            }
            _execute = null;
            _canExecute = null;
            _canExecuteChanged = null;
        }
    }

    /// <summary>
    /// Command over an action with a typed parameter. A string parameter, as XAML gives it (e.g.
    /// CommandParameter="True" or an enum member's name), is converted to T.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private INotifyPropertyChanged _owner;
        private Action<T> _execute;
        private Func<T, bool> _canExecute;
        private EventHandler _canExecuteChanged;

        public DelegateCommand(Action<T> execute)
            : this(null, execute)
        {
        }

        public DelegateCommand(INotifyPropertyChanged owner, Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
            _owner = owner;
            if (_owner != null)
            {
                _owner.PropertyChanged += OwnerPropertyChanged;
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add { _canExecuteChanged += value; CommandManager.RequerySuggested += value; }
            remove { _canExecuteChanged -= value; CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(ToParameter(parameter));
        }

        public void Execute(object parameter)
        {
            _execute?.Invoke(ToParameter(parameter));
        }

        internal static T ToParameter(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }
            if (parameter is string && typeof(T) != typeof(string) && typeof(T) != typeof(object))
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString((string)parameter);
            }
            return (T)parameter;
        }

        private void OwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Teardown()
        {
            if (_owner != null)
            {
                _owner.PropertyChanged -= OwnerPropertyChanged;
                _owner = null;
            }
            _execute = null;
            _canExecute = null;
            _canExecuteChanged = null;
        }
    }
}
