namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Win32 calls that bring the historical data dialog's owner window to the front.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
