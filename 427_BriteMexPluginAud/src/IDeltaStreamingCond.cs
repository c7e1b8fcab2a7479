namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Partial update of the streaming condition; a null member leaves that setting unchanged.
    /// </summary>
    public interface IDeltaStreamingCond
    {
        /// <summary>
        /// The CD drive letter; Defaults to '?'
        /// </summary>
        char? CdDrive { get; set; }

        /// <summary>
        /// The CD track index; Defaults to 0
        /// </summary>
        int? CdTrackIndex { get; set; }

        /// <summary>
        /// Originates from TSignalTrialMeasurementCondition; determines whether or not CD is presented; Defaults to true 
        /// </summary>
        bool? CdIsPresented { get; set; }
    }
}
