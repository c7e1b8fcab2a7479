namespace IxbeVel.Immittance.TestModel.Interface
{ 
    /// <summary>
    /// The numbers are fixed explicitly; Unknown is 0, the default of an unset field.
    /// </summary>
    public enum DeviceType
    {
        Unknown = 0,
        Zodiac = 1,
        OTOflex = 2,
        // Members of the version the callers use (imm).
        OtoFlex = OTOflex,
        // Members of the version the callers use.
        ExternalPort,
        ImmittanceProvider,
        // Members of the version the presentation (331) uses.
        Otofeat = 36864,
        DEVICE_TYPE_310 = 36865,
        // Members of the version 339 (the Zodiac device) uses.
        FortesA = ImmittanceProvider,
        Immittance = ImmittanceProvider,
    }
}
