/*
 * Defines firmware status codes as a flags enum over uint. Zero means no error, and every failure
 * code sets the top bit 0x8000_0000.
 */
using System;

namespace IxbeVel.Immittance.Zodiac
{
    [Flags]
    internal enum FwErrors : uint
    {
        status_NONE = 0x0000_0000,
        status_NOK_GUI = 0x8000_0001,
        status_NOK_Keyb = 0x8000_0002,
        status_NOK_Probe = 0x8000_0004,
        status_NOK_Audio = 0x8000_0008,
        status_NOK_AudioData = 0x8000_0010,
        /// <summary>
        /// A sub-error keeps its parent's bits and adds a value in bits 16 and up. For example,
        /// 0x8001_0010 still contains every bit of 0x8000_0010.
        /// </summary>
        status_NOK_AudioData_MainUnitCalError = 0x8001_0010,
        status_NOK_Rx = 0x8000_0020,
        status_NOK_Tx = 0x8000_0040,
        status_NOK_Pump = 0x8000_0080,
        status_NOK_Pump_AlignFailed = 0x8001_0080,
        status_NOK_Pump_PresSafeLimExceeded = 0x8002_0080,
        status_NOK_Test = 0x8000_0100,
        status_NOK_Test_Crc = 0x8001_0100,
        status_NOK_Main_Crc = 0x8000_0200,
        status_NOK_Main_rtc = 0x8001_0200
    }
}
