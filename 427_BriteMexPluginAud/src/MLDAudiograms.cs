/*
 * Wraps one MLDAudiogram behind a private property that creates it on first read. Clone is
 * memberwise only, so a clone and its original share that same inner instance.
 */
using System;

namespace BriteMex.Plugin.Aud
{
    public class MLDAudiograms : ICloneable
    {
        private MLDAudiogram mldAudiogram;
        private MLDAudiogram MLDAudiogram
        {
            get
            {
                if (mldAudiogram == null)
                    mldAudiogram = new MLDAudiogram();
                return mldAudiogram;
            }
            set
            {
                mldAudiogram = value;
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            return (MLDAudiograms)this.MemberwiseClone();
        }

        #endregion
    }
}
