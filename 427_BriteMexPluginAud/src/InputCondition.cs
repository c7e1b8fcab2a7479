namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes input condition.</summary>
    public enum InputCondition
    {
        /// <summary>Live.</summary>
        Live,
        /// <summary>Prerecorded.</summary>
        PreRecorded,
        // the tone input 432's input condition command checks (other version), no counterpart
        Tone = 30720
    }
}
