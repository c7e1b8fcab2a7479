namespace IxbeVel.Immittance.TestModel.Interface
{
    /// <summary>
    /// The numbers are fixed explicitly, so they can be stored or sent and must not be renumbered.
    /// </summary>
    public enum DeviceSubType
    {
        Unknown = 0,
        ZodiacDemo = 1,
        ZodiacStandalone = 2,
        ZodiacBlackBox = 3,
        OTOflex = 4,
        OTOflexDemo = 5,
        // Members of the version the callers use.
        None,
        // Members of the version the callers use (imm).
        AURICALHIT,
        Screener,
        // Members of the version the callers use.
        Zodiac,
        // Aliases last, so that the members above keep values of their own.
        OtoFlex = OTOflex,
        Otoflex = OTOflex,
        // Members of the version the callers use (imm458): the subtypes 456 picks the stand-alone (SA)
        // help topic for are the stand-alone device; the others fall to the PC topic.
        ArielStandAlone = ZodiacStandalone,
        Surgical = ZodiacStandalone,
        DirectConnect = ZodiacStandalone,
        AURICAL_OTO_STAR = ZodiacStandalone,
        NONE = None,
        AMPLAID_MKIV = 36864,
        MADSEN_ZODIAC = 36865,
        MADSEN_ZODIAC_REFLEX = 36866,
        // Members of the version the presentation (331) uses.
        OtoflexStandalone = OTOflex,
        OtoflexDemo = OTOflexDemo,
        ZodiacPcBased = 36867,
        Type1DPOAE = 36868,
        Type2 = 36869,
        // Members of the version 339 (the Zodiac device) uses.
        StandAlone = ZodiacStandalone,
        PCBased = ZodiacPcBased,
        // Members of the version the presentation (341) uses.
        PcBasedZodiac = ZodiacPcBased,
    }
}
