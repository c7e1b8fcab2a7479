/*
 * Interop definitions for the tymp settings: enums for the pressure and vertical axis scales, a
 * norm region struct, and an integer point struct. The structs use sequential layout with 1-byte
 * packing, and the region's strings marshal as BSTR, so the field order and width must stay as
 * declared to match the unmanaged layout.
 */
namespace TMSettings
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Tymp pressure axis scale
    /// </summary>
    [Guid("2BD72C6F-0E38-4463-AE65-DFEF57A2F6E0")]
    [TypeIdentifier("E8209AB6-FB94-4A6F-B26A-01280AD61CA2", "TMSettings.TTympXScale")]
    public enum TTympXScale
    {
        /// <summary>
        /// Members are numbered from 0 in declaration order, so M400_P200 is 0 and M600_P400 is 1.
        /// </summary>
        ETXS_M400_P200,
        ETXS_M600_P400,
    }

    /// <summary>
    /// Tymp vertical axis scale
    /// </summary>
    [TypeIdentifier("E8209AB6-FB94-4A6F-B26A-01280AD61CA2", "TMSettings.TTympYScale")]
    [Guid("981FAFFF-A27A-43E9-8B14-E884DAA9C101")]
    public enum TTympYScale
    {
        /// <summary>
        /// Values run from 0 for ETYS_0_3 to 8 for ETYS_18_0; reordering the members changes the
        /// numbers exchanged.
        /// </summary>
        ETYS_0_3,
        ETYS_0_6,
        ETYS_0_9,
        ETYS_1_5,
        ETYS_3_0,
        ETYS_4_5,
        ETYS_6_0,
        ETYS_9_0,
        ETYS_18_0,
    }

    /// <summary>
    /// Tymp norm region
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeIdentifier("E8209AB6-FB94-4A6F-B26A-01280AD61CA2", "TMSettings.TNormRegion")]
    public struct TNormRegion
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrTitel;

        [MarshalAs(UnmanagedType.BStr)]
        public string bstrDescription;

        [MarshalAs(UnmanagedType.BStr)]
        public string bstrAuxDescription;

        /// <summary>
        /// Corners are declared in the order UL, UR, LL, LR, while the provider reads them as UL,
        /// UR, LR, LL.
        /// </summary>
        public tagPOINT PointUL;

        public tagPOINT PointUR;

        public tagPOINT PointLL;

        public tagPOINT PointLR;
    }

    /// <summary>
    /// Point with integer coordinates
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeIdentifier("E8209AB6-FB94-4A6F-B26A-01280AD61CA2", "TMSettings.tagPOINT")]
    public struct tagPOINT
    {
        /// <summary>
        /// The provider uses x unchanged and divides y by 100.
        /// </summary>
        public int x;

        public int y;
    }
}
