using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using ValdaVan.Modules.Common.WindowDialogService.ExceptionDialog;

namespace ValdaVan.Modules.Common.WindowDialogService
{
    /// <summary>
    /// The dialog service of the WPF applications: message boxes, dialog windows around view
    /// models (their views come from the DataTemplates merged into the application resources) and
    /// the system file dialogs, all owned by the application's main window.
    /// </summary>
    [RegisterType(typeof(IDialogService))]
    public class WindowDialogService : IDialogService, IGlobalSingletonDependency
    {
        public JalvetroMessageBoxResult ShowMessageBox(string title, string message, JalvetroMessageBoxButtons buttons = JalvetroMessageBoxButtons.Ok)
        {
            return ShowMessageBox(title, message, buttons, MessageBoxImage.Information);
        }

        public JalvetroMessageBoxResult ShowWarningMessageBox(string title, string message, JalvetroMessageBoxButtons buttons = JalvetroMessageBoxButtons.Ok)
        {
            return ShowMessageBox(title, message, buttons, MessageBoxImage.Warning);
        }

        public void ShowDialog(IDialogViewModel viewModel)
        {
            CreateWindow(viewModel).ShowDialog();
        }

        public void ShowDialog(Window window, object viewModel, bool canResize = false)
        {
            PrepareWindow(window, viewModel, canResize).ShowDialog();
        }

        public void Show(IModelessDialogViewModel viewModel)
        {
            var window = CreateWindow(viewModel);
            window.Closed += (sender, args) => viewModel.WindowClosed();
            window.Show();
        }

        public void Show(Window window, object viewModel, bool canResize = false)
        {
            PrepareWindow(window, viewModel, canResize).Show();
        }

        public IOpenFileDialog GetOpenFileDialog()
        {
            return new OpenFileDialog();
        }

        public ISaveFileDialog GetSaveFileDialog()
        {
            return new SaveFileDialog();
        }

        /// <summary>
        /// Shows the exception with its details; the view is ExceptionDialog/ExceptionDialogView.xaml,
        /// which the application merges into its resources.
        /// </summary>
        public void ShowExceptionDialog(string title, Exception exception)
        {
            ShowDialog(new ExceptionDialogViewModel(title, exception));
        }

        private static JalvetroMessageBoxResult ShowMessageBox(string title, string message, JalvetroMessageBoxButtons buttons, MessageBoxImage image)
        {
            var messageBoxButton = buttons == JalvetroMessageBoxButtons.YesNo ? MessageBoxButton.YesNo
                : buttons == JalvetroMessageBoxButtons.YesNoCancel ? MessageBoxButton.YesNoCancel
                : MessageBoxButton.OK;
            var owner = MainWindow;
            var result = owner == null
                ? MessageBox.Show(message, title, messageBoxButton, image)
                : MessageBox.Show(owner, message, title, messageBoxButton, image);
            switch (result)
            {
                case MessageBoxResult.OK:
                    return JalvetroMessageBoxResult.Ok;
                case MessageBoxResult.Yes:
                    return JalvetroMessageBoxResult.Yes;
                case MessageBoxResult.No:
                    return JalvetroMessageBoxResult.No;
                default:
                    return JalvetroMessageBoxResult.Cancel;
            }
        }

        private static Window MainWindow
        {
            get { return Application.Current?.MainWindow; }
        }

        private static Window PrepareWindow(Window window, object viewModel, bool canResize)
        {
            window.DataContext = viewModel;
            window.ResizeMode = canResize ? ResizeMode.CanResize : ResizeMode.NoResize;
            if (MainWindow != null && MainWindow != window)
            {
                window.Owner = MainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            return window;
        }

        private static Window CreateWindow(IDialogViewModel viewModel)
        {
            var window = PrepareWindow(new Window { Content = viewModel }, viewModel, viewModel.CanResize);
            window.Title = viewModel.Title;
            window.MinWidth = viewModel.MinWidth;
            window.MinHeight = viewModel.MinHeight;
            window.Width = viewModel.InitialWidth;
            window.Height = viewModel.InitialHeight;
            if (!string.IsNullOrEmpty(viewModel.IconUri))
            {
                window.Icon = new BitmapImage(new Uri(viewModel.IconUri, UriKind.RelativeOrAbsolute));
            }

            viewModel.RegisterWindowCloseDelegate(window.Close);
            window.Closing += (sender, args) => args.Cancel = !viewModel.CanWindowClose();
            return window;
        }
    }
}
