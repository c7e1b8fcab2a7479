/*
 * Mutable value type for Silabs controller state that BaseTokenHandler fills from the i, g and r
 * replies. AudEnable and RemEnable are null by default until r sets them.
 */
using System;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers
{
    public struct SilabsDevice
    {
        public string ProductName;
        public Version ProgVer;
        public byte BootLoaderVer;
        public byte DeviceCode;
        public bool MainApplRunning;
        public bool PowerOnErrorStatus;
        public long SerialNo;
        public string LinkDateTime;
        public byte HWVer;
        public bool? AudEnable;
        public bool? RemEnable;
        public int SelfTestErrorCode;
        public int CpldVersion;
        
    }
}
