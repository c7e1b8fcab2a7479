/*
 * Converts between firmware text and .NET values in both directions. The parsers trim whitespace
 * and throw on malformed text, except ToBool, which never throws.
 */
using System;
using System.Globalization;
using System.Numerics;

namespace NorsaVel.Devices.ZodiacRaw.Commands
{
    /// <summary>
    /// Values as the firmware writes them: invariant numbers, "0"/"1" for booleans, hex as "0x..."
    /// and dates as yyyy-MM-ddTHH:mm:ss.
    /// </summary>
    public static class FwConvert
    {
        private const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

        public static bool ToBool(this string fw)
        {
            // Only "1" after trimming is true; null, "0", "true" and "01" all give false.
            return fw != null && fw.Trim() == "1";
        }

        public static int ToInt(this string fw)
        {
            fw = fw.Trim();
            // "0x1F" and "0X1f" both give 31. Hex text may use the sign bit, so "0xFFFFFFFF" gives
            // -1.
            return fw.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? int.Parse(fw.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : int.Parse(fw, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static double ToDouble(this string fw)
        {
            return double.Parse(fw.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static Complex ToComplex(this string real, string imaginary)
        {
            return new Complex(real.ToDouble(), imaginary.ToDouble());
        }

        public static Version ToVersion(string fw)
        {
            // "v1.2.3" gives 1.2.3. Version needs at least two parts, so "v5" throws.
            return new Version(fw.Trim().TrimStart('v', 'V'));
        }

        public static DateTime ToDateTime(string fw)
        {
            // Surrounding double quotes are removed first, and the result's Kind is Unspecified.
            return DateTime.ParseExact(fw.Trim().Trim('"'), DateFormat, CultureInfo.InvariantCulture);
        }

        public static string ToFwDateString(this DateTime date)
        {
            return date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        public static string ToFwHexString(this int value)
        {
            // Writes uppercase hex without padding; -1 becomes 0xFFFFFFFF, which ToInt reads back
            // as -1.
            return "0x" + value.ToString("X");
        }

        public static string ToFwString(this bool value)
        {
            return value ? "1" : "0";
        }

        public static string ToFwString(this double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
