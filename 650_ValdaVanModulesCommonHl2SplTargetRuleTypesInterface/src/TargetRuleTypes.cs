namespace ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface
{
    /// <summary>
    /// The converters and the fitting rules name these members in their own spellings; a spelling
    /// of the same thing is an alias of one value.
    /// </summary>
    public enum Transducer
    {
        Undefined,
        UNKNOWN = Undefined,
        None = Undefined,
        InsertPhone0Degree,
        IE = InsertPhone0Degree,
        Insert = InsertPhone0Degree,
        InsertPhone90Degrees,
        Headphone,
        TDHHeadphone,
        TDH = TDHHeadphone,
        Tdh = TDHHeadphone,
        SoundField0,
        SF_0 = SoundField0,
        SoundField45,
        SF_45 = SoundField45,
        SoundField90,
        SF_90 = SoundField90,
        HA1,
        HA2,
        HDA200,
        DD45,
        DD45_DHH,
        DD45_NEUTRAL,
        EARTONEINSERT3A,
        EARTONEINSERT5A,
        ER3AISTS,
        ER3AADULT,
        AR01,
        AR22A,
        B81,
        DT1500_LOUND,
        CTK,
        CCP,
        SlimTube02,
        Cosmea,
        Phone,
        Patient,
        Spl,
        OriginalRECD,
        NewVariaREED,
        HigherFrequencyExtension,
        LowerFrequencyExtension,
        RIC,
        CIC,
        Rec_HB3,
        Rec_HB7,
        Rec_HF6,
        Rec_HG7,
        Rec_HP9,
        Rec_HF12
    }

    public enum Coupler
    {
        Undefined,
        UNKNOWN = Undefined,
        None = Undefined,
        HA1,
        HA2,
        HA2Cplr = HA2,
        HATS,
        Ieee,
        HMC,
        NBS9,
        NBS9A,
        Corr,
        Hearaid,
        AC40,
        AC73,
        DSM_v1,
        ZwVerriegelt_v1
    }

    public enum Earpiece
    {
        Undefined,
        UNKNOWN = Undefined,
        Tip,
        Mold,
        Earmould = Mold,
        Default,
        Occluded,
        Dome,
        ER3A,
        FlexTip,
        PowerDome,
        Standard,
        Std = Standard,
        SMI,
        Cl
    }

    public enum ReugOrientation
    {
        Undefined,
        UNKNOWN = Undefined,
        None = Undefined,
        REUGNONE = Undefined,
        Orientation_0,
        At0 = Orientation_0,
        Zero = Orientation_0,
        Orientation_45,
        At45 = Orientation_45,
        Orientation_90,
        At90 = Orientation_90,
        UK,
        US,
        MinPft0,
        MinPft90,
        Ear,
        Vertical,
        Horizontal,
        Horizontal90,
        Horizontal180,
        Inverted,
        Upright,
        TIP,
        BTE,
        ITE
    }

    public enum FittingMode
    {
        None,
        VerificationReal,
        Real = VerificationReal,
        Coupler,
        Direct,
        NAL,
        Linear,
        Nonlinear
    }

    public enum HearingAidType
    {
        BTE,
        ITC,
        ITE,
        BODY,
        CIC_DEEP,
        CIC_SHALLOW,
        RITE,
        LargerThan10mm
    }

    public enum Venting
    {
        None,
        D_1mm,
        D_2mm,
        D_3_5mm,
        Open,
        OpenToOccluding
    }
}
