using System;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Conversions of levels stored in tenths of a decibel (dB10), as the audiogram data hold them.
    /// </summary>
    public static class AudConverter
    {
        public static double From_dB10_to_double(this short value)
        {
            return value / 10.0;
        }

        /// <summary>Whole decibels, rounded.</summary>
        public static short From_dB10_to_short(int value)
        {
            return (short)Math.Round(value / 10.0);
        }
    }
}
