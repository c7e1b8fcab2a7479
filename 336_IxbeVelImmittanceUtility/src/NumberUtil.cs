namespace IxbeVel.Immittance.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Numerics;

    public enum ComplexOperation
    {
        SubtractMagnitudes,
        SubtractRealParts,
        SubtractImaginaryParts,
        SubtractComponentsAndTakeMagnitude,
        // Members of the version the presentation (331) uses.
        ComplianceVolume = SubtractMagnitudes,
        DisplayComponents = SubtractComponentsAndTakeMagnitude,
        Magnitude = SubtractMagnitudes,
        Phase = 36867,
        // Members of the version the reports (332) use.
        Subtract = SubtractMagnitudes,
        SubtractFromConst = 36869
    }

    public static class NumberUtil
    {
        public static double Subtract(Complex c1, Complex c2, ComplexOperation operation)
        {
            switch (operation)
            {
                case ComplexOperation.SubtractMagnitudes:
                    return c1.Magnitude - c2.Magnitude;

                case ComplexOperation.SubtractFromConst:
                    return c2.Magnitude - c1.Magnitude;

                case ComplexOperation.Phase:
                    return c1.Phase - c2.Phase;

                case ComplexOperation.SubtractRealParts:
                    return c1.Real - c2.Real;

                case ComplexOperation.SubtractImaginaryParts:
                    return c1.Imaginary - c2.Imaginary;

                // Magnitude of the difference, not the difference of magnitudes: (3,4) and (0,0)
                // give 5, as does (0,0) and (3,4).
                case ComplexOperation.SubtractComponentsAndTakeMagnitude:
                    double realPart = c1.Real - c2.Real;
                    double imaginaryPart = c1.Imaginary - c2.Imaginary;
                    Complex complexOfDifference = new Complex(realPart, imaginaryPart);
                    return complexOfDifference.Magnitude;

                default:
                    // The message string is passed as the parameter name.
                    throw new ArgumentOutOfRangeException("Unknown ComplexOperation: " + operation);
            }
        }

        public static double LimitToRange(this double value, double inclusiveMinimum, double inclusiveMaximum)
        {
            if (value < inclusiveMinimum)
            {
                return inclusiveMinimum;
            }

            if (value > inclusiveMaximum)
            {
                return inclusiveMaximum;
            }

            return value;
        }

        public static double PossiblyRoundDown(this double roundDownTarget, double divisor)
        {
            // Floors toward negative infinity: 17 with divisor 5 gives 15, -3 with divisor 5 gives
            // -5.
            double quotient = roundDownTarget / divisor;

            double roundedQuotient = Math.Floor(quotient);

            double result = divisor * roundedQuotient;

            return result;
        }

        public static double DivideAndRound(double dividend, int divisor)
        {
            // Halves round away from zero: 25/10 gives 3 and -25/10 gives -3, not banker's
            // rounding.
            return Math.Round(dividend / divisor, MidpointRounding.AwayFromZero);
        }

        public static int DivideAndRoundAsInt(double dividend, int divisor)
        {
            return (int) DivideAndRound(dividend, divisor);
        }

        /// <summary>
        /// Get number of steps from lower limit to upper limit (including interpolated values).
        /// </summary>
        /// <param name="lower">Range lower limit.</param>
        /// <param name="upper">Range upper limit.</param>
        /// <param name="stepSize">Step size.</param>
        /// <param name="isManualReflexMeasurement">Indication that this step interval is for manual reflex measurement</param>
        /// <returns>Number of steps including interpolated values.</returns>
        public static int GetNumberOfSteps(double lower, double upper, double stepSize, bool isManualReflexMeasurement = false)
        {
            if (isManualReflexMeasurement)
            {
                // If the measurement is a manual reflex measurement, we want the user to be able to select the step size
                // with arbitrary start and end values, so we just need one step to kick it off.
                return 1;
            }

            if (lower > upper)
            {
                return 0;
            }

            // Counts both ends: 0 to 10 with step 2.5 gives 5. A step that does not divide the
            // range is floored: 0 to 10 with step 3 gives 4.
            return (int)Math.Floor(((upper - lower) / stepSize) + 1);
        }

        public static List<double> GetInterval(double start, double finish, double stepSize, bool includeStart)
        {
            if (start <= finish)
            {
                return GetAscendingInterval(start, finish, stepSize, includeStart);
            }
            else
            {
                return GetDescendingInterval(start, finish, stepSize, includeStart);
            }
        }

        private static List<double> GetAscendingInterval(double lower, double upper, double stepSize, bool includeLower)
        {
            var interval = new List<double>();

            double start = includeLower ? lower : lower + stepSize;

            // Each point is computed from its index, with a small tolerance so the last point is
            // kept when it should land exactly on upper. A zero or negative step never ends.
            for (var index = 0; start + (index * stepSize) <= upper + (stepSize * 1e-9); index++)
            {
                interval.Add(start + (index * stepSize));
            }

            return interval;
        }

        private static List<double> GetDescendingInterval(
            double upper,
            double lower,
            double stepSize,
            bool includeUpper)
        {
            var interval = new List<double>();

            // Start and finish are swapped into the upper and lower names here; the start is the
            // larger value.
            double start = includeUpper ? upper : upper - stepSize;

            for (var position = start; position >= lower; position -= stepSize)
            {
                interval.Add(position);
            }

            return interval;
        }
    }
}
