/*
 * Holds two integer levels, one per source, and compares two instances by those two levels alone.
 */
namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Speech files level setting for Assistant Masking Levels
    /// </summary>
    public class SpeechFilesLevel
    {
        public int SourceALevel { get; set; }

        public int SourceBLevel { get; set; }

        #region Equals

        /// <summary>
        /// A null argument yields false; otherwise both levels must match.
        /// </summary>
        public bool Equals(SpeechFilesLevel other)
        {
            if (other == null)
                return false;
            else
                return other.SourceALevel == this.SourceALevel && other.SourceBLevel == this.SourceBLevel;
        }

        #endregion //Equals
    }
}
