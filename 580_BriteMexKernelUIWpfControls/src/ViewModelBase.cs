using System;
using System.ComponentModel;
using System.Windows.Input;

namespace BriteMex.Kernel.UI.WpfControls
{
    /// <summary>
    /// Property change notification and the close request of the window a view model belongs to.
    /// </summary>
    public abstract class DialogViewModelBase : INotifyPropertyChanged
    {
        private Action<bool?> closeWindow;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// How the view model closes its window with a dialog result.
        /// </summary>
        public void RegisterWindowCloseDelegate(Action<bool?> close)
        {
            closeWindow = close;
        }

        protected void CloseWindow(bool? dialogResult)
        {
            if (closeWindow != null)
                closeWindow(dialogResult);
        }

        public ICommand OkCommand
        {
            get { return new DelegateCommand(() => CloseWindow(true)); }
        }

        public ICommand CancelCommand
        {
            get { return new DelegateCommand(() => CloseWindow(false)); }
        }

        protected class DelegateCommand : ICommand
        {
            private readonly Action execute;

            public DelegateCommand(Action execute)
            {
                this.execute = execute;
            }

            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                execute();
            }
        }
    }
}
