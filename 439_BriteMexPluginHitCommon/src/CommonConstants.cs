namespace BriteMex.Plugin.Hit.Common
{
    /// <summary>
    /// All constants the AFD.Hit project requires.
    /// </summary>
    public static class CommonConstants
    {
        /// <summary>
        /// Hardware indicator for bad number.
        /// </summary>
        public const int NotANumber = -32767;

        /// <summary>
        /// The name of the device that is associated with the code string from remote control.
        /// </summary>
        public const string AuricalHitCodeName = "AURICAL Hit";

        /// <summary>
        /// The name of the device that is associated with the code string from remote control.
        /// </summary>
        public const string HitDemoCodeName = "Demo Device";

        /// <summary>
        /// The duration of the front/back ratio measurement step.
        /// </summary>
        public const int FrontBackRatioMeasurementTime = 5; // seconds

        public const int FrontBackRatioSetupTime = 1; // seconds

        /// <summary>
        /// True if hardware number is bad.
        /// </summary>
        /// <param name="d">Number to check.</param>
        /// <returns>True if bad number.</returns>
        public static bool IsNotANumber(double d)
        {
            // Catches both the hardware sentinel -32767 and a real NaN. The comparison is exact,
            // so -32767.0 counts but -32766.9 does not.
            return d == CommonConstants.NotANumber || double.IsNaN(d);
        }
    }
}
