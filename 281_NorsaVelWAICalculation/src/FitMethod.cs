namespace NorsaVel.WAICalculation;


/// <summary>
/// different methods to calculate mismatch (see: Calibration Model with Multiple Reference Cavities)
/// </summary>
public enum FitMethod
{
    /// <summary>
    /// Det(Z1/Z2)
    /// </summary>
    HZ,

    /// <summary>
    /// Det(Y1/Y2)
    /// </summary>
    YFraction,

    /// <summary>
    /// Sum(|Y1 - Y2|^2)
    /// </summary>
    Y,

    /// <summary>
    /// Det(Y1/Y2 - I)
    /// </summary>
    YEpsilon,
    // Members of the version 339 (the Zodiac device) uses.
    MolerOneCavity_Real = 4,
}
