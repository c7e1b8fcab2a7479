namespace NorsaVel.NumLib
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Numerics;
    using System.Text;
    using NorsaVel.NumLib.Matrix;

    public static class StringHelper
    {
        static string ToMyString(this double d, string format = null)
        {
            if (format != null)
            {
                // Uses the current culture, so the decimal separator depends on the thread's
                // culture.
                return d.ToString(format);
            }
            return d.ToString();
        }

        /// <summary>
        /// Convert 1000 Hz to "1 kHz".
        /// </summary>
        /// <param name="x">Frequency value in Hz.</param>
        /// <param name="format">The format for the double value.</param>
        /// <returns>Formatted frequnecy value.</returns>
        public static string ToStringKiloHz(this double x, string format = null)
        {
            // Only magnitudes of 1000 and above switch units; 1500 gives "1.5 kHz" with the
            // default format, and -2000 gives "-2 kHz".
            if (Math.Abs(x) < 1000.0)
            {
                return x.ToMyString(format) + " Hz";
            }
            return (x / 1000.0).ToMyString(format) + " kHz";
        }

        /// <summary>
        /// Convert a complex number to string in the form "a + jb".
        /// </summary>
        /// <param name="z">Complex number.</param>
        /// <param name="format">The format for the double values.</param>
        /// <returns>Complex number as string.</returns>
        public static string ToStringIngineer(this Complex z, string format = null)
        {
            StringBuilder bStr = new StringBuilder(64);
            bStr.Append(z.Real.ToMyString(format));
            // The sign goes into the separator and the magnitude is printed on its own, so 1 - 2i
            // becomes "1 - j2". A negative zero imaginary part still shows " + j".
            bStr.Append((z.Imaginary < 0.0) ? " - j" : " + j");
            bStr.Append(Math.Abs(z.Imaginary).ToMyString(format));

            return bStr.ToString();
        }

        /// <summary>
        /// Convert a complex number to polar string with magnitude in dB and phase in degree.
        /// </summary>
        /// <param name="z">Complex number.</param>
        /// <param name="format">The format for the magnitude.</param>
        /// <returns>Complex number as polar string.</returns>
        public static string ToStringPolarIngineer_dB(this Complex z, string format = null)
        {
            StringBuilder bStr = new StringBuilder(64);
            bStr.Append(z.Magnitude_dB().ToMyString(format));
            bStr.Append("dB; ");
            // The phase is always printed with no decimals, regardless of format.
            bStr.Append(z.PhaseDeg().ToMyString("F0"));
            bStr.Append("deg");

            return bStr.ToString();
        }

        public static string ToStringPolarIngineer(this Complex z, string format = null)
        {
            StringBuilder bStr = new StringBuilder(64);
            bStr.Append(z.Magnitude.ToMyString(format));
            bStr.Append("; ");
            bStr.Append(z.PhaseDeg().ToMyString("F0"));
            bStr.Append("°");
            return bStr.ToString();
        }
    }
}
