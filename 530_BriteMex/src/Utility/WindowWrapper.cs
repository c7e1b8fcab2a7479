using System;
using System.Windows.Forms;

namespace BriteMex.Utility
{
    /// <summary>
    /// A window handle as the owner of a Windows Forms dialog (e.g. the process main window).
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        private readonly IntPtr handle;

        public WindowWrapper(IntPtr handle)
        {
            this.handle = handle;
        }

        public IntPtr Handle
        {
            get { return handle; }
        }
    }
}
