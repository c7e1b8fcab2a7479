/*
 * Value type with a Silabs product name, version, bootloader byte and device code.
 */
using System;

namespace BriteMex.Drivers
{
    public struct SilabsDisk
    {
        public string ProductName;
        public Version ProgVer;
        public byte BootLoaderVer;
        public byte DeviceCode;
    }
}
