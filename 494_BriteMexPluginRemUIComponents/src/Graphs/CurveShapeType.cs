/*
 * Lists the kinds of curve and marker a graph overlay can draw. The overlays here wrap the value
 * in a ShapeTag on every shape they create. Members take default numbering from zero.
 */
namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    internal enum CurveShapeType
    {
        AverageCurve,
        Percentile,
        PeakCurve,
        ReferenceCurve,
        UsedReug,
        MeasuredReorReog,
        MeasuredReur,
        TargetCurve,
        ReferenceAverageCurve,
        ReferencePercentile,
        ReferenceTargetCurve,
        PredictedAidedThreshold,
        PredictedTarget,
        TargetAidedThreshold,
        MeasuredCouplerResponse,
        CustomAverageRecd,
        FitingRulePredictedRecd,
        NonCurve,
        CompressionRatio
    }
}
