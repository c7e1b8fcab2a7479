/*
 * Mirrors the Win32 DCB serial configuration structure, and its sequential layout means field
 * order and sizes must match the native structure exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace NorsaVel.Devices.ZodiacRaw.UnmanagedCode
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct DCB
    {
        /// <summary>
        /// Win32 expects this field to hold the structure size before the structure is passed in.
        /// </summary>
        public int DCBLength;
        public UInt32 BaudRate;
        /// <summary>
        /// Holds the native bit-field word, marshaled as one 4-byte unsigned value.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public DcbFlags Flags;
        UInt16 wReserved;
        public UInt16 XonLim;
        public UInt16 XoffLim;
        public byte ByteSize;
        public byte Parity;
        public byte StopBits;
        public byte XonChar;
        public byte XoffChar;
        public byte ErrorChar;
        public byte EofChar;
        public byte EvtChar;
        UInt16 wReserved1;
    }
}
