/*
 * Holds the maximum output voltages, in dB re 1 V, that MaxSPLConverter uses for both Cyrotia
 * audiometers. Tone and NBN values are stored as parallel frequency/value arrays, with separate,
 * denser tables for bone. They are looked up by Interpolation.Linear at the requested frequency.
 * Broadband levels are single values per signal, stored in one dictionary per transducer category.
 */
using System;
using System.Collections.Generic;
using NorsaVel.NumLib;
using Interpolation = NorsaVel.NumLib.Interpolation;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;

namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer
{
    // the calibration data's signal, not the plug-in's
    using Signal = BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal.Signal;

    /// <summary>
    /// For Cyrotia Aurical.
    /// </summary>
    public static class MaxSPLVoltage_Aurical // For Cyrotia Aurical.
    {
        /// <summary>
        /// Ascending, and paired index for index with Tone_dBre1V; both arrays hold 15 entries, so
        /// a change to one needs a matching change to the other.
        /// </summary>
        internal static double[] ToneFrequencies =
            {
                125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500
            };

        /// <summary>
        /// Values drop by about 0.8 dB from 10000 Hz upward. A 9500 Hz tone lies halfway between
        /// 13.09 and 12.28, so linear interpolation gives about 12.685.
        /// </summary>
        internal static double[] Tone_dBre1V =
            {
                12.97, 13.08, 13.12, 13.12, 13.12, 13.12, 13.11, 13.11, 13.10, 13.10, 13.09, 13.09, 12.28, 12.47, 12.66
            };

        /// <summary>
        /// Same 15 frequencies as the tone table, paired with Nbn_dBre1V.
        /// </summary>
        internal static double[] NbnFrequencies =
            {
                125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500
            };

        internal static double[] Nbn_dBre1V =
            {
                2.10, 2.17, 2.23, 2.31, 2.32, 2.26, 2.30, 1.76, 2.11, 2.09, 2.09, 2.11, 1.23, 1.42, 1.57
            };

        /// <summary>
        /// 35 ascending bone-tone frequencies from 250 to 8000 Hz, paired index for index with the
        /// 35 values in BoneTone_dBre1V.
        /// </summary>
        internal static double[] BoneToneFrequencies =
            {
                250, 315, 400, 500, 630, 750, 800, 1000, 1125, 1250, 1500, 1600, 1800, 2000, 2250, 2500, 2800, 3000, 3150, 3350,
                3600, 4000, 4250, 4500, 4750, 5000, 5300, 5600, 6000, 6300, 6600, 7000, 7200, 7600, 8000
            };

        internal static double[] BoneTone_dBre1V =
            {
                13.10, 13.10, 13.01, 13.11, 13.11, 13.11, 13.11, 13.12, 13.12, 13.13, 13.14, 13.14, 13.14, 13.14, 13.14, 13.14, 13.13, 13.14, 13.14, 13.14, 13.15, 13.17, 13.17, 13.18, 13.18, 13.18, 13.18, 13.18, 13.18, 13.18, 13.19, 13.21, 13.21, 13.23,
                13.23
            };

        /// <summary>
        /// Ten bone NBN frequencies from 250 to 8000 Hz, paired with BoneNbn_dBre1V.
        /// </summary>
        internal static double[] BoneNbnFrequencies =
            {
                250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000
            };

        internal static double[] BoneNbn_dBre1V =
            {
                2.08, 2.13, 2.07, 2.19, 2.12, 2.15, 2.16, 2.15, 2.10, 2.11
            };

        /// <summary>
        /// Each broadband dictionary holds exactly BBN, HF_SSN and SSN; any other BroadbandSignal
        /// throws KeyNotFoundException on lookup.
        /// </summary>
        private static readonly Dictionary<BroadbandSignal, double> _bbInsert = new Dictionary<BroadbandSignal, double>()
        {
            { BroadbandSignal.BBN, -8.71 },
            { BroadbandSignal.HF_SSN, 9.12 },
            { BroadbandSignal.SSN, -4.00 }
        };

        private static readonly Dictionary<BroadbandSignal, double> _bbTDH39 = new Dictionary<BroadbandSignal, double>()
        {
            { BroadbandSignal.BBN, -5.38 },
            { BroadbandSignal.HF_SSN, 4.07 },
            { BroadbandSignal.SSN, -0.87 }
        };

        private static readonly Dictionary<BroadbandSignal, double> _bbHDA200 = new Dictionary<BroadbandSignal, double>()
        {
            { BroadbandSignal.BBN, 4.51 },
            { BroadbandSignal.HF_SSN, 9.24 },
            { BroadbandSignal.SSN, 7.27 }
        };

        private static readonly Dictionary<BroadbandSignal, double> _bbHDA300 = new Dictionary<BroadbandSignal, double>()
        {
            { BroadbandSignal.BBN, -3.11 },
            { BroadbandSignal.HF_SSN, 5.64 },
            { BroadbandSignal.SSN, 7.27 }
        };

        private static readonly Dictionary<BroadbandSignal, double> _bbBone = new Dictionary<BroadbandSignal, double>()
        {
            { BroadbandSignal.BBN, -1.51 },
            { BroadbandSignal.HF_SSN, 2.98 },
            { BroadbandSignal.SSN, 2.61 }
        };

        /// <summary>
        /// The category selects the table: Insert uses _bbInsert, SupraAural uses _bbTDH39,
        /// Free_181 uses _bbHDA200, Free_DDRM uses _bbHDA300 and Bone uses _bbBone. Any other
        /// category, such as Inherit, throws ArgumentException, and the exception message carries
        /// the signal, not the category.
        /// </summary>
        public static double MaxVoltage_dBre1V(BroadbandSignal signal, TransducerCategory transducer)
        {
            switch (transducer)
            {
                case TransducerCategory.Insert:
                    {
                        return _bbInsert[signal];
                    }
                case TransducerCategory.SupraAural:
                    {
                        return _bbTDH39[signal];
                    }
                case TransducerCategory.Free_181:
                    {
                        return _bbHDA200[signal];
                    }
                case TransducerCategory.Free_DDRM:
                    {
                        return _bbHDA300[signal];
                    }
                case TransducerCategory.Bone:
                    {
                        return _bbBone[signal];
                    }
                default: throw new ArgumentException(signal.ToString());
            }
        }

        /// <summary>
        /// Only Tone and NBN are served. Bone uses the bone tables, and every other category shares
        /// the air-conduction tables.
        /// </summary>
        public static double MaxVoltage_dBre1V(Signal signal, int frequency, TransducerCategory transducer)
        {
            // For a bone transducer with a signal other than Tone or NBN, the inner switch matches
            // nothing and control falls through to the air switch, which also doesn't match, so
            // the call throws.
            if (transducer == TransducerCategory.Bone)
            {
                switch (signal)
                {
                    case Signal.Tone:
                        {
                            return Interpolation.Linear.Interpolate(BoneToneFrequencies, BoneTone_dBre1V, frequency);
                        }
                    case Signal.NBN:
                        {
                            return Interpolation.Linear.Interpolate(BoneNbnFrequencies, BoneNbn_dBre1V, frequency);
                        }
                }
            }
            // Every non-bone category reads the same air-conduction tables; for example, Insert
            // and SupraAural both get 13.12 for a 1000 Hz tone.
            switch (signal)
            {
                case Signal.Tone:
                    {
                        return Interpolation.Linear.Interpolate(ToneFrequencies, Tone_dBre1V, frequency);
                    }
                case Signal.NBN:
                    {
                        return Interpolation.Linear.Interpolate(NbnFrequencies, Nbn_dBre1V, frequency);
                    }
            }
            throw new ArgumentException($"MaxVoltage_dBre1V({signal}; {frequency} Hz)");
        }
    }
}
