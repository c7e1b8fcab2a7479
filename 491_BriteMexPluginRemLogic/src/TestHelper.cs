/*
 * Rounds doubles to one decimal and compares computed result arrays element by element against
 * expected arrays. Each Validate overload returns an empty string when every compared element
 * matches, and otherwise a report listing differences, expected values and actual values. The
 * int-and-double overload divides cB results by 10 to get dB and then hands off to the double
 * overload, which rounds both sides before comparing. The overload taking a test name compares raw
 * cB integers with no rounding. Every loop runs over the result array's length, so the expected
 * array must be at least that long.
 */
using System;

namespace BriteMex.Plugin.Rem.Logic
{
    public static class TestHelper
    {
        /// <summary>
        /// Uses <see cref="Math.Round(double, int)"/> to round output to one decimal.
        /// </summary>
        /// <param name="doubleValue"></param>
        /// <returns></returns>
        public static double Round(double doubleValue)
        {
            // Math.Round with no MidpointRounding argument rounds halves to even, so 2.25 gives
            // 2.2 and 2.35 gives a value near 2.4 only as far as its binary form allows.
            return Math.Round(doubleValue, 1);
        }

        /// <summary>
        /// Uses <see cref="Math.Round(double, int)"/> to round output to one decimal.
        /// </summary>
        /// <param name="doubleArray"></param>
        /// <returns></returns>
        public static double[] Round(double[] doubleArray)
        {
            // Results go into a new array; the input array is left unchanged.
            double[] res = new double[doubleArray.Length];

            for (int i = 0; i < doubleArray.Length; i++)
            {
                res[i] = Round(doubleArray[i]);
            }

            return res;
        }

        /// <summary>
        /// Routine to validate the result against the specified reference result.
        /// The result is given in cB and converted to dB.
        /// </summary>
        /// <param name="expectedResult">Assumed to be in dB.</param>
        /// <param name="result">Assumed to be in cB.</param>
        /// <returns></returns>
        public static string Validate(double[] expectedResult, int[] result)
        {
            double[] resultInDb = new double[result.Length];

            for (int i = 0; i < result.Length; i++)
            {
                // The two values -32768 and 999 are copied unscaled, so they stay recognisable
                // after conversion; any other value is scaled, e.g. 125 cB becomes 12.5 dB.
                if (result[i] != -32768 && result[i] != 999)
                {
                    resultInDb[i] = result[i] / 10d;
                }
                else
                {
                    resultInDb[i] = result[i];
                }
            }

            return Validate(expectedResult, resultInDb);
        }

        public static string Validate(double[] expectedResult, double[] result)
        {
            // A fixed "." separator keeps the report the same under any culture, e.g. 0.5 prints
            // as "0.5" and never as "0,5".
            System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            double[] diff = new double[result.Length];
            bool foundDifference = false;
            string msg = string.Empty;

            for (int i = 0; i < result.Length; i++)
            {
                // Both sides are rounded before subtracting, so 12.54 against 12.46 gives 12.5 -
                // 12.5 = 0 and counts as a match, while 12.56 against 12.44 gives 12.6 - 12.4,
                // about 0.2.
                diff[i] = Round(result[i]) - Round(expectedResult[i]);

                if (diff[i] != 0d)
                {
                    foundDifference = true;
                }
            }

            if (foundDifference)
            {
                msg = "Difference: {";

                // The last element is written after the loop so no comma trails it; "}}" in the
                // format string prints a single closing brace.
                for (int i = 0; i < diff.Length - 1; i++)
                {
                    // The difference is rounded again because subtracting two rounded doubles can
                    // leave a tail such as 0.20000000000000107.
                    msg += string.Format("{0}, ", Round(diff[i]).ToString(format));
                }

                msg += string.Format("{0} }}", Round(diff[diff.Length - 1]).ToString(format));

                msg += Environment.NewLine;

                msg += "Expected: {";

                // Expected values are printed only up to the result's length, so any extra
                // expected elements stay out of the report.
                for (int i = 0; i < result.Length - 1; i++)
                {
                    msg += string.Format("{0}, ", Round(expectedResult[i]).ToString(format));
                }

                msg += string.Format("{0} }}", Round(expectedResult[result.Length - 1]).ToString(format));

                msg += Environment.NewLine;

                msg += "Actual: {";

                for (int i = 0; i < result.Length - 1; i++)
                {
                    msg += string.Format("{0}, ", Round(result[i]).ToString(format));
                }

                msg += string.Format("{0} }}", Round(result[result.Length - 1]).ToString(format));
            }

            return msg;
        }

        /// <summary>
        /// Routine to validate the result against the expected result.
        /// cB values are used.
        /// </summary>
        /// <param name="testName"></param>
        /// <param name="expectedResultInCb"></param>
        /// <param name="resultInCb"></param>
        /// <returns></returns>
        public static string Validate(string testName, int[] expectedResultInCb, int[] resultInCb)
        {
            double[] diff = new double[resultInCb.Length];
            bool foundDifference = false;
            string msg = string.Empty;

            for (int i = 0; i < resultInCb.Length; i++)
            {
                // Differences are exact integer subtractions, e.g. 125 against 120 gives 5, with
                // no rounding tolerance.
                diff[i] = resultInCb[i] - expectedResultInCb[i];

                if (diff[i] != 0d)
                {
                    foundDifference = true;
                }
            }

            if (foundDifference)
            {
                // The report opens with the test name so that several failing tests can be told
                // apart.
                msg = testName + Environment.NewLine;

                msg += "Difference [cB]:\t{";

                for (int i = 0; i < diff.Length - 1; i++)
                {
                    // Default ToString is used here; whole numbers print with no decimal
                    // separator, so culture does not change these values.
                    msg += string.Format("{0}, ", diff[i].ToString());
                }

                msg += string.Format("{0} }}", diff[diff.Length - 1].ToString());

                msg += Environment.NewLine;

                msg += "Expected [cB]:\t{";

                for (int i = 0; i < expectedResultInCb.Length - 1; i++)
                {
                    msg += string.Format("{0}, ", expectedResultInCb[i].ToString());
                }

                msg += string.Format("{0} }}", expectedResultInCb[expectedResultInCb.Length - 1].ToString());

                msg += Environment.NewLine;

                msg += "Actual [cB]:\t{";

                for (int i = 0; i < resultInCb.Length - 1; i++)
                {
                    msg += string.Format("{0}, ", resultInCb[i].ToString());
                }

                msg += string.Format("{0} }}", resultInCb[resultInCb.Length - 1].ToString());
            }

            return msg;
        }
    }
}
