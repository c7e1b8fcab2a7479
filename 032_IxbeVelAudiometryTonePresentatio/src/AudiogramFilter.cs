namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    /// <summary>
    /// Chooses which results the audiogram shows.
    /// </summary>
    public enum AudiogramFilter
    {
        All,
        Bekesy,

        // The names the tone audiogram graph (311) uses; the Bekesy graph's default
        // filter shows only the audiograms of its own method.
        ShowAllAudiograms = All,
        ShowOnlySelectedAudiogram = Bekesy,
        Selected = Bekesy
    }
}
