using System;
using System.Windows;

namespace Jalvetro.Framework.DialogService.Interface
{
    ///<summary>A view model shown in a dialog window: the window's title, icon and size.</summary>
    public interface IDialogViewModel
    {
        string Title { get; }

        ///<summary>Pack URI of the window icon, or null.</summary>
        string IconUri { get; }

        double MinWidth { get; }

        double MinHeight { get; }

        double InitialWidth { get; }

        double InitialHeight { get; }

        bool CanResize { get; }

        ///<summary>False keeps the window open when the user closes it.</summary>
        bool CanWindowClose();

        ///<summary>The view model calls the delegate to close its window.</summary>
        void RegisterWindowCloseDelegate(Action windowCloseDelegate);
    }

    ///<summary>A dialog view model that also keeps its window's place and state when it closes.</summary>
    public interface IDialogViewModelEx : IDialogViewModel
    {
        double TopOnClose { get; set; }

        double LeftOnClose { get; set; }

        double HeigthOnClose { get; set; }

        double WidthOnClose { get; set; }

        WindowState WindowState { get; set; }
    }

    ///<summary>A dialog view model shown without blocking; one window per UniqueId and SubId.</summary>
    public interface IModelessDialogViewModel : IDialogViewModel
    {
        Guid UniqueId { get; }

        string SubId { get; }

        void WindowClosed();

        ///<summary>The action is called with the argument once the window has closed.</summary>
        void RegisterWindowIsClosedDelegate(Action<object> windowIsClosedAction, object argument);
    }
}
