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
        Combined,

        // The names the tone audiogram graph (311) uses. Its view model draws one ear
        // for the monaural modes, both ears on one graph captioned "Binaural" for the overlaid
        // mode, and both ears side by side (its default) for the combined one, which is also the
        // default of the view mode editor; the element defaults (XXYY, FULL) and the pediatric
        // front page's Left/Right are choices of that editor.
        MonauralLeft = Left,
        MonauralRight = Right,
        BinauralOverlaid = Binaural,
        BinauralSideBySide = Combined,
        XXYY = Combined,
        FULL = Combined,
        Pediatric_Left = Left,
        Pediatric_Right = Right
    }
}
