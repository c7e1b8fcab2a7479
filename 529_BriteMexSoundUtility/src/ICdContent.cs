namespace BriteMex.SoundUtility
{
    /// <summary>
    /// What an audio CD in a drive holds.
    /// </summary>
    public interface ICdContent
    {
        int TrackCount { get; }

        /// <summary>
        /// Identifies the disc, e.g. to keep per-disc settings under its id.
        /// </summary>
        string DiscId { get; }
    }
}
