/*
 * Abstract class that explicitly implements the save-dialog and dialog interfaces with no
 * behaviour: every property returns its default (false, null or 0), CanWindowClose returns false,
 * and registering a close delegate does nothing.
 */
using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    abstract class ICustomElementSaveDialogVMContract : ICustomElementSaveDialogVM, IDialogViewModel
    {
        bool IDialogViewModel.CanResize => default;
        bool IDialogViewModel.CanWindowClose() => default;
        string IDialogViewModel.IconUri => default;
        double IDialogViewModel.InitialHeight => default;
        double IDialogViewModel.InitialWidth => default;
        double IDialogViewModel.MinHeight => default;
        double IDialogViewModel.MinWidth => default;
        void IDialogViewModel.RegisterWindowCloseDelegate(System.Action windowCloseDelegate) { }
        string IDialogViewModel.Title => default;
        JalvetroMessageBoxResult ICustomElementSaveDialogVM.DialogResult => default;
        string ICustomElementSaveDialogVM.ElementName => default;
    }
}
