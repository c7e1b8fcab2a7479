/*
 * Builds a per-band curve of maximum permissible ambient noise levels from a transducer type and
 * an optional test frequency. The transducer is first mapped to a damping category. A supra-aural
 * category is swapped for its earmuff variant when a noise-reducing enclosure is used. The
 * category then selects a static base table and a table of low-frequency corrections, and the
 * corrections chosen by the test frequency are added band by band to a curve built from the base
 * table. All tables are static readonly fields set at type initialization, and the methods only
 * read them, so the calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// This class calculates band levels of maximum permissible ambient noise levels (MPANL) based on ANSI specifications.
    /// </summary>
    internal static class MpanlCalculation
    {
        /// <summary>
        /// Returns the base curve for the transducer's category, raised in the low bands when the
        /// test frequency is low. For example, an FA23 transducer without an enclosure at 500 Hz
        /// gets category SupraAural and base AnsiSupraAuralpanl. When the 500 entry is the last
        /// match enumerated, 14 is added to band _250 and 10 to band _500. A null test frequency,
        /// or one below 250, adds nothing.
        /// </summary>
        internal static AmbientNoiseLevelCurve Calculate0dBMpanlAnsi(int? testFrequency, TTransType transducer, bool usingNoiseReducingEnclosure)
        {
            // Transducers missing from the map fall back to Uncovered, the same category used for
            // bone, masker and unknown transducers.
            var dampingType = _dampingType.TryGetElseDefault(transducer, DampingType.Uncovered);
            // Only the plain supra-aural category is swapped here. ttTDH39P already maps straight
            // to SupraAuralWithPeltor, and the insert, uncovered and HDA300 categories ignore the
            // enclosure flag.
            if (dampingType == DampingType.SupraAural && usingNoiseReducingEnclosure)
            {
                dampingType = DampingType.SupraAuralWithPeltor;
            }

            // Every DampingType member has an entry in both category tables, so these uncovered
            // defaults are reached only if a category is added without table entries.
            var baseCurve = _baseMpanl.TryGetElseDefault(dampingType, AnsiUncoveredMpanl);
            var testFreqAdjustments = _testFrequencyAdjustment.TryGetElseDefault(dampingType, AnsiUncoveredTestFrequencyAdjustment);
            Dictionary<AmbientNoiseBaseCurve.Index, double> testFrequencyAdjustment = null;
            if(testFrequency.HasValue)
            {
                // Each entry whose key is at or below the test frequency replaces the previous
                // pick, so the matching entry enumerated last wins. At 300 Hz only the 250 entry
                // matches, while at 500 Hz and above both entries match.
                foreach(var kvp in testFreqAdjustments)
                {
                    if(testFrequency >= kvp.Key)
                    {
                        testFrequencyAdjustment = kvp.Value;
                    }
                }
            }

            var adjustedCurve = new AmbientNoiseLevelCurve(baseCurve);

            // Stays null when no test frequency was given or none of the keys is reached, leaving
            // the base levels untouched.
            if(testFrequencyAdjustment != null)
            {
                foreach(var testFreqAdjust in testFrequencyAdjustment)
                {
                    // The band enum value cast to int is used as the curve index, so each
                    // correction lands on the band named by its key; bands without a key keep
                    // their base level.
                    adjustedCurve[(int)testFreqAdjust.Key] += testFreqAdjust.Value;
                }
            }

            return adjustedCurve;
        }

        /// <summary>
        /// Tells callers whether the enclosure flag passed to Calculate0dBMpanlAnsi can change its
        /// result. It is true only for transducers mapped to SupraAural, and false for null, for
        /// unmapped types and for every other category.
        /// </summary>
        internal static bool NoiseReducingEnclosureIsApplicable(TTransType? transducer)
        {
            if(transducer == null)
            {
                return false;
            }
            return _dampingType.TryGetElseDefault(transducer.Value, DampingType.Uncovered) == DampingType.SupraAural;
        }

        /// <summary>
        /// Each member keys one base table in _baseMpanl and one correction table in
        /// _testFrequencyAdjustment.
        /// </summary>
        private enum DampingType
        {
            SupraAural,
            Insert,
            Uncovered,
            SupraAuralWithPeltor,
            HDA300
        }

        //Calculation of MPANL from ANSI specifications
        //http://www.ni.com/example/30648/en/

        //From 0 dB HL (610 Insert Earphones) in ANSI S3.6 2004
        //ANSI S3.6 2004 closest equivelent is ANSI 1996 R2002  [250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000]
        //Inserts are interpolated from the ANSI S3.6 2004 Table 9b
        private readonly static double[] AnsiSupraAuralpanl = new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 30, 30, 20, 20, 20, 16, 16, 16, 19, 21, 21, 25, 29, 29, 33, 32, 32, 32, 32 };

        /// <summary>
        /// Keys are test-frequency thresholds compared against the requested frequency; values are
        /// amounts added to the listed bands of the base curve.
        /// </summary>
        private readonly static Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>> AnsiSupraAuralTestFrequencyAdjustment = new Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>>
        {
            { 250, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 4 },
            } },
            { 500, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 14  },
                { AmbientNoiseBaseCurve.Index._500, 10  },
            } },
        };

        /// <summary>
        /// Each base table holds 25 band levels, in the order the curve's indexer uses, with the
        /// first six set to NaN.
        /// </summary>
        private readonly static double[] AnsiInsertMpanl = new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 54, 54, 48, 48, 48, 45, 45, 45, 44, 42, 42, 43, 44, 44, 46, 45, 45, 48, 51};

        private readonly static Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>> AnsiInsertTestFrequencyAdjustment = new Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>>
        {
            { 250, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 8  },

            } },
            { 500, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 19  },
                { AmbientNoiseBaseCurve.Index._500, 11  },
            } },

        };

        /// <summary>
        /// This table is also the fallback base curve used when a category lookup finds no entry.
        /// </summary>
        private readonly static double[] AnsiUncoveredMpanl = new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 24, 24, 16, 16, 16, 11, 11, 11, 10, 8, 8, 9, 9, 9, 8, 6, 6, 8, 9 };

        private readonly static Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>> AnsiUncoveredTestFrequencyAdjustment = new Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>>
        {
            { 250, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 6  },
            } },
            { 500, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250 , 15 },
                { AmbientNoiseBaseCurve.Index._500 , 9 },
            } },
        };

        // MPANL for TDH-39P earphones with a PELTOR HIGH PROFILE Peltor earmuff
        private readonly static double[] Tdh39PlusPeltorMpanl = new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 39, 39, 32, 32, 34, 31, 34, 36, 37, 37, 38, 40, 41, 46, 49, 52, 51, 53, 53 };
        /// <summary>
        /// The earmuff and HDA300 correction tables repeat the supra-aural amounts: 4 for the 250
        /// key, then 14 and 10 for the 500 key.
        /// </summary>
        private readonly static Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>> Tdh39PlusPeltorTestFrequencyAdjustment = new Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>>
        {
            { 250, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 4 },
            } },
            { 500, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 14  },
                { AmbientNoiseBaseCurve.Index._500, 10  },
            } },
        };

        /// <summary>
        /// Uses the same 25-entry layout as the ANSI tables, but with fractional levels.
        /// </summary>
        private readonly static double[] Hda300Mpanl = new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 37.1, 37.1, 28.8, 28.8, 30.8, 17.9, 20.9, 22.9, 21.2, 21.2, 22.2, 23.1, 24.1, 29.1, 32.1, 35.1, 34.1, 36, 36 };
        private readonly static Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>> Hda300MpanlTestFrequencyAdjustment = new Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>>
        {
            { 250, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 4 },
            } },
            { 500, new Dictionary<AmbientNoiseBaseCurve.Index, double>
            {
                { AmbientNoiseBaseCurve.Index._250, 14  },
                { AmbientNoiseBaseCurve.Index._500, 10  },
            } },
        };

        /// <summary>
        /// Maps each listed transducer type to the category that selects its tables. ttTDH39P is
        /// the only type mapped directly to the earmuff category, and ttHDA300 is the only one
        /// mapped to HDA300.
        /// </summary>
        private readonly static Dictionary<TTransType, DampingType> _dampingType = new Dictionary<TTransType, DampingType>()
        {
            { TTransType.ttAccel                        ,   DampingType.Uncovered } ,
            { TTransType.ttVibration                    ,   DampingType.Uncovered } ,
            { TTransType.ttUnknown                      ,   DampingType.Uncovered } ,
            { TTransType.ttMasker                       ,   DampingType.Uncovered } ,
            { TTransType.ttFA23                         ,   DampingType.SupraAural } ,
            { TTransType.ttBCLabBox                     ,   DampingType.Insert } ,
            { TTransType.ttIP30                         ,   DampingType.Insert } ,
            { TTransType.ttTDH39P                       ,   DampingType.SupraAuralWithPeltor } ,
            { TTransType.ttHDA300                       ,   DampingType.HDA300 } ,
            { TTransType.ttBoneFi                       ,   DampingType.Uncovered } ,
            { TTransType.ttHH2                          ,   DampingType.Insert } ,
            { TTransType.ttEar3A                        ,   DampingType.Insert } ,
            { TTransType.ttIP3                          ,   DampingType.Insert } ,
            { TTransType.ttKoss75HJCBBA9                ,   DampingType.SupraAural } ,
            { TTransType.ttTDH39                        ,   DampingType.SupraAural } ,
            { TTransType.ttSRL                          ,   DampingType.Uncovered } ,
            { TTransType.ttRadioEar                     ,   DampingType.SupraAural } ,
            { TTransType.ttPlasticTIPHeadPhone          ,   DampingType.SupraAural } ,
            { TTransType.ttPlasticTIP                   ,   DampingType.SupraAural } ,
            { TTransType.ttTester                       ,   DampingType.Uncovered } ,
            { TTransType.ttUser03                       ,   DampingType.Insert } ,
            { TTransType.ttUser06                       ,   DampingType.Uncovered },
            { TTransType.ttHifiMan_HE_400SE_2020        ,   DampingType.Uncovered },

        };

        /// <summary>
        /// Holds the base curve per category, read by Calculate0dBMpanlAnsi through
        /// TryGetElseDefault.
        /// </summary>
        private readonly static Dictionary<DampingType, double[]> _baseMpanl = new Dictionary<DampingType, double[]>()
        {
            { DampingType.SupraAural, AnsiSupraAuralpanl },
            { DampingType.Insert, AnsiInsertMpanl },
            { DampingType.Uncovered, AnsiUncoveredMpanl },
            { DampingType.SupraAuralWithPeltor, Tdh39PlusPeltorMpanl },
            { DampingType.HDA300, Hda300Mpanl },
        };

        /// <summary>
        /// Holds, per category, the threshold-keyed corrections scanned by the at-or-below loop in
        /// Calculate0dBMpanlAnsi. Any new key would be matched by every test frequency at or above
        /// it.
        /// </summary>
        private readonly static Dictionary<DampingType, Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>>> _testFrequencyAdjustment = new Dictionary<DampingType, Dictionary<int, Dictionary<AmbientNoiseBaseCurve.Index, double>>>()
        {
            { DampingType.SupraAural, AnsiSupraAuralTestFrequencyAdjustment },
            { DampingType.Insert, AnsiInsertTestFrequencyAdjustment },
            { DampingType.Uncovered, AnsiUncoveredTestFrequencyAdjustment },
            { DampingType.SupraAuralWithPeltor, Tdh39PlusPeltorTestFrequencyAdjustment },
            { DampingType.HDA300, Hda300MpanlTestFrequencyAdjustment },
        };
    }
}
