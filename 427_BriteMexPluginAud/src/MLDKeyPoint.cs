/*
 * Composite sort key made of a frequency and an MLD presentation mode. CompareTo orders keys by
 * frequency first, then by the mode's integer value.
 */
using System;  
using System.Xml.Serialization;  

namespace BriteMex.Plugin.Aud
{
    public class MLDKeyPoint : IComparable
    {
        short freq;
        BriteMex.Data.Audiogram.AudCommon.MldPresentationMode mode;

        public MLDKeyPoint(short freq, BriteMex.Data.Audiogram.AudCommon.MldPresentationMode mode)
        {
            this.freq = freq;
            this.mode = mode;
        }

        public int CompareTo(object obj)
        {
            // Example: both keys at freq 500, with modes valued 2 and 1, gives 2 - 1 = 1, so this
            // key sorts after the other. An argument that is not an MLDKeyPoint throws
            // InvalidCastException.
            if (this.freq == ((MLDKeyPoint)obj).freq) return (int)this.mode-(int)((MLDKeyPoint)obj).mode;
            return this.freq.CompareTo(((MLDKeyPoint)obj).freq);
        }
    }
}
