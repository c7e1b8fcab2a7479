using System;
using System.Runtime.InteropServices;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>Keeps the screen saver and display sleep off while the operator works the audiometer.</summary>
    internal static class ScreenSaver
    {
        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint flags);

        /// <summary>Resets the system and display idle timers once (ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED); Windows only.</summary>
        public static void PreventScreenSaver()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SetThreadExecutionState(0x00000001 | 0x00000002);
        }
    }
}
