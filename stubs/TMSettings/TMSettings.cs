// Stand-in for the native TMSettings type library: the view-settings enums and the norm-region structure (the tymp scales and TNormRegion as the embedded copies in 445 give them).
namespace TMSettings
{
    using System.Runtime.InteropServices;

    public enum TTympXScale
    {
        ETXS_M400_P200,
        ETXS_M600_P400,
    }

    public enum TTympYScale
    {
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

    /// <summary>Y unit of the tymp graph.</summary>
    public enum TTympYUnit
    {
    }

    /// <summary>X scale of the reflex decay graph.</summary>
    public enum TImpXScale
    {
    }

    /// <summary>X scale of the ETF graph.</summary>
    public enum TETFPXScale
    {
    }

    /// <summary>Y scale of the reflex graphs.</summary>
    public enum TRxYSCale
    {
    }

    /// <summary>Y setting of the reflex graphs.</summary>
    public enum TRxYSEtting
    {
    }

    /// <summary>Y unit of the reflex graphs.</summary>
    public enum TRefYUnit
    {
    }

    /// <summary>Reflex stimulus frequencies, one bit each; the ERFM_ names are the same bits under the names the threshold settings use.</summary>
    [System.Flags]
    public enum TRxFrqMask
    {
        RFM_63HZ = 0x01,
        RFM_125HZ = 0x02,
        RFM_250HZ = 0x04,
        RFM_500HZ = 0x08,
        RFM_1KHZ = 0x10,
        RFM_2KHZ = 0x20,
        RFM_4KHZ = 0x40,
        RFM_8KHZ = 0x80,
        ERFM_500_HZ = RFM_500HZ,
        ERFM_1_KHZ = RFM_1KHZ,

        // imm-old2: the probe-tone default the decay mask falls back to when no frequency is set (LocalSettingsFacade); a bit of its own
        fmHz220 = 0x100,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TNormRegion
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrTitel;

        [MarshalAs(UnmanagedType.BStr)]
        public string bstrDescription;

        [MarshalAs(UnmanagedType.BStr)]
        public string bstrAuxDescription;

        public tagPOINT PointUL;

        public tagPOINT PointUR;

        public tagPOINT PointLL;

        public tagPOINT PointLR;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagPOINT
    {
        public int x;

        public int y;
    }
}
