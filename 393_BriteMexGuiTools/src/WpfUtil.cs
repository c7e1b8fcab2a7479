using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Forms = System.Windows.Forms;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Windows Forms pieces used from WPF views: a Forms dialog owned by the window of a WPF
    /// element, and the screen that element is on.
    /// </summary>
    public static class WpfUtil
    {
        /// <summary>
        /// Shows the dialog modal to the window holding owner; with no window yet (owner not
        /// shown) it is shown without an owner.
        /// </summary>
        public static Forms.DialogResult ShowFormsDialog(Visual owner, Forms.CommonDialog dialog)
        {
            var window = GetOwnerWindow(owner);
            return window != null ? dialog.ShowDialog(window) : dialog.ShowDialog();
        }

        /// <summary>The screen the window holding visual is on; null when it has no window.</summary>
        public static Forms.Screen GetCurrentScreen(Visual visual)
        {
            var window = GetOwnerWindow(visual);
            return window != null ? Forms.Screen.FromHandle(window.Handle) : null;
        }

        private static Forms.IWin32Window GetOwnerWindow(Visual visual)
        {
            var source = visual != null ? PresentationSource.FromVisual(visual) as HwndSource : null;
            if (source == null || source.Handle == System.IntPtr.Zero)
            {
                return null;
            }
            return new OwnerHandle(source.Handle);
        }

        private sealed class OwnerHandle : Forms.IWin32Window
        {
            public OwnerHandle(System.IntPtr handle)
            {
                Handle = handle;
            }

            public System.IntPtr Handle { get; private set; }
        }
    }
}
