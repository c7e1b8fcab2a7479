/*
 * Names three states, None, Started and Ended, for a throttle.
 */
namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage
{
    internal enum ThrottleStatus
    {
        None,
        Started,
        Ended
    }
}
