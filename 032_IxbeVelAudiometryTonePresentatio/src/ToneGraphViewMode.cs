namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    /// <summary>
    /// Which ears the graph shows and how they are laid out.
    /// </summary>
    public enum ToneGraphViewMode
    {
        Left,
        Right,
        Binaural,
        Combined
    }
}
