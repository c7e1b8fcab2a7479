namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface
{
    /// <summary>
    /// Which frequencies are added between the points of a curve before it is converted.
    /// </summary>
    public enum IntermediatePoints
    {
        NoIntermediatePoints,
        NotExcisting = NoIntermediatePoints,
        OnlyFrequenciesIncluded = NoIntermediatePoints,
        EveryThirdOctaveFrequency,
        ThirdOctave = EveryThirdOctaveFrequency,
        EveryAudiometricFrequency,
        Audiometric = EveryAudiometricFrequency,
        Octave,
        ALL,
        // The names the Pmm presentation overlays pass (349)
        No = NoIntermediatePoints,
        Exclude = NoIntermediatePoints,
        On = EveryAudiometricFrequency,
        Yes = EveryAudiometricFrequency,
        PureTone = EveryAudiometricFrequency,
        Every500Hz = EveryAudiometricFrequency
    }
}
