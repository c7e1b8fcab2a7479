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

        // Names the vsm print objects (538) use; after NumberOfElements, which counts the
        // colours, and each the same colour as the element it names
        AudiogramWidget_Background = GraphBackground,
        AudiogramWidget_DemoText = DemoLabel,
        AudiogramWidget_DemoPeriodText = DemoPeriodLabel,
        CurveNormalAudiogram = NormalAudiogramCurve,
        CurveLevel_SelectedCurve = SpeechBanana,
        CurveLevel_UnselectedCurve = SpeechBananaFill,
        CurveSelected = UnheardArea,
        // Names the vsm process (526) uses, each the element it names
        PeakCurve = LivePeakCurve,
        FallingPeakCurve = LiveFallingPeakCurve,
        AverageCurve = LiveAverageCurve,
        AverageCurveFill = LiveAverageCurveFill,
        NormalAudiogram = NormalAudiogramCurve,
        DemoText = DemoLabel,
        DemoPeriodText = DemoPeriodLabel,
        CurveUnheardArea = UnheardArea,
        CurveSpeechLetters = SpeechLetters,
        CurveSpeechBanana = SpeechBanana,
        CurveSpeechBananaFill = SpeechBananaFill,
        CurvePeakFalling = LiveFallingPeakCurve,
        CurvePeak = LivePeakCurve,
        CurveBar = BarCurve,
        CurveAverage = LiveAverageCurve,
        CurveAverageFill = LiveAverageCurveFill
    }
}
