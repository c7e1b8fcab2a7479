/*
 * Five loudness-scaling actions; the second group of names are aliases with the same values as the
 * first five.
 */
namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    public enum LoudnessScalingEvent
    {
        DeleteEar,
        DeleteFrequency,
        DeletePoint,
        ExcludePoint,
        IncludePoint,

        // The names the loudness-scaling screen (433 LoudnessScalingGraphController) uses.
        DeleteAction = DeleteEar,
        DeleteFunction = DeleteFrequency,
        DeleteSelectedData = DeletePoint,
        ExcludeDot = ExcludePoint,
        IncludeDot = IncludePoint
    }
}
