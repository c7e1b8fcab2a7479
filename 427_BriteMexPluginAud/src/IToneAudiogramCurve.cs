namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Common interface for tone audiogram curves
    /// </summary>
    public interface IToneAudiogramCurve
    {
        /// <summary>
        /// Amount of points in the current defintion
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Get the specific vsm tone point at index
        /// </summary>
        /// <param name="index">The index of the tone point</param>
        IVsmTonePoint this[int index] { get; }

        /// <summary>
        /// Looks up a point by frequency rather than by index.
        /// </summary>
        IVsmTonePoint GetTonePoint(int frequency);

        /// <summary>
        /// Determines if this curve is degenerated into a set of points or just an empty set
        /// </summary>
        bool AnyVisiblePoints { get; }
    }
}
