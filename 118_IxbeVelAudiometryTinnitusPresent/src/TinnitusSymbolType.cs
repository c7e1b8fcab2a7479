namespace IxbeVel.Audiometry.TinnitusPresentation.Interface
{
    /// <summary>
    /// Defines what type of <see cref="TinnitusSymbol"/> will be created by the <see cref="ITinnitusSymbolProvider"/> .
    /// </summary>
    public enum TinnitusSymbolType
    {
        /// <summary>
        /// The symbol will be an unselected tinnitus symbol.
        /// </summary>
        UnselectedTinnitusSymbol,

        /// <summary>
        /// The symbol will be a selected symbol.
        /// </summary>
        SelectedTinnitusSymbol,

        /// <summary>
        /// The symbol will be a threshold symbol.
        /// </summary>
        ThresholdSymbol,
        // names the tinnitus presentation (307) uses
        PitchMatching,
        PitchMatching_Checked,
        LoudnessMatching,
        LoudnessMatching_ToLoudFound,
        LoudnessMatching_OkFound,
        Hearing,

        // The names the tone audiogram graph (311) uses: the selected measurement's
        // pitch/loudness symbol and hearing threshold dot, and a historic one's symbol
        PitchLoudness = SelectedTinnitusSymbol,
        HistoricPitchLoudness = UnselectedTinnitusSymbol,
        HearingThreshold = ThresholdSymbol
    }
}
