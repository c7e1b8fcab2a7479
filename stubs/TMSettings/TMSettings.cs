// Stand-in for the native TMSettings type library: the view-settings enums and the norm-region structure (the tymp scales and TNormRegion as the embedded copies in 445 give them, the other members named by 446's view-option texts).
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

    /// <summary>Y unit of the tymp graph (the names of the tymp view options' texts, in the reflex unit's order).</summary>
    public enum TTympYUnit
    {
        ETYU_MMHO,
        ETYU_CC,
        ETYU_ML,
        ETYU_CM3,
        ETYU_UNKNOWN,
    }

    /// <summary>X scale of the reflex decay graph (the settings' eixu field). Nothing in the tree names its members: the one member is the value the settings start at (0), so that they can be written (XmlSerializer) and shown.</summary>
    public enum TImpXScale
    {
        EIXU_DEFAULT,
    }

    /// <summary>X scale of the ETF graph (the settings' eexs field). Nothing in the tree names its members: the one member is the value the settings start at (0), so that they can be written (XmlSerializer) and shown.</summary>
    public enum TETFPXScale
    {
        EEXS_DEFAULT,
    }

    /// <summary>Y scale of the reflex graphs (the names of the view options' texts): the deflection range up and down.</summary>
    public enum TRxYSCale
    {
        ERYSC_60,
        ERYSC_90,
        ERYSC_150,
        ERYSC_300,
        ERYSC_450,
        ERYSC_600,
        ERYSC_900,
        ERYSC_1800,
        ERYSC_M60,
        ERYSC_M90,
        ERYSC_M150,
        ERYSC_M300,
        ERYSC_M450,
        ERYSC_M600,
        ERYSC_M900,
        ERYSC_M1800,
    }

    /// <summary>Y setting of the reflex graphs (the settings' eryse field). Nothing in the tree names its members: the one member is the value the settings start at (0), so that they can be written (XmlSerializer) and shown.</summary>
    public enum TRxYSEtting
    {
        ERYSE_DEFAULT,
    }

    /// <summary>Y unit of the reflex graphs: the values of 446's TRefYUnitWrapped, which the settings cast to and from.</summary>
    public enum TRefYUnit
    {
        ERYU_MMHO,
        ERYU_CC,
        ERYU_ML,
        ERYU_CM3,
        ERYU_UL,
        ERYU_UNKNOWN,
    }

    /// <summary>
    /// Reflex stimulus frequencies, one bit each, as 446's frequency selections pack them (bit n = Valn: 500 Hz,
    /// 1, 2, 3, 4 kHz, wide band, low pass, high pass noise; the names of their texts). The ERFM_ and RFM_ names
    /// of the threshold and decay settings are the same bits; the decay's octaves outside these have bits of their own.
    /// </summary>
    [System.Flags]
    public enum TRxFrqMask
    {
        ERFM_500HZ = 0x01,
        ERFM_1KHZ = 0x02,
        ERFM_2KHZ = 0x04,
        ERFM_3KHZ = 0x08,
        ERFM_4KHZ = 0x10,
        ERFM_WN = 0x20,
        ERFM_LP = 0x40,
        ERFM_HP = 0x80,
        ERFM_500_HZ = ERFM_500HZ,
        ERFM_1_KHZ = ERFM_1KHZ,
        RFM_500HZ = ERFM_500HZ,
        RFM_1KHZ = ERFM_1KHZ,
        RFM_2KHZ = ERFM_2KHZ,
        RFM_4KHZ = ERFM_4KHZ,

        // The probe-tone default the decay mask falls back to when no frequency is set (LocalSettingsFacade); a bit of its own
        fmHz220 = 0x100,
        RFM_63HZ = 0x200,
        RFM_125HZ = 0x400,
        RFM_250HZ = 0x800,
        RFM_8KHZ = 0x1000,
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
