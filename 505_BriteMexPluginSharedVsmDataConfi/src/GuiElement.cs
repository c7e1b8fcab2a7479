namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    /// <summary>
    /// Elements of the interface that have a configurable colour.
    /// </summary>
    public enum GuiElement
    {
        GraphBackground,

        DemoLabel,

        DemoPeriodLabel,

        LiveAverageCurve,

        LiveAverageCurveFill,

        BarCurve,

        LiveAverageCurveFillGDI,

        BarCurveGDI,

        LiveFallingPeakCurve,

        LivePeakCurve,

        NormalAudiogramCurve,

        SpeechBanana,

        SpeechBananaFill,

        SpeechLetters,

        UnheardArea,

        /// <summary>
        /// This must stay last. Its value equals the number of elements before it, so it gives the
        /// size of the colour table.
        /// </summary>
        NumberOfElements,
    }
}
