/*
 * Three-way choice of left, right or both ears.
 */
namespace IxbeVel.Audiometry.LoudnessScalingPresentation.Interface
{
    public enum EarState
    {
        Left,
        Right,
        Both
    }
}
