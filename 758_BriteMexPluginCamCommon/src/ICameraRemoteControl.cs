using System;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// Lets another part of the program show the live picture in a floating window, hide it again
    /// and learn where it was when it closed.
    /// </summary>
    public interface ICameraRemoteControl
    {
        /// <summary>Raised when the floating window closes, with its last position and state.</summary>
        event EventHandler<EventArgs<WindowPositionAndState>> Closed;

        bool Show(WindowPositionAndState windowPositionAndState, IntPtr ownerHandle);

        bool Hide();

        bool ButtonsEnabled { get; set; }
    }
}
