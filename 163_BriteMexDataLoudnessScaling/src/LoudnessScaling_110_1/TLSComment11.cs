/*
 * Holds the per-frequency comments of one measurement, with GetSize fixing the count at 11.
 */
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1
{
    public class TLSComment11 : ArrayOf<TLSComment>
    {
        protected override int GetSize()
        {
            return 11;
        }

        /// <summary>
        /// Builds a new list of new comment objects with the same text, so edits to the copy's
        /// comments do not reach the original.
        /// </summary>
        public object Clone()
        {
            TLSComment11 ret = new TLSComment11();
            foreach (TLSComment comment in this)
            {
                TLSComment clone = new TLSComment() { Comment = comment.Comment};
                ret.Add(clone);
            }

            return ret;
        }
    }
}
