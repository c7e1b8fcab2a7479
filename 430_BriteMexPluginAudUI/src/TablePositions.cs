namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The side a result table (DLI) stands on.
    /// </summary>
    public enum TablePosition
    {
        Left,
        Right
    }

    /// <summary>
    /// Where the input focus goes in the masking threshold table: its first field, its last, or
    /// the current one.
    /// </summary>
    public enum ThresholdTablePosition
    {
        Start,
        End,
        Current
    }
}
