namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// A point moved aside because another symbol occupies its place; the graph clears its list
    /// of them on every update.
    /// </summary>
    public class OffSetPoint
    {
    }
}
