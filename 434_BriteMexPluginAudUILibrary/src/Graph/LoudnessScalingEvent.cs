namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    /// <summary>
    /// Operations a loudness scaling callback can report.
    /// </summary>
    public enum LoudnessScalingEvent
    {
        DeleteEar,
        DeleteFrequency,
        DeletePoint,
        ExcludePoint,
        IncludePoint
    }
}
