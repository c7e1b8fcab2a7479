namespace BriteMex.Plugin.Vsm.VsmTypes
{
    /// <summary>
    /// VSM-S Test Modalities
    /// </summary>
    public enum TestModality
    {
        /// <summary>
        /// NotCS is the zero default, so an uninitialized field or a default value reads as NotCS.
        /// </summary>
        NotCS = 0,
        Audiogram,
        HearingLossSimulator,
        HearingInstrumentSimulator,
        SpeechMapping,
        Occlusion
    }
}
