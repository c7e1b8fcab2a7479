namespace IxbeVel.Immittance.Zodiac.Handlers
{
    /// <summary>
    /// The fields of a REFD record: time (ms), the real and imaginary admittance of both
    /// channels, and the pressures.
    /// </summary>
    internal enum REFDPositions
    {
        TimeRef,
        TimeRefA,
        ImagYl,
        TimeRefR,
        ImagYr,
        PrLeft,
        PrRight,
    }

    /// <summary>
    /// The fields of a REFEND record.
    /// </summary>
    internal enum REFENDPositions
    {
        SignalType,
        ThresholdStatus,
        ThresholdLevel,
        DecayTimePre,
    }

    /// <summary>
    /// The first argument of ETFP.
    /// </summary>
    internal enum ETFPStates
    {
        Stop,
        Start,
    }
}
