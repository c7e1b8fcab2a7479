namespace NorsaVel.NumLib
{
    using System;

    /// <summary>
    /// Provide constants.
    /// </summary>
    public static class Constants
    {
        /// <summary>The mathematical constant π.</summary>
        public const double PI = 3.14159265358979323846;

        /// <summary>The mathematical constant 2π.</summary>
        public const double TWOPI = 2.0 * 3.14159265358979323846;

        /// <summary>The fasctor to convert radiants to degrees: 180/π .</summary>
        public const double RadToDeg = 180.0 / 3.14159265358979323846;

        /// <summary>The fasctor to convert degrees to radiants: π/180 .</summary>
        public const double DegToRad = 3.14159265358979323846 / 180.0;

        /// <summary>Sqrt(2).</summary>
        public readonly static double SQRT2 = Math.Sqrt(2.0);

        /// <summary>Sqrt(1/2).</summary>
        public readonly static double SQRTHALF = Math.Sqrt(0.5);
    }
}
