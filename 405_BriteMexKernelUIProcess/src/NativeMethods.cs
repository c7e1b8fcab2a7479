using System;
using System.Runtime.InteropServices;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// The user32 calls and message numbers with which the Noah 3 host form minimizes and closes
    /// the host's window around the kernel and passes on wheel and key messages.
    /// </summary>
    internal static class NativeMethods
    {
        internal const int WM_CLOSE = 0x0010;
        internal const int WM_KEYDOWN = 0x0100;
        internal const int WM_KEYUP = 0x0101;
        internal const int WM_SYSKEYDOWN = 0x0104;
        internal const int WM_SYSKEYUP = 0x0105;
        internal const int WM_MOUSEWHEEL = 0x020A;
        internal const int GWL_EXSTYLE = -20;
        internal const int WS_EX_MDICHILD = 0x40;
        internal const int WS_EX_APPWINDOW = 0x00040000;
        internal const uint GA_PARENT = 1;

        internal enum ShowWindowCommands
        {
            Hide = 0,
            Normal = 1,
            Minimize = 6,
            Restore = 9
        }

        [DllImport("user32")]
        internal static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);

        [DllImport("user32")]
        internal static extern bool PostMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32")]
        internal static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        [DllImport("user32", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);
    }
}
