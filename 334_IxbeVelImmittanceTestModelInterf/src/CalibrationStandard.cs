namespace IxbeVel.Immittance.TestModel.Interface
{
    /// <summary>
    /// The numbers are fixed explicitly; Unknown is 0, the default of an unset field.
    /// </summary>
    public enum CalibrationStandard
    {
        Unknown = 0,
        ANSI_IEC = 1,
        ANSI = 2,
        IEC = 3,
        Custom = 4,
        // Members of the version 339 (the Zodiac device) uses.
        DIN = 5,
        Invalid = 6,
        None = 7,
        Calibrated = 8,
        // Members of the version the presentation (341) uses.
        Licensed = 9,
        Aii2001 = 10,
    }
}
