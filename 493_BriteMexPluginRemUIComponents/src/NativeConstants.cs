/*
 * Win32 mouse-activation message and reply codes read by ToolStripEx.WndProc; the private
 * constructor keeps the class from being instantiated.
 */
namespace BriteMex.Plugin.Rem.UI.Components
{
    internal sealed class NativeConstants
    {
        internal const uint WM_MOUSEACTIVATE = 0x0021;

        internal const uint MA_ACTIVATE = 0x0001;
        internal const uint MA_ACTIVATEANDEAT = 0x0002;
        internal const uint MA_NOACTIVATE = 0x0003;
        internal const uint MA_NOACTIVATEANDEAT = 0x0004;

        private NativeConstants()
        {
        }
    }
}
