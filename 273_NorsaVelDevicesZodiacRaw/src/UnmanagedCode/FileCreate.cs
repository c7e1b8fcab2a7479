/*
 * Win32 CreateFile argument values: creation disposition, flag bits, share mode and desired access
 * rights, combined as bit flags where marked.
 */
using System;

// ReSharper disable InconsistentNaming

namespace NorsaVel.Devices.ZodiacRaw.UnmanagedCode
{
    /// <summary>
    /// The members are not in numeric order, but each value is explicit, so their order has no
    /// effect.
    /// </summary>
    internal enum FileCreateMode : uint
    {
        CREATE_ALWAYS = 2,
        CREATE_NEW = 1,
        OPEN_ALWAYS = 4,
        OPEN_EXISTING = 3,
        TRUNCATE_EXISTING = 5
    }

    [Flags]
    internal enum FileFlagsAndAttributes
    {
        FILE_FLAG_NO_BUFFERING = 0x20000000,
        FILE_FLAG_OVERLAPPED = 0x40000000,
    }

    [Flags]
    internal enum FileShareMode : uint
    {
        /// <summary>
        /// Zero requests no sharing, so other opens asking for read, write or delete access fail
        /// while this handle stays open.
        /// </summary>
        FILE_SINGLE = 0,
        FILE_SHARE_DELETE = 0x0004,
        FILE_SHARE_READ = 0x00000001,
        FILE_SHARE_WRITE = 0x00000002
    }

    [Flags]
    internal enum GenericAccessRights : uint
    {
        GenericRead = 0x80000000,
        GenericWrite = 0x40000000,
        GenericExecute = 0x20000000,
        GenericAll = 0x10000000
    }
}
