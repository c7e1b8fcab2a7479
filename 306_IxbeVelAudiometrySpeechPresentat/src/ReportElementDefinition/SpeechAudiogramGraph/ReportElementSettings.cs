namespace IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechAudiogramGraph
{
    /// <summary>
    /// The speech audiogram graph's setting keys: each member's name is the key stored in the
    /// element's settings, the one the graph's view model reads.
    /// </summary>
    public enum ReportElementSettings
    {
        SpeechGraphOrientation,
        SpeechGraphSymbolsSize,
        SpeechGraphTestNameSize,
        SpeechGraphViewMode,
        SpeechGraphXAxisCaption,
        SpeechGraphYAxisCaption,
        ShowNormGraphAxis,
        SpeechGraphNormData1,
        SpeechGraphNormData2
    }
}
