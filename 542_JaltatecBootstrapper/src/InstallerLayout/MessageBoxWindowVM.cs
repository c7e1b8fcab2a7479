/*
 * View model for the message box window. It carries the text to display and an OK command that
 * closes the window passed as its parameter.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Jaltatec.Bootstrapper.InstallerLayout
{
    public class MessageBoxWindowVM : ViewModelBase
    {
        public MessageBoxWindowVM()
        {
            OkCommand = new RelayCommand<MessageBoxWindow>(w => { w.Close(); });
        }

        public string Text { get; set; }

        public ICommand OkCommand { get; private set; }

    }
}
