using System.Runtime.InteropServices;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter {
    // The version object of the currently loaded DSL libray
    [StructLayout(LayoutKind.Explicit)]
    public struct LibraryVersion {
        /// <summary>
        /// minor occupies the low 16 bits of full and major the high 16 bits, so a full value of
        /// 0x00040002 gives major 4 and minor 2.
        /// </summary>
        [FieldOffset(0)]
        public short minor;

        [FieldOffset(2)]
        public short major;

        // an int that contains both LibraryVersionMajor and LibraryVersionMinor in the same order they appear
        // in the returned structure.
        [FieldOffset(0)]
        public int full;
    };
}
