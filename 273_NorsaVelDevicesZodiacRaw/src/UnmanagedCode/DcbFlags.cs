using System;

namespace NorsaVel.Devices.ZodiacRaw.UnmanagedCode
{
    /// <summary>
    /// The bit fields of the Win32 DCB structure's 32-bit flags word.
    /// </summary>
    [Flags]
    internal enum DcbFlags : uint
    {
        Binary = 0x0001,
        Parity = 0x0002,
        OutxCtsFlow = 0x0004,
        OutxDsrFlow = 0x0008,
        DtrControlEnable = 0x0010,
        DtrControlHandshake = 0x0020,
        DsrSensitivity = 0x0040,
        TXContinueOnXoff = 0x0080,
        OutX = 0x0100,
        InX = 0x0200,
        ErrorChar = 0x0400,
        Null = 0x0800,
        RtsControlEnable = 0x1000,
        RtsControlHandshake = 0x2000,
        AbortOnError = 0x4000,
    }
}
