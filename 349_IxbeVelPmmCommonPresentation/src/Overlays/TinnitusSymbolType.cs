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
        SelectedTinnitusSymbol
    }
}
