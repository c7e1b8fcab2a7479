/*
 * Groups fixed limits for RECD measurement: a sampling window, allowed deviations in dB, RMS level
 * tolerances, a probe target level and offset, and sample-count timeouts for in-ear and in-coupler
 * runs.
 */
namespace BriteMex.Plugin.Rem.Utility
{
    public static class MeasurementConstants
    {
        public static class Recd
        {
            public const int StassSampleWindow = 10;

            public const double InEarMaxAllowedDeviation_dB = 3.0;

            /// <summary>
            /// This is approximately 40 seconds
            /// </summary>
            public const long InEarSampleTimeoutCount = 78;
            
            /// <summary>
            /// This is approximately 15 seconds
            /// </summary>
            public const long InCouplerSampleTimeoutCount = 29;
            /// <summary>
            /// The coupler allows less deviation than the in-ear measurement, 2 dB against 3 dB.
            /// </summary>
            public const double InCouplerMaxAllowedDeviation_dB = 2.0;
            public const int Probe2ccTargetLevel_dB = 70;
            public const int ProbeTubeV1Offset_dB = 0;
            public const int InEarRmsLevelTolerence_dB = 20;
            public const int InCoupolerRmsLevelTolerence_dB = 11;
        }
    }
}
