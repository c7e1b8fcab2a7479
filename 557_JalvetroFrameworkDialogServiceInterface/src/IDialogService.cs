using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.DialogService.Interface
{
    ///<summary>Message boxes, dialogs and file dialogs of the program, owned by its main window.</summary>
    public interface IDialogService : IGlobalSingletonDependency
    {
        JalvetroMessageBoxResult ShowMessageBox(string title, string message, JalvetroMessageBoxButtons buttons = JalvetroMessageBoxButtons.Ok);

        JalvetroMessageBoxResult ShowWarningMessageBox(string title, string message, JalvetroMessageBoxButtons buttons = JalvetroMessageBoxButtons.Ok);

        ///<summary>Shows the view model in a modal dialog window; its view comes from the DataTemplates.</summary>
        void ShowDialog(IDialogViewModel viewModel);

        ///<summary>Shows the window modally with the view model as its DataContext.</summary>
        void ShowDialog(Window window, object viewModel, bool canResize = false);

        ///<summary>Shows the view model in a window that does not block the program.</summary>
        void Show(IModelessDialogViewModel viewModel);

        void Show(Window window, object viewModel, bool canResize = false);

        IOpenFileDialog GetOpenFileDialog();

        ISaveFileDialog GetSaveFileDialog();
    }
}
