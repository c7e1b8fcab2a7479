namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// Which graph the audiogram element is ("BekesyGraphVisibility" setting, stored by member
    /// name); a missing setting gives the tone audiogram.
    /// </summary>
    public enum GraphType
    {
        ToneAudiogramGraph,
        BekesyAudiogramGraph
    }
}
