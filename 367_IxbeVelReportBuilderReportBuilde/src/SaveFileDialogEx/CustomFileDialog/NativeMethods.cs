/*
 * Holds the Win32 constants, structures and P/Invoke signatures that SaveFileDialog<T> builds on.
 * GetSaveFileName runs the dialog from an OpenFileName record and calls the hook delegate with its
 * notifications. The window calls then resize the dialog and place the hosted section.
 * RegOverridePredefKey redirects the current user's registry root for the places bar.
 */
using System;
using System.Runtime.InteropServices;

namespace IxbeVel.ReportBuilder.ReportBuilder.SaveFileDialogEx.CustomFileDialog
{
    /// <summary>
    /// The Win32 common dialog and window calls the custom save dialog is built on.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// View modes of the dialog's file list: the values are the shell view's WM_COMMAND ids;
        /// Default leaves the view as the shell chose it.
        /// </summary>
        public enum FolderViewMode
        {
            Default = 0x7028,
            Icon = Default + 1,
            SmallIcon = Default + 2,
            List = Default + 3,
            Details = Default + 4,
            Thumbnails = Default + 5,
            Title = Default + 6,
            Thumbstrip = Default + 7
        }

        /// <summary>
        /// Combined into OpenFileName.Flags. ENABLEHOOK makes the dialog call lpfnHook, and
        /// EXPLORER selects the Explorer-style dialog whose hook receives CDN_ notifications.
        /// </summary>
        internal const int OFN_OVERWRITEPROMPT = 0x00000002;
        internal const int OFN_HIDEREADONLY = 0x00000004;
        internal const int OFN_ENABLEHOOK = 0x00000020;
        internal const int OFN_NOVALIDATE = 0x00000100;
        internal const int OFN_PATHMUSTEXIST = 0x00000800;
        internal const int OFN_EXPLORER = 0x00080000;
        internal const int OFN_ENABLESIZING = 0x00800000;

        internal const uint WM_COMMAND = 0x0111;
        internal const uint WM_NOTIFY = 0x004E;
        /// <summary>
        /// Arrives as the NMHDR code of a WM_NOTIFY once the dialog has finished setting up; it is
        /// negative, hence an int.
        /// </summary>
        internal const int CDN_INITDONE = -601;

        internal const int WS_CHILD = 0x40000000;
        internal const int WS_VISIBLE = 0x10000000;

        /// <summary>
        /// NOSIZE and NOMOVE make SetWindowPos ignore the size or position arguments, and NOZORDER
        /// keeps the stacking order.
        /// </summary>
        internal const uint SWP_NOSIZE = 0x0001;
        internal const uint SWP_NOMOVE = 0x0002;
        internal const uint SWP_NOZORDER = 0x0004;

        /// <summary>
        /// The unchecked cast gives a negative int, so on 64-bit the IntPtr is sign-extended, which
        /// is how the predefined key handle is defined.
        /// </summary>
        internal static readonly IntPtr HKEY_CURRENT_USER = new IntPtr(unchecked((int)0x80000001));

        /// <summary>
        /// The delegate is marshaled as a function pointer, so the caller must keep it referenced
        /// while the dialog runs.
        /// </summary>
        internal delegate IntPtr OfnHookProc(IntPtr hdlg, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// A class rather than a struct, so it is passed by reference and [In, Out] copies the
        /// dialog's changes back. Field order and types must match OPENFILENAMEW.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal class OpenFileName
        {
            /// <summary>
            /// The marshaled size counts pvReserved, dwReserved and FlagsEx, selecting the longer
            /// form of the structure.
            /// </summary>
            public int lStructSize = Marshal.SizeOf(typeof(OpenFileName));
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public string lpstrFilter;
            public IntPtr lpstrCustomFilter;
            public int nMaxCustFilter;
            public int nFilterIndex;
            /// <summary>
            /// A caller-owned buffer of nMaxFile characters: the dialog reads the initial name from
            /// it and writes the chosen path into it.
            /// </summary>
            public IntPtr lpstrFile;
            public int nMaxFile;
            public IntPtr lpstrFileTitle;
            public int nMaxFileTitle;
            public string lpstrInitialDir;
            public string lpstrTitle;
            public int Flags;
            public short nFileOffset;
            public short nFileExtension;
            public string lpstrDefExt;
            public IntPtr lCustData;
            public OfnHookProc lpfnHook;
            public string lpTemplateName;
            public IntPtr pvReserved;
            public int dwReserved;
            public int FlagsEx;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public int code;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Blocks until the dialog closes; returns false on cancel as well as on failure.
        /// </summary>
        [DllImport("comdlg32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool GetSaveFileName([In, Out] OpenFileName ofn);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        internal static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Maps HKEY_CURRENT_USER to another open key for this process; IntPtr.Zero restores the
        /// default mapping.
        /// </summary>
        [DllImport("advapi32.dll")]
        internal static extern int RegOverridePredefKey(IntPtr hKey, IntPtr hNewKey);
    }
}
