namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    /// <summary>
    /// Chooses which results the audiogram shows.
    /// </summary>
    public enum AudiogramFilter
    {
        All,
        Bekesy
    }
}
