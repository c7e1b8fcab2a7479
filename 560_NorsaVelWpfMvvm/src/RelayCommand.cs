using System;
using System.Windows.Input;

namespace NorsaVel.WpfMvvm
{
    /// <summary>
    /// Command that always can execute and hands its (converted) parameter to the action.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(DelegateCommand<T>.ToParameter(parameter));
        }
    }
}
