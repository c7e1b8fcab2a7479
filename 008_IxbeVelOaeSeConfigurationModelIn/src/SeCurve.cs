namespace IxbeVel.Oae.SeConfigurationModel.Interface
{
    /// <summary>
    /// Identifies one of the six curves. The int values run from 0 for Curve1 to 5 for Curve6.
    /// </summary>
    public enum SeCurve : int
    {
        Curve1,
        Curve2,
        Curve3,
        Curve4,
        Curve5,
        Curve6,

        // the names other parts of the suite use for the same curves
        C1 = Curve1, C2 = Curve2, C3 = Curve3, C4 = Curve4, C5 = Curve5, C6 = Curve6,
        SeLeft1 = Curve1, SeLeft2 = Curve2, SeLeft3 = Curve3, SeRight1 = Curve4, SeRight2 = Curve5, SeRight3 = Curve6
    }
}
