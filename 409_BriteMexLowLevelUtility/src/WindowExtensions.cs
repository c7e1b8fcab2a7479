using System;
using System.Windows;
using System.Windows.Interop;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Shows the suite's WPF windows owned by a Windows Forms or WPF window of the program.
    /// </summary>
    public static class WindowExtensions
    {
        /// <summary>
        /// Shows the window modal and on top of all windows, owned by owner (a Windows Forms
        /// window or control, a WPF window or an element in one, or null).
        /// </summary>
        public static bool? JalvetroShowDialog(this Window window, object owner = null)
        {
            window.Topmost = true;
            SetOwner(window, owner);
            return window.ShowDialog();
        }

        /// <summary>
        /// Shows the window modal above its owner only.
        /// </summary>
        public static bool? JalvetroShowDialogNonTopMost(this Window window, object owner = null)
        {
            SetOwner(window, owner);
            return window.ShowDialog();
        }

        /// <summary>
        /// Shows the window modeless above its owner.
        /// </summary>
        public static void JalvetroShowNonTopMost(this Window window, object owner = null)
        {
            SetOwner(window, owner);
            window.Show();
        }

        private static void SetOwner(Window window, object owner)
        {
            var ownerWindow = owner as Window;
            if (ownerWindow == null && owner is DependencyObject)
                ownerWindow = Window.GetWindow((DependencyObject)owner);
            if (ownerWindow != null)
            {
                window.Owner = ownerWindow;
                return;
            }
            var win32Owner = owner as System.Windows.Forms.IWin32Window;
            if (win32Owner != null && win32Owner.Handle != IntPtr.Zero)
                new WindowInteropHelper(window).Owner = win32Owner.Handle;
        }
    }
}
