using System;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// What a host (the standalone container, NOAH) needs from the running kernel: its control
    /// and menu, opening a file, and whether it may close.
    /// </summary>
    public interface IKernelMain
    {
        IntPtr Handle { get; }

        /// <summary>
        /// Handle of the kernel menu, for hosts that merge native menus.
        /// </summary>
        IntPtr KernelMenu { get; }

        Control KernelControl { get; }

        void Open(string fileName);

        bool CanExit();

        event EventHandler Activate;

        event EventHandler Deactivate;
    }
}
