namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
    /// <summary>
    /// This enum is to be used as keys when adding layers to a graph
    /// that are eventually to be shown in the graph.
    /// This is solely for convenience.
    /// </summary>
    public enum LayerType
    {
        /// <summary>
        /// The order decides each member's integer value, so inserting members shifts every later
        /// value for any code that stores or compares them as numbers.
        /// </summary>
        Pictures,
        SpeechBanana,
        SpeechLetters,
        UnusableAreaHTL,
        UnusableAreaUCL,
        SeverityHeadline,
        NormalAudiogram,
        ZeroAudiogramCurve,
        LiveFallingPeakCurve,
        LivePeakCurve,
        LiveAverageCurve,
        LiveStairCurve,
        LiveSawtoothCurve,
        LiveBarCurve,
        LivePinCurve,
        CartesianLine,
        DateLabel,
        AudiogramCurveHtl,
        AudiogramCurveUcl,
        AudiogramCurveBcHtl,
        AudiogramCurveBcUcl,
        AudiogramPredictedCurveUcl,
        AudiogramPredictedAidedCurveHtl
    }
}
