using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Speech audiogram curve.
    /// </summary>
    public interface ISpeechAudiogramCurve : IList<ISpeechPoint>
    {
        /// <summary>Get reference to speech point with highest score.</summary>
        ISpeechPoint HighestScorePoint { get; }

        /// <summary>Return the internal max-count of points for the curve.</summary>
        int MaxCount { get; }
    }
}
