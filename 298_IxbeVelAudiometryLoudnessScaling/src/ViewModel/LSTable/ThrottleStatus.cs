/*
 * Three-state marker for a throttle: not begun, running, ended.
 */
namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable
{
    internal enum ThrottleStatus
    {
        None,
        Started,
        Ended
    }
}
