namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Audio Streaming condition
    /// </summary>
    public interface IStreamingCond
    {
        /// <summary>
        /// The current CD drive
        /// </summary>
        char CdDrive { get; }

        /// <summary>
        /// The current CD track index; -1 means to now track is selected
        /// </summary>
        int CdTrackIndex { get; }

        /// <summary>
        /// Determines whether or not CD is presented; Only audible on tone measurements
        /// </summary>
        bool CdIsPresented { get; }
    }
}
