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
        Curve6
    }
}
