using System;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Severity bands are a list of specific bands (actually a list of 4 points) with an associated severity string and color
    /// that can be used to highlight various frequency and/or level intervals. They can be configured via a language file, or directly vie the Kernel API.
    /// </summary>
    public interface ISeverityBands
    {
        /// <summary>
        /// The amount of band defintions available
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Get the specifc severity band at specified index
        /// </summary>
        /// <param name="index">The index of the band</param>
        /// <returns>The severity band at specified index, if index is out of range, an exeption is thrown</returns>
        ISeverityBand this[int index] { get; }

        /// <summary>
        /// Update Severity band with overlay data
        /// </summary>
        /// <param name="severityOverlay">Severity overlay data</param>
        void UpdateWithDataFromKernel(ISeverityOverlay severityOverlay);

        /// <summary>
        /// Event raised when severity overlay data have been changed.
        /// </summary>
        event System.EventHandler severityOverlayDataChanged;
    }

}
