namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    /// <summary>
    /// The kinds of tinnitus marker: a tinnitus symbol, either selected or unselected, and a
    /// threshold symbol.
    /// </summary>
    public enum TinnitusSymbolType
    {
        UnselectedTinnitusSymbol,
        ThresholdSymbol,
        SelectedTinnitusSymbol,

        // the symbol type the tinnitus overlay draws for a narrow-band-noise tinnitus
        TinnitusBandNarrowBandNoise
    }
}
