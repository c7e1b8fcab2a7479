/*
 * Extends SentenceData with four start/end pairs of int values, labelled Standard, Separated, Hfe
 * and HfeLp, and a Clone that adds them to the base copy.
 */
using BriteMex.Data.Audiogram.Aud200_7;

namespace BriteMex.Plugin.Aud
{
    public class SentenceDataTime : SentenceData
    {
        public int StartStandard { get; set; }

        public int EndStandard { get; set; }

        public int StartSeparated { get; set; }

        public int EndSeparated { get; set; }

        public int StartHfe { get; set; }

        public int EndHfe { get; set; }

        public int StartHfeLp { get; set; }

        public int EndHfeLp { get; set; }

        /// <summary>
        /// This hides the base Clone rather than overriding it. If base.Clone does not return a
        /// SentenceDataTime, the cast throws InvalidCastException, and a call through a
        /// SentenceData reference skips these extra copies.
        /// </summary>
        public new object Clone()
        {
            SentenceDataTime sentenceDataTime = (SentenceDataTime)base.Clone();
            sentenceDataTime.StartStandard = this.StartStandard;
            sentenceDataTime.EndStandard = this.EndStandard;
            sentenceDataTime.StartSeparated = this.StartSeparated;
            sentenceDataTime.EndSeparated = this.EndSeparated;
            sentenceDataTime.StartHfe = this.StartHfe;
            sentenceDataTime.EndHfe = this.EndHfe;
            sentenceDataTime.StartHfeLp = this.StartHfeLp;
            sentenceDataTime.EndHfeLp = this.EndHfeLp;
            return sentenceDataTime;
        }
    }
}
