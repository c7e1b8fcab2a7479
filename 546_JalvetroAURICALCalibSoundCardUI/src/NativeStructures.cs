/*
 * Declares Win32 input record layouts and a user32 SendInput binding, so callers can synthesize
 * mouse input by passing filled INPUT records in one array.
 */
using System;
using System.Runtime.InteropServices;

namespace Jalvetro.AURICALCalibSoundCard.UI
{
#pragma warning disable 649
    [CLSCompliant(false)]
    public struct INPUT
    {
        /// <summary>
        /// Tells SendInput which kind of input the record carries; this layout holds only mouse
        /// data.
        /// </summary>
        public Int32 type;
        public MOUSEINPUT mi;
    }
    [CLSCompliant(false)]
    public struct MOUSEINPUT
    {
        public Int32 dx;
        public Int32 dy;
        public UInt32 mouseData;
        public UInt32 dwFlags;
        public UInt32 time;
        public IntPtr dwExtraInfo;
    }
    [CLSCompliant(false)]
    public struct HARDWAREINPUT
    {
        public UInt32 uMsg;
        public UInt16 wParamL;
        public UInt16 wParamH;
    }
    [CLSCompliant(false)]
    public struct KEYBDINPUT
    {
        public UInt16 wVk;
        public UInt16 wScan;
        public UInt32 dwFlags;
        public UInt32 time;
        public IntPtr dwExtraInfo;
    }
#pragma warning restore 649

    internal static class Win32
    {
        /// <summary>
        /// Returns how many records were inserted; cbSize must be the marshalled size of one INPUT.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint SendInput(uint nInputs, INPUT[] pInputs, int cbSize);
    }
}
