/*
 * Chooses between drawing a contour graph and a function graph.
 */
namespace IxbeVel.Audiometry.LoudnessScalingPresentation.Interface
{
    public enum LSGraphType
    {
        ContourGraph,
        FunctionGraph
    }
}
