namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes input condition.</summary>
    public enum InputCondition
    {
        /// <summary>Live.</summary>
        Live,
        /// <summary>Prerecorded.</summary>
        PreRecorded
    }
}
