using System;
using System.Runtime.InteropServices;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// Declarations for user32 window functions; SetWindowLong takes and returns a 32-bit value.
    /// </summary>
    public class NativeMethods
    {
        /// Return Type: HWND->HWND__*
        ///hWnd: HWND->HWND__*
        [DllImport("user32", EntryPoint = "GetParent")]
        internal static extern System.IntPtr GetParent(System.IntPtr hWnd); // HWND --> IntPtr

        /// Return Type: LONG->int
        ///hWnd: HWND->HWND__*
        ///nIndex: int
        ///dwNewLong: LONG->int
        [DllImport("user32", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong(
            System.IntPtr hWnd, // HWND --> IntPtr
            int nIndex,
            int dwNewLong);
    }
}
