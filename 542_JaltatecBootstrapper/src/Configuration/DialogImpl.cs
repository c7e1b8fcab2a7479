using System;
using System.Windows;
using System.Windows.Interop;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// This a dialog class intended for WPF GUI components. It is compliant with M-V-VM or MVVM-Light.
    /// </summary>
    /// <typeparam name="TView">Typically a WPF window with {"any")} Xaml GUI View</typeparam>
    /// <typeparam name="TViewModel">Typically a class that is <c>ViewGUIDataModelClassname : ViewModelBase</c></typeparam>
    public class DialogImpl<TView, TViewModel> : IDialog<TView, TViewModel> where TView: Window, new()
    {
        /// <see href="IDialog.IsModal"/>
        public bool IsModal { get; set; }

        /// <see href="IDialog.ShowDialog"/>
        public bool? ShowDialog(TViewModel model, IntPtr owner)
        {
            // View is created
            TView view = new TView()
            {
                DataContext = model
            };

            // Window keeps the most recently created view, so a later Show or ShowDialog replaces
            // the reference.
            Window = view;
            // A zero handle means no owner, and the window is shown unowned.
            if (owner != IntPtr.Zero)
            {
                SetOwnerToCurrentlyActiveWindowsHandle(Window, owner);
            }

            // Blocks until the window closes and returns its DialogResult.
            return Window.ShowDialog();
        }

        /// <see href="IDialog.Show"/>
        public void Show(TViewModel model, IntPtr owner)
        {
            // View is created
            TView view = new TView()
            {
                DataContext = model
            };

            Window = view;
            if (owner != IntPtr.Zero)
            {
                SetOwnerToCurrentlyActiveWindowsHandle(Window, owner);
            }

            // Returns at once; the window stays open without blocking the caller.
            Window.Show();
        }

        /// <see href="IDialog.Window"/>
        public TView Window { get; private set; }

        /// <summary>
        /// Assigns ownership to a window that is guaranteed to be topmost.
        /// </summary>
        /// <remarks>
        /// This is not pretty, but it solved (or at least was intended to solve) the dialog ownership issues.
        /// </remarks>
        private static void SetOwnerToCurrentlyActiveWindowsHandle(Window window, IntPtr activeWindowHandle)
        {
            // A native handle is used as owner because the owner may not be a WPF window.
            var helper = new WindowInteropHelper(window);
            helper.Owner = activeWindowHandle;
        }
    }
}
