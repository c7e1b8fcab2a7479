/*
 * Holds fixed maximum output levels, in dB re 1 V, for the tone, Fresh and Nbn signals, both per
 * frequency and as broadband values per transducer category. Each per-frequency table is a pair of
 * arrays matched index by index, with separate pairs for bone conduction and for all other
 * transducers. One MaxVoltage_dBre1V overload picks a broadband value from a per-transducer
 * dictionary. The other picks a frequency table by signal and transducer and interpolates it at
 * the requested frequency. All data is static and set at type initialisation, so the methods need
 * no call order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.NumLib.Interpolation;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;

namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer
{
    // the calibration data's signal, not the plug-in's
    using Signal = BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal.Signal;

    public static class MaxSPLVoltage_Astera
    {
        /// <summary>
        /// Ascending frequencies in Hz for the air-conduction tone table; its 63 entries line up
        /// one to one with Tone_dBre1V, so adding or removing a frequency means editing both arrays
        /// at the same index.
        /// </summary>
        internal static double[] ToneFrequencies =
            {
                125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1125,
                1250, 1500, 1600, 1800, 2000, 2250, 2500, 2800, 3000, 3150,
                3350, 3600, 4000, 4250, 4500, 4750, 5000, 5300, 5600, 6000,
                6300, 6600, 7000, 7200, 7600, 8000, 8500, 9000, 9500, 10000,
                10500, 11000, 11200, 11500, 12000, 12500, 13000, 13500,
                14000, 14500, 15000, 15500, 16000, 16500, 17000, 17500, 18000,
                18500, 19000, 19500, 20000
            };

        /// <summary>
        /// Tone levels in dB re 1 V, one per entry of ToneFrequencies; for example index 10 is 1000
        /// Hz and holds 13.12.
        /// </summary>
        internal static double[] Tone_dBre1V =
            { // Tone_loc=TDH39, ToneModulated_loc=TDH39_Mod

                12.99, 13.03, 13.06, 13.08, 13.10, 13, 13.10, 13.11, 13.11,
                13.11, 13.12, 13.12, 13.13, 13.13, 13.14, 13.14, 13.14, 13.13,
                13.13, 13.13, 13.13, 13.13, 13.14, 13.14, 13.16, 13.16, 13.17,
                13.17, 13.17, 13.17, 13.16, 13.16, 13.16, 13.17, 13.18, 13.19,
                13.20, 13.20, 13.20, 13.20, 12.31, 12.41, 12.51, 12.62, 12.62,
                12.61, 12.71, 12.81, 12.80, 12.81, 12.90, 12.90, 12.89, 12.89,
                12.98, 12.98, 12.96, 12.94, 12.93, 12.92, 12.92, 12.90, 12.88
            };

        /// <summary>
        /// Air-conduction Fresh frequencies, 19 entries paired with Fresh_dBre1V, reaching up to
        /// 20000 Hz.
        /// </summary>
        internal static double[] FreshFrequencies =
            { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000,
              9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 };

        internal static double[] Fresh_dBre1V =
            { // Fresh_loc=HDA200, Fresh_mod_loc=HDA200_Mod
              -1.54, -1.30, -1.30, -1.29, -1.20, -1.16, -1.22, -1.20, -1.20,
              -1.23, -1.11, -1.10, -1.86, -1.80, -1.60, -1.51, -1.29, -1.42,
              -1.47
            };

        /// <summary>
        /// Air-conduction Nbn frequencies stop at 18000 Hz, so this table has 18 entries paired
        /// with Nbn_dBre1V, one fewer than the Fresh table.
        /// </summary>
        internal static double[] NbnFrequencies =
            { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000,
              9000, 10000, 11200, 12500, 14000, 16000, 18000 };

        internal static double[] Nbn_dBre1V =
            { // Nbn_loc=TDH39, Nbn_mod_loc=TDH39_Mod
              2.13, 2.18, 2.16, 2.14, 2.29, 2.19, 2.28, 1.83, 2.15, 2.19, 2.23,
              2.22, 1.38, 1.58, 1.77, 1.87, 2.01, 1.99
            };

        /// <summary>
        /// Bone tone frequencies cover only 250 to 8000 Hz, 35 entries paired with BoneTone_dBre1V.
        /// </summary>
        internal static double[] BoneToneFrequencies =
            { 250, 315, 400, 500, 630, 750, 800, 1000, 1125, 1250, 1500, 1600,
              1800, 2000, 2250, 2500, 2800, 3000, 3150, 3350, 3600, 4000, 4250,
              4500, 4750, 5000, 5300, 5600, 6000, 6300, 6600, 7000, 7200, 7600, 8000 };

        internal static double[] BoneTone_dBre1V =
            { // Bone_Tone_loc=RH, Bone_ToneModulated_loc=RH_Mod
              13.10, 13.10, 13.01, 13.11, 13.11, 13.11, 13.11, 13.12, 13.12,
              13.13, 13.14, 13.14, 13.14, 13.14, 13.14, 13.14, 13.13, 13.14,
              13.14, 13.14, 13.15, 13.17, 13.17, 13.18, 13.18, 13.18, 13.18,
              13.18, 13.18, 13.18, 13.19, 13.21, 13.21, 13.23, 13.23
            };

        /// <summary>
        /// Bone Fresh and bone Nbn use the same ten frequencies, each paired with its own level
        /// array.
        /// </summary>
        internal static double[] BoneFreshFrequencies =
            { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        internal static double[] BoneFresh_dBre1V =
            { // Fresh_loc=HDA200, Fresh_mod_loc=HDA200_Mod
              -1.45, -1.26, -1.33, -1.04, -1.28, -1.16, -1.20, -1.20, -1.17, -1.05
            };

        internal static double[] BoneNbnFrequencies =
            { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        internal static double[] BoneNbn_dBre1V =
            { // Nbn_loc=TDH39, Nbn_mod_loc=TDH39_Mod
              1.83, 1.95, 2.12, 1.95, 2.16, 2.15, 2.14, 2.16, 2.22, 2.23
            };

        // Maximum output voltages at control point.
        // Manual Oto 13.11.083 [ZalriVio_v.4.65], Installation Note (Hearing Tests) [DK] page 31
        private static readonly Dictionary<BroadbandSignal, double> _bbInsert =
            new Dictionary<BroadbandSignal, double>
                {
                    { BroadbandSignal.Fresh, -14.70 },
                    { BroadbandSignal.Tone, 1.62 },
                    { BroadbandSignal.Nbn, -9.97 }
                };

        /// <summary>
        /// Like the other broadband dictionaries it has exactly the keys Fresh, Tone and Nbn, so
        /// any other BroadbandSignal makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<BroadbandSignal, double> _bbTDH39 =
            new Dictionary<BroadbandSignal, double>
                {
                    { BroadbandSignal.Fresh, -5.34 },
                    { BroadbandSignal.Tone, 4.30 },
                    { BroadbandSignal.Nbn, -0.83 }
                };

        private static readonly Dictionary<BroadbandSignal, double> _bbHDA200 =
            new Dictionary<BroadbandSignal, double>
                {
                    { BroadbandSignal.Fresh, -1.49 },
                    { BroadbandSignal.Tone, 3.33 },
                    { BroadbandSignal.Nbn, 1.30 }
                };

        /// <summary>
        /// HDA300 shares its Tone and Nbn values with HDA200 and differs only in Fresh.
        /// </summary>
        private static readonly Dictionary<BroadbandSignal, double> _bbHDA300 =
            new Dictionary<BroadbandSignal, double>
                {
                    { BroadbandSignal.Fresh, -3.09 },
                    { BroadbandSignal.Tone, 3.33 },
                    { BroadbandSignal.Nbn, 1.30 }
                };

        private static readonly Dictionary<BroadbandSignal, double> _bbBone =
            new Dictionary<BroadbandSignal, double>
                {
                    { BroadbandSignal.Fresh, -1.48 },
                    { BroadbandSignal.Tone, 3.13 },
                    { BroadbandSignal.Nbn, 2.66 }
                };


        /// <summary>
        /// Picks the dictionary by transducer and then the value by signal; for example Bone with
        /// Tone returns 3.13. A transducer category without a dictionary falls to the default
        /// branch and throws ArgumentException, whose message holds the signal name.
        /// </summary>
        public static double MaxVoltage_dBre1V(BroadbandSignal signal, TransducerCategory transducer)
        {
            switch (transducer)
            {
                case TransducerCategory.Insert:
                    return _bbInsert[signal];
                case TransducerCategory.TDH39:
                    return _bbTDH39[signal];
                case TransducerCategory.HDA200:
                    return _bbHDA200[signal];
                case TransducerCategory.HDA300:
                    return _bbHDA300[signal];
                case TransducerCategory.Bone:
                    return _bbBone[signal];
                default:
                    throw new ArgumentException(signal.ToString());
            }
        }

        /// <summary>
        /// Bone selects the bone tables and every other transducer category shares the
        /// air-conduction tables, so TDH39, HDA200 and inserts get the same value at a given
        /// frequency. The value comes from Linear.Interpolate over the chosen frequency and level
        /// arrays; for Fresh at 5000 Hz, a straight line between 4000 Hz (-1.20) and 6000 Hz
        /// (-1.23) gives -1.215.
        /// </summary>
        public static double MaxVoltage_dBre1V(Signal signal, int frequency, TransducerCategory transducer)
        {
            // Bone is tested before the signal switch so bone requests never reach the air tables,
            // whose frequency range is wider.
            if (transducer == TransducerCategory.Bone)
            {
                switch (signal)
                {
                    case Signal.Tone:
                        return Linear.Interpolate(BoneToneFrequencies, BoneTone_dBre1V, frequency);
                    case Signal.Fresh:
                        return Linear.Interpolate(BoneFreshFrequencies, BoneFresh_dBre1V, frequency);
                    case Signal.Nbn:
                        return Linear.Interpolate(BoneNbnFrequencies, BoneNbn_dBre1V, frequency);
                    default:
                        // Any signal other than Tone, Fresh and Nbn throws, with the signal and
                        // frequency in the message.
                        throw new ArgumentException("MaxVoltage_dBre1V(" + signal + "; " + frequency + " Hz)");
                }
            }

            switch (signal)
            {
                case Signal.Tone:
                    return Linear.Interpolate(ToneFrequencies, Tone_dBre1V, frequency);
                case Signal.Fresh:
                    return Linear.Interpolate(FreshFrequencies, Fresh_dBre1V, frequency);
                case Signal.Nbn:
                    return Linear.Interpolate(NbnFrequencies, Nbn_dBre1V, frequency);
                default:
                    throw new ArgumentException("MaxVoltage_dBre1V(" + signal + "; " + frequency + " Hz)");
            }
        }
    }
}
