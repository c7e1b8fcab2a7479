namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using BriteMex.Data.Common;
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// The scaled whole numbers of the Noah OAE sessions: levels in tenths of a dB (Db10), volumes
    /// in hundredths of a cm³ (Cc100), plain values (frequencies) as shorts, TBool flags. A missing
    /// value is Noah's undefined number (-32767) on the session side and NaN on the OAE side.
    /// </summary>
    internal static class NoahValueExtensions
    {
        /// <summary>65.3 dB is stored as 653 (the fraction below a tenth is cut off).</summary>
        internal static short ToDb10(this double dB)
        {
            return double.IsNaN(dB) ? (short)Defines.UndefInt : (short)(dB * 10.0);
        }

        /// <summary>653 reads as 65.3 dB.</summary>
        internal static double FromDb10(this short dB10)
        {
            return dB10 == Defines.UndefInt ? double.NaN : dB10 * 0.1;
        }

        /// <summary>1.25 cm³ is stored as 125.</summary>
        internal static short ToCc100(this double cc)
        {
            return double.IsNaN(cc) ? (short)Defines.UndefInt : (short)(cc * 100.0);
        }

        /// <summary>125 reads as 1.25 cm³.</summary>
        internal static double FromCc100(this short cc100)
        {
            return cc100 == Defines.UndefInt ? double.NaN : cc100 * 0.01;
        }

        /// <summary>A plain value (e.g. a frequency in Hz) as stored.</summary>
        internal static short FromDouble(this double value)
        {
            return double.IsNaN(value) ? (short)Defines.UndefInt : (short)value;
        }

        /// <summary>A stored plain value; undefined reads as NaN.</summary>
        internal static double ToDouble(this short value)
        {
            return value == Defines.UndefInt ? double.NaN : value;
        }

        internal static TBool ToTBool(this bool value)
        {
            return value ? TBool.BOOL_TRUE : TBool.BOOL_FALSE;
        }

        internal static bool FromTBool(this TBool value)
        {
            return value == TBool.BOOL_TRUE;
        }
    }
}
