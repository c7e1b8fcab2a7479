using NorsaVel.NumLib;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
    public static class MeasurementConstants
    {
        public static class ProbeFit
        {
            public const double Occluded1000Hz_mmho = 400.0;
            public const double OccludedVolume_ml = 0.1;
            public const double OutsideVolume_ml = 8.0;

            /// <summary>
            /// Frame length in samples; at 24000 Hz this is about 205 ms.
            /// </summary>
            public const int FramePeriod = 4916;
            public const double LogSweep_dBSPL = 70.0;
            public const int NFramesAvg = 2;

            public const int MaxFrequencyForMeatalResponse = 8000;

            /// <summary>
            /// 500 to 4000 Hz is the band checked for stability, against StableLimit_dB within
            /// StableTimeOut_ms.
            /// </summary>
            public const double StableFrequencyStart = 500.0;

            public const double StableFrequencyEnd = 4000.0;

            public const double StableLimit_dB = 1.0;
            public const int StableTimeOut_ms = 5000;

            // 2021-06-07 - this is a hack for spectrum bad/good gray area
            public const double HACK_OffSetSpectrum_dB = -55.0;
            public const double HACK_FactorImpulse = 0.2;
            public static readonly double HACK_FactorImpulseTEOAE = 0.036;
        }

        public static class TeOaeClick
        {
            // Simple click
            public const double F0 = 750.0;
            /// <summary>
            /// Click lengths are in microseconds, unlike the millisecond gates below.
            /// </summary>
            public const double F0Length = 500.0; // us
            public const double F1 = 5000.0;
            public const double F1Length = 500.0; // us

            // Gates
            // All trusted examples showing clicks will show a response after 3ms. If you include the entire 2msec, then the response will be smaller (maybe down to -5dB SPL). The onset of the response with be between 3-6msec. The TEOAE response is much lower after 10 msec, suggesting that 30 msec might not be needed.

            public const double Gate0Open_ms = 0.0;
            public const double Gate0OpenLength_ms = 0.5;

            public const double Gate0Close_ms = 30.0;
            public const double Gate0CloseLength_ms = 3.0;

            public const double Gate1Open_ms = 3.0;
            public const double Gate1OpenLength_ms = 2.0;

            public const double Gate1Close_ms = 15.0;
            public const double Gate1CloseLength_ms = 5.0;

            public const double FftLength_ms = 25.0;
            public const double MaxFrequencyShown = 6000;
            public static readonly double HACK_TimeResponseWorkaround = Functions.dBToAmp(-15.0);
        }

        public static class Common
        {
            /// <summary>
            /// 10 times 60 times 1000 ms gives 600000 ms.
            /// </summary>
            public const int TimeOutForMeasurements_ms = 10*60*1000; // 10 minutes
            public const double Samplerate = 24000.0;
        }


        public static class DpOae
        {
            public const int ExtraSamplesToSkip = 100; 

            // 2021-04-13
            public const int FramePeriod = 4916; // around 205 ms.

            public const double OptimizeInSituDeveation_dB = 2.0;
            public const double OptimizeInSituNoiseFloorRatio_dB = 30.0;

            // From WAI sw 4.67 : 
            public const double MaxAllowedLevel_dB = 80.0;

            // 2020-05-04 : 
            public const double SubPointNoiseRatio = 1.1; // +10%
            /// <summary>
            /// Each sub-point noise band is at least 150 Hz wide, even when the 10% ratio gives
            /// less.
            /// </summary>
            public const double SubPointNoiseMin_Hz = 150.0;
            public const double TotalRangeRatio = 1.2; // +20%

            // 2021-05-17/18/19 - average xx frames
            public const int MinimumFramesBeforeAccept = 10;

        }

        public static class LogSweep
        {
            public const double MaxEqualization_dB = 30.0;
            public const double F0 = 100.0;
            public const double F1 = 12000;
            /// <summary>
            /// Silence before and after the sweep is counted in samples, about 2 ms each at 24000
            /// Hz.
            /// </summary>
            public const int PreSilence_Samples = 50;
            public const int PostSilence_Samples = 50;
            public const double FLowPass = 200.0;
            public const double FHighPass = 10000.0;
        }


        public static class SOAE
        {
            public const double F0 = 550.0; // Hz
            public const double F0Length = 450.0; // ms, even at 450 ms (4s rep) you got 42 dB SPL SOAEs...
            public const double Period_s = 1.0;
        }
    }
}
