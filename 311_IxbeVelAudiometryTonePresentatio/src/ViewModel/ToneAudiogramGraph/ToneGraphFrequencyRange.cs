namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// The frequencies the audiogram's x axis spans: Standard 125 Hz to 8 kHz, High 8 to 20 kHz,
    /// All 125 Hz to 20 kHz. Stored by member name in the "ToneGraphFrequencyRange" setting.
    /// </summary>
    public enum ToneGraphFrequencyRange
    {
        Standard,
        High,
        All
    }
}
