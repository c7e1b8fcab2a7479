namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Word definition interface.
    /// </summary>
    public interface IWordDefinition
    {
        /// <summary>Get word.</summary>
        string Word { get; }

        /// <summary>Get track number.</summary>
        int Track { get; }

        /// <summary>Get CD file name.</summary>
        string FileName { get; }

        /// <summary>Get start position.</summary>
        int StartPosition { get; }

        /// <summary>Get duration.</summary>
        int Duration { get; }

        /// <summary>Get phoneme count.</summary>
        int PhonemeCount { get; }

        /// <summary>Get stimulus Channel</summary>
        EarStates StimulusChannel { get; }

        /// <summary>Get masking Channel</summary>
        EarStates MaskingChannel { get; }
    }
}
