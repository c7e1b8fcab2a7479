using System;
using System.Windows.Input;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;

namespace ValdaVan.Modules.Common.WindowDialogService.ExceptionDialog
{
    /// <summary>An exception shown to the user: its message, and all details for a report.</summary>
    public class ExceptionDialogViewModel : IDialogViewModel
    {
        private Action _windowCloseDelegate;

        public ExceptionDialogViewModel(string title, Exception exception)
        {
            Title = title;
            Message = exception.Message;
            Details = exception.ToString();
            CloseCommand = new DelegateCommand(() => _windowCloseDelegate?.Invoke());
        }

        public string Message { get; private set; }

        public string Details { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public string Title { get; private set; }
        public string IconUri => null;
        public double MinWidth => 400;
        public double MinHeight => 250;
        public double InitialWidth => 600;
        public double InitialHeight => 400;
        public bool CanResize => true;

        public bool CanWindowClose() => true;

        public void RegisterWindowCloseDelegate(Action windowCloseDelegate)
        {
            _windowCloseDelegate = windowCloseDelegate;
        }
    }
}
