/*
 * Maps curve resolutions to point counts and point enum types, and maps each point of the 11-,
 * 21-, 161- and 24-point grids to a frequency in whole hertz. For the 21- and 161-point grids it
 * also gives each point's lower and upper band edges (cross frequencies). All data sits in static
 * dictionaries that field initializers fill when the type is first used, so no setup call is
 * needed. The typed lookups test membership and throw ArgumentException on a miss, and the
 * Enum-taking dispatchers pick a typed lookup by the argument's exact runtime type. The cross
 * tables are built from the cross value tables during that same initialization, which fixes their
 * declaration order.
 */
using System;
using System.Collections.Generic;

namespace BriteMex.Modules.FftCurve.Interface.CurveType
{
    /// <summary>
    /// Every member is static, so the class serves as a container for the tables and lookups. The
    /// nested enums and CrossFrequencies are reached as CurveTypes.R161,
    /// CurveTypes.ICrossFrequencies and so on. Static fields are initialized in the order they
    /// appear, which matters for the two cross frequency tables further down.
    /// </summary>
    public class CurveTypes
    {
        #region Curve resolution

        /// <summary>Point counts of R11 and R21 curves, as in resolutionLengths.</summary>
        public const int cR11_Count = 11;
        /// <summary>
        /// Being const, these two values are copied into any assembly that uses them when that
        /// assembly is compiled, so a change here only reaches such callers after they are rebuilt.
        /// R2Length reads the separate resolutionLengths table at run time, which holds the same 11
        /// and 21.
        /// </summary>
        public const int cR21_Count = 21;

        /// <summary>Curve resolutions</summary>
        public enum Resolution
        {
            /// <summary>
            /// The six base members take implicit values by position: R9 = 0, R11 = 1, R19 = 2, R21
            /// = 3, R145 = 4 and R161 = 5. The other members below are either assigned one of these
            /// or given an explicit number of their own. An alias is the same number as its base
            /// member, so Resolution.FFT == Resolution.R161 is true and a dictionary lookup or
            /// switch case can't tell them apart. Reordering these six lines would shift the number
            /// every alias carries.
            /// </summary>
            R9,
            /// <summary>OBSOLETE</summary>
            R11,
            /// <summary>
            /// R19 has a length (19) in resolutionLengths but no entry in resolutionTypes and no
            /// frequency table. R2Length therefore accepts it, while R2Type throws
            /// ArgumentException and GetFrequencies throws NotSupportedException.
            /// </summary>
            R19,
            R21,
            /// <summary>
            /// R145, and with it NoahCurveResolution_145 and Stored, is in the same position as
            /// R19. R2Length returns 145, but R2Type and GetFrequencies reject it because no point
            /// enum or frequency table exists for 145 points.
            /// </summary>
            R145,
            /// <summary>
            /// R161 carries the value 5, which many of the aliases below share. Any of them gives
            /// 161 from R2Length, typeof(R161) from R2Type, and the 161 frequencies from 100 to
            /// 10000 from GetFrequencies.
            /// </summary>
            R161,
            // names the REM storage and logic (479, 481, 484, 489, 491) use: the Noah curve of 145
            // points, and the 161-point curves the FFT data and the probe tube calibration are kept in
            NoahCurveResolution_145 = R145,
            FFT = R161,
            DataResolution_PT2 = R161,
            // Names the REM DSP library (484) uses
            Res21 = R21,
            Res161 = R161,
            // Names the REM equalizer (490) uses: the 161-point curve its third-octave
            // levels are spread on, and the one its volume arrays are sized by
            ThirdOctave = R161,
            r2_5 = R161,
            // Names the REM device manager (481) uses for the 161-point (1.5 grid) and
            // the 21-point (125 Hz grid) curves
            fft161 = R161,
            OneDotFive = R161,
            High = R161,
            HzAudiometric0 = R161,
            fft21 = R21,
            Resolution_125Hz = R21,
            Graph21Hz = R21,
            // The curves the REM calibrations (481) take their statistics on: the 161-point
            // spectra of the device
            RemCalibration = R161,
            // names the REM manual target rule (491) uses: its 161-point target and 21-point MLE curves
            CB_161_1_1 = R161,
            CB = R21,
            // The REM Noah converters' (075) names of the 21- and 161-point grids
            Type21 = R21,
            Type161 = R161,
            // Names the IMC command handler (486) uses for the 11-, 21- and 161-point curves
            r11Points = R11,
            r21Points = R21,
            r21Standard = R21,
            r21BarkReferenceData = R21,
            r161Points = R161,
            // The REM constants' (075) name of the 11-point audiometric grid
            R2 = R11,
            // Names the IMC2 command handler (487) uses: its high (161-point) and low (21-point) resolution
            r4e1 = R161,
            r4e2 = R21,
            // The REM graph's (494) names of the 11-, 21- and 161-point curves; the others have no
            // counterpart (no length: no curve can be made in them)
            R_161 = R161,
            R_21 = R21,
            Resolution11 = R11,
            Resolution161 = R161,
            Resolution21 = R21,
            r161 = R161,
            _161_Avg = R161,
            _20_Avg = R21,
            /// <summary>
            /// RAdult, RAvant, YearTone, r1863, Smooth20Curve and Smooth29Curve match no base
            /// member, so neither table has an entry for them. R2Length and R2Type throw
            /// ArgumentException, GetFrequencies reaches its default case and throws
            /// NotSupportedException, and Length2R and Type2R can never return them. RIlab, listed
            /// among them, is an alias of R21 and resolves normally.
            /// </summary>
            RAdult = 49153,
            RAvant = 49154,
            RIlab = R21,
            YearTone = 49156,
            r1863 = 49157,
            Smooth20Curve = 49158,
            Smooth29Curve = 49159,
            /// <summary>
            /// THIRD_OCTAVE_BANDS is assigned from the alias ThirdOctave, not from a base member.
            /// The chain still ends at R161, so it has the value 5 and a length of 161, unlike the
            /// unmatched members just above it.
            /// </summary>
            THIRD_OCTAVE_BANDS = ThirdOctave,
            // The REM print objects' (498) names of the 161- and 11-point curves
            R16 = R161,
            R1 = R11,
            // The REM service interface's (489) names of the 161- and 21-point curves (its high
            // and low FFT resolution), and of the measured (161) and stored (Noah, 145) entries
            cResolutionCurveR161 = R161,
            cResolutionCurveR21 = R21,
            FftResolutionHigh = R161,
            FftResolutionLow = R21,
            Measured = R161,
            Stored = R145,
            // The REM service interface's (489) names: the 161-point (dB, sixth, twelfth-octave, 33rd-octave) and 21-point (third-octave, REUG) grids, the 9/11/21-point RECD grids
            Resolution_DB = R161,
            Sixth = R161,
            TwelfthOctave = R161,
            R1_33rdOct = R161,
            Third = R21,
            R3_3rdOctEq = R21,
            OneEigth = R21,
            R40 = R21,
            /// <summary>
            /// Only the assigned value matters for these three. The first takes R9's value, so it
            /// gets length 9 but no point type and no frequencies. The second and third behave
            /// exactly as R11 and R21 in every lookup.
            /// </summary>
            Resolution_FourPoints_1025_z_34dB = R9,
            Resolution_FourPoints_2050_z_13dB = R11,
            Resolution_FourPoints_4097_z_8dB = R21,
        }

        /// <summary>
        /// Keys are the base members; an alias finds its entry because it has the same value. The
        /// six lengths are all different, which is what lets Length2R turn a length back into a
        /// single resolution. Adding a resolution here serves R2Length and Length2R; R2Type and
        /// GetFrequencies need entries of their own.
        /// </summary>
        private static Dictionary<Resolution, int> resolutionLengths = new Dictionary<Resolution, int>
        {
            { Resolution.R9, 9 },
            { Resolution.R11, 11 },
            { Resolution.R19, 19 },
            { Resolution.R21, 21 },
            { Resolution.R145, 145 },
            { Resolution.R161, 161 },
        };

        /// <summary>
        /// Only three resolutions have a point enum. Type2R scans this table in reverse, and
        /// Rx2Frequency and GetFrequencies hard-code the same three types, so adding an entry here
        /// does not by itself make a type usable in those.
        /// </summary>
        private static Dictionary<Resolution, Type> resolutionTypes = new Dictionary<Resolution, Type>
        {
            { Resolution.R11, typeof(R11) },
            { Resolution.R21, typeof(R21) },
            { Resolution.R161, typeof(R161) },
        };

        /// <summary>Length of curve, with given resolution</summary>
        public static int R2Length(Resolution resolution)
        {
            // Every declared member but the no-counterpart names of 494 has an entry, so only those or a value cast from an int outside the
            // enum reaches the throw, as ArgumentException rather than KeyNotFoundException.
            if (resolutionLengths.ContainsKey(resolution))
            {
                // For example, in R2Length(Resolution.FFT), FFT has the value 5, the key R161 has
                // the same value, and 161 comes back.
                return resolutionLengths[resolution];
            }
            throw new ArgumentException("Length not defined for resolution = " + resolution);
        }

        /// <summary>Type used by curves for given resolution</summary>
        public static Type R2Type(Resolution resolution)
        {
            // Same pattern as R2Length over the smaller table. R2Type(Resolution.Res21) returns
            // typeof(R21), while R2Type(Resolution.R145) throws even though
            // R2Length(Resolution.R145) returns 145.
            if (resolutionTypes.ContainsKey(resolution))
            {
                return resolutionTypes[resolution];
            }
            // The message uses the enum's string form. Where several names share a value,
            // Enum.ToString returns one of them without promising which, so the name shown may be
            // an alias rather than the one the caller wrote.
            throw new ArgumentException("Type not defined for resolution = " + resolution);
        }

        /// <summary>Returns resolution with corresponding length</summary>
        public static Resolution Length2R(int length)
        {
            // A linear scan over six entries that returns the first match; since every length
            // appears once, scan order can't change the answer. Length2R(21) returns the value 3,
            // equal to R21 and to every alias of it. A length such as 20, 0 or a negative number
            // matches nothing and reaches the throw.
            foreach (var pair in resolutionLengths)
            {
                if (pair.Value == length)
                {
                    // The key returned is a base member, but it compares equal to any alias of it
                    // because the values are the same.
                    return pair.Key;
                }
            }
            throw new ArgumentException("Resolution not defined for length = " + length);
        }

        /// <summary>Returns resolution of given type</summary>
        public static Resolution Type2R(Type type)
        {
            // Matches by Type equality, so only typeof(R11), typeof(R21) and typeof(R161) succeed.
            // typeof(R24), the cross enums and any other type fall through to the throw. A null
            // type matches no stored value and also ends in ArgumentException rather than a
            // NullReferenceException.
            foreach (var pair in resolutionTypes)
            {
                if (pair.Value == type)
                {
                    return pair.Key;
                }
            }
            throw new ArgumentException("Resolution not defined for type = " + type);
        }
        #endregion

        #region Enum to frequency

        /// <summary>Returns corresponding frequency for a point</summary>
        public static int Rx2Frequency(Enum enumvalue)
        {
            // Dispatches on the exact runtime type of the boxed enum, then unboxes with a cast
            // that the check makes valid. Rx2Frequency(R161.f1000_Hz) reaches R161toFrequency and
            // returns 1000. An R24 value throws ArgumentException here even though R24toFrequency
            // exists. A null argument fails at GetType with a NullReferenceException before any
            // check.
            if (enumvalue.GetType() == typeof(R11))
            {
                return R11toFrequency((R11)enumvalue);
            }
            else if (enumvalue.GetType() == typeof(R21))
            {
                return R21toFrequency((R21)enumvalue);
            }
            else if (enumvalue.GetType() == typeof(R161))
            {
                return R161toFrequency((R161)enumvalue);
            }
            throw new ArgumentException("Enum must be either R11, R21 or R161");
        }

        /// <summary>Returns corresponding frequency for a cross point</summary>
        public static int RxCross2Frequency(Enum enumvalue)
        {
            // Same dispatch for band edges: RxCross2Frequency(R21Cross.f_894_Hz) returns 894
            // through R21Cross2Frequency. Point enums such as R21 are rejected here and belong to
            // Rx2Frequency or Rx2CrossFrequencies.
            if (enumvalue.GetType() == typeof(R21Cross))
            {
                return R21Cross2Frequency((R21Cross)enumvalue);
            }
            else if (enumvalue.GetType() == typeof(R161Cross))
            {
                return R161Cross2Frequency((R161Cross)enumvalue);
            }
            throw new ArgumentException("Enum must be of type R21Cross or R161Cross");
        }

        /// <summary>Returns the cross frequencies for a given point</summary>
        public static ICrossFrequencies Rx2CrossFrequencies(Enum enumvalue)
        {
            // Only the 21- and 161-point grids have band edges, so an R11 point throws
            // ArgumentException. Rx2CrossFrequencies(R21.f1000_Hz) returns the stored pair whose
            // First is 894 and Last is 1118, and the same instance comes back on every call.
            if (enumvalue.GetType() == typeof(R21))
            {
                return R21toCrossFrequencies((R21)enumvalue);
            }
            else if (enumvalue.GetType() == typeof(R161))
            {
                return R161toCrossFrequencies((R161)enumvalue);
            }
            throw new ArgumentException("Point must be either R21 or R161");
        }

        /// <summary>
        /// Indexes the table directly without a membership check. A value with no entry, such as
        /// one cast from an out-of-range int, therefore raises KeyNotFoundException rather than the
        /// ArgumentException the public R21Cross2Frequency gives.
        /// </summary>
        private static int CrossValue(R21Cross r21CrossValue)
        {
            return r21CrossValues[r21CrossValue];
        }

        /// <summary>
        /// Same as the R21Cross overload, for the 162-entry table. It is reached during type
        /// initialization while r161CrossFrequencies is being built, so r161CrossValues must
        /// already hold its entries by then.
        /// </summary>
        private static int CrossValue(R161Cross r161CrossValue)
        {
            return r161CrossValues[r161CrossValue];
        }

        /// <summary>
        /// The generic CrossFrequencies constructor binds to this object overload, because an
        /// unconstrained T converts only to object at compile time. The boxed value is tested with
        /// is and forwarded to the matching typed overload. A CrossFrequencies of any other T fails
        /// here with ArgumentException while it is being constructed.
        /// </summary>
        private static int CrossValue(object rxValue)
        {
            if (rxValue is R21Cross)
            {
                // The is test checks the boxed runtime type; the cast then unboxes so the typed
                // overload, which does no membership check of its own, receives a real R21Cross.
                return CrossValue((R21Cross)rxValue);
            }
            else if (rxValue is R161Cross)
            {
                return CrossValue((R161Cross)rxValue);
            }
            throw new ArgumentException("Type must be R21Cross or R161Cross");
        }

        /// <summary>Returns all frequencies for given resolution</summary>
        public static int[] GetFrequencies(Resolution resolution)
        {
            ICollection<int> values;
            // Aliases land in these cases by value, so GetFrequencies(Resolution.FFT) takes the
            // R161 branch. R9, R19 and R145 are named only to share the default path, which throws
            // NotSupportedException without a message. The members with no base value also end
            // there.
            switch (resolution)
            {
                case Resolution.R11:
                    // Values is a live view of the public dictionary, not a copy; the copy into an
                    // array below is what detaches the result.
                    values = r11Values.Values;
                    break;
                case Resolution.R21:
                    values = r21Values.Values;
                    break;
                case Resolution.R161:
                    values = r161Values.Values;
                    break;
                case Resolution.R9:
                case Resolution.R19:
                case Resolution.R145:
                default:
                    throw new NotSupportedException();
            }
            // The result is a fresh array, so a caller can change it without touching the tables.
            // Its order is the dictionary's enumeration order, not a sort. With the tables as
            // initialized, the current Dictionary implementation enumerates them in listed order:
            // GetFrequencies(Resolution.R21) yields 21 values from 100 up to 10000, and
            // Resolution.R11 yields 11 values from 125 to 8000.
            int[] frequencies = new int[values.Count];
            values.CopyTo(frequencies, 0);
            return frequencies;
        }
        #endregion

        #region R11 

        /// <summary>
        /// 1/3 octave frequency values corresponding to each point. 
        /// <para />
        /// Only frequencies used for G&amp;B are included.
        /// </summary>
        public static Dictionary<R11, int> r11Values = new Dictionary<R11, int>
        {
            {R11.f_125_Hz, 125},
            {R11.f_250_Hz, 250},
            {R11.f_500_Hz, 500},
            {R11.f_750_Hz, 750},
            {R11.f1000_Hz, 1000},
            {R11.f1500_Hz, 1500},
            {R11.f2000_Hz, 2000},
            {R11.f3000_Hz, 3000},
            {R11.f4000_Hz, 4000},
            {R11.f6000_Hz, 6000},
            {R11.f8000_Hz, 8000}
        };

        /// <summary>
        /// The reverse of r11Values, written out by hand rather than derived from it, so the two
        /// must list the same pairs for R11toFrequency and FrequencyToR11 to agree. It is private
        /// while r11Values is public, so a change made to r11Values at run time is not seen by
        /// FrequencyToR11.
        /// </summary>
        private static Dictionary<int, R11> r11Keys = new Dictionary<int, R11>
        {
            {125, R11.f_125_Hz},
            {250, R11.f_250_Hz},
            {500, R11.f_500_Hz},
            {750, R11.f_750_Hz},
            {1000, R11.f1000_Hz},
            {1500, R11.f1500_Hz},
            {2000, R11.f2000_Hz},
            {3000, R11.f3000_Hz},
            {4000, R11.f4000_Hz},
            {6000, R11.f6000_Hz},
            {8000, R11.f8000_Hz}
        };

        /// <summary>1/3octave frequency</summary>
        public enum R11
        {
            /// <summary>
            /// Members take the values 0 to 10 by position; the count, 11, is what cR11_Count and
            /// R2Length(Resolution.R11) report. The steps are uneven: 750, 1500, 3000 and 6000 sit
            /// between the doubling frequencies.
            /// </summary>
            f_125_Hz,
            f_250_Hz,
            f_500_Hz,
            f_750_Hz,
            f1000_Hz,
            f1500_Hz,
            f2000_Hz,
            f3000_Hz,
            f4000_Hz,
            f6000_Hz,
            f8000_Hz
        }

        /// <summary>Returns frequency value corresponding to point</summary>
        public static int R11toFrequency(R11 enumvalue)
        {
            // Looks the point up in the public r11Values, so R11toFrequency(R11.f_750_Hz) returns
            // 750. A value cast from an int outside 0 to 10, or a key since removed from that
            // table, gives ArgumentException.
            if (r11Values.ContainsKey(enumvalue))
            {
                return r11Values[enumvalue];
            }
            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue);
        }

        /// <summary>Returns point corresponding to the given frequency</summary>
        public static R11 FrequencyToR11(int frequency)
        {
            // Exact match only, with no rounding to a nearest point. 1000 gives f1000_Hz, while
            // 1001 and 100 throw ArgumentException; 100 belongs to the 21- and 161-point grids but
            // not this one.
            if (r11Keys.ContainsKey(frequency))
            {
                return r11Keys[frequency];
            }
            throw new ArgumentException("No R11 enum defined for frequency = " + frequency);
        }
        #endregion

        #region R161
        /// <summary>
        /// 1/25 octave frequency values corresponding to each point. 
        /// </summary>
        public static Dictionary<R161, int> r161Values = new Dictionary<R161, int>
        {
            {R161.f_100_Hz	,	100},
            {R161.f_103_Hz	,	103},
            {R161.f_106_Hz	,	106},
            {R161.f_109_Hz	,	109},
            {R161.f_112_Hz	,	112},
            {R161.f_115_Hz	,	115},
            {R161.f_118_Hz	,	118},
            {R161.f_122_Hz	,	122},
            {R161.f_125_Hz	,	125},
            {R161.f_128_Hz	,	128},
            {R161.f_132_Hz	,	132},
            {R161.f_136_Hz	,	136},
            {R161.f_140_Hz	,	140},
            {R161.f_145_Hz	,	145},
            {R161.f_150_Hz	,	150},
            {R161.f_155_Hz	,	155},
            {R161.f_160_Hz	,	160},
            {R161.f_165_Hz	,	165},
            {R161.f_170_Hz	,	170},
            {R161.f_175_Hz	,	175},
            {R161.f_180_Hz	,	180},
            {R161.f_185_Hz	,	185},
            {R161.f_190_Hz	,	190},
            {R161.f_195_Hz	,	195},
            {R161.f_200_Hz	,	200},
            {R161.f_206_Hz	,	206},
            {R161.f_212_Hz	,	212},
            {R161.f_218_Hz	,	218},
            {R161.f_224_Hz	,	224},
            {R161.f_230_Hz	,	230},
            {R161.f_236_Hz	,	236},
            {R161.f_243_Hz	,	243},
            {R161.f_250_Hz	,	250},
            {R161.f_258_Hz	,	258},
            {R161.f_265_Hz	,	265},
            {R161.f_272_Hz	,	272},
            {R161.f_280_Hz	,	280},
            {R161.f_290_Hz	,	290},
            {R161.f_300_Hz	,	300},
            {R161.f_307_Hz	,	307},
            {R161.f_315_Hz	,	315},
            {R161.f_325_Hz	,	325},
            {R161.f_335_Hz	,	335},
            {R161.f_345_Hz	,	345},
            {R161.f_355_Hz	,	355},
            {R161.f_365_Hz	,	365},
            {R161.f_375_Hz	,	375},
            {R161.f_387_Hz	,	387},
            {R161.f_400_Hz	,	400},
            {R161.f_412_Hz	,	412},
            {R161.f_425_Hz	,	425},
            {R161.f_437_Hz	,	437},
            {R161.f_450_Hz	,	450},
            {R161.f_462_Hz	,	462},
            {R161.f_475_Hz	,	475},
            {R161.f_487_Hz	,	487},
            {R161.f_500_Hz	,	500},
            {R161.f_515_Hz	,	515},
            {R161.f_530_Hz	,	530},
            {R161.f_545_Hz	,	545},
            {R161.f_560_Hz	,	560},
            {R161.f_580_Hz	,	580},
            {R161.f_600_Hz	,	600},
            {R161.f_615_Hz	,	615},
            {R161.f_630_Hz	,	630},
            {R161.f_650_Hz	,	650},
            {R161.f_670_Hz	,	670},
            {R161.f_690_Hz	,	690},
            {R161.f_710_Hz	,	710},
            {R161.f_730_Hz	,	730},
            {R161.f_750_Hz	,	750},
            {R161.f_775_Hz	,	775},
            {R161.f_800_Hz	,	800},
            {R161.f_825_Hz	,	825},
            {R161.f_850_Hz	,	850},
            {R161.f_875_Hz	,	875},
            {R161.f_900_Hz	,	900},
            {R161.f_925_Hz	,	925},
            {R161.f_950_Hz	,	950},
            {R161.f_975_Hz	,	975},
            {R161.f1000_Hz	,	1000},
            {R161.f1030_Hz	,	1030},
            {R161.f1060_Hz	,	1060},
            {R161.f1090_Hz	,	1090},
            {R161.f1120_Hz	,	1120},
            {R161.f1150_Hz	,	1150},
            {R161.f1180_Hz	,	1180},
            {R161.f1220_Hz	,	1220},
            {R161.f1250_Hz	,	1250},
            {R161.f1280_Hz	,	1280},
            {R161.f1320_Hz	,	1320},
            {R161.f1360_Hz	,	1360},
            {R161.f1400_Hz	,	1400},
            {R161.f1450_Hz	,	1450},
            {R161.f1500_Hz	,	1500},
            {R161.f1550_Hz	,	1550},
            {R161.f1600_Hz	,	1600},
            {R161.f1650_Hz	,	1650},
            {R161.f1700_Hz	,	1700},
            {R161.f1750_Hz	,	1750},
            {R161.f1800_Hz	,	1800},
            {R161.f1850_Hz	,	1850},
            {R161.f1900_Hz	,	1900},
            {R161.f1950_Hz	,	1950},
            {R161.f2000_Hz	,	2000},
            {R161.f2060_Hz	,	2060},
            {R161.f2120_Hz	,	2120},
            {R161.f2180_Hz	,	2180},
            {R161.f2240_Hz	,	2240},
            {R161.f2300_Hz	,	2300},
            {R161.f2360_Hz	,	2360},
            {R161.f2430_Hz	,	2430},
            {R161.f2500_Hz	,	2500},
            {R161.f2580_Hz	,	2580},
            {R161.f2650_Hz	,	2650},
            {R161.f2720_Hz	,	2720},
            {R161.f2800_Hz	,	2800},
            {R161.f2900_Hz	,	2900},
            {R161.f3000_Hz	,	3000},
            {R161.f3070_Hz	,	3070},
            {R161.f3150_Hz	,	3150},
            {R161.f3250_Hz	,	3250},
            {R161.f3350_Hz	,	3350},
            {R161.f3450_Hz	,	3450},
            {R161.f3550_Hz	,	3550},
            {R161.f3650_Hz	,	3650},
            {R161.f3750_Hz	,	3750},
            {R161.f3870_Hz	,	3870},
            {R161.f4000_Hz	,	4000},
            {R161.f4120_Hz	,	4120},
            {R161.f4250_Hz	,	4250},
            {R161.f4370_Hz	,	4370},
            {R161.f4500_Hz	,	4500},
            {R161.f4620_Hz	,	4620},
            {R161.f4750_Hz	,	4750},
            {R161.f4870_Hz	,	4870},
            {R161.f5000_Hz	,	5000},
            {R161.f5150_Hz	,	5150},
            {R161.f5300_Hz	,	5300},
            {R161.f5450_Hz	,	5450},
            {R161.f5600_Hz	,	5600},
            {R161.f5800_Hz	,	5800},
            {R161.f6000_Hz	,	6000},
            {R161.f6150_Hz	,	6150},
            {R161.f6300_Hz	,	6300},
            {R161.f6500_Hz	,	6500},
            {R161.f6700_Hz	,	6700},
            {R161.f6900_Hz	,	6900},
            {R161.f7100_Hz	,	7100},
            {R161.f7300_Hz	,	7300},
            {R161.f7500_Hz	,	7500},
            {R161.f7750_Hz	,	7750},
            {R161.f8000_Hz	,	8000},
            {R161.f8250_Hz	,	8250},
            {R161.f8500_Hz	,	8500},
            {R161.f8750_Hz	,	8750},
            {R161.f9000_Hz	,	9000},
            {R161.f9250_Hz	,	9250},
            {R161.f9500_Hz	,	9500},
            {R161.f9750_Hz	,	9750},
            {R161.f10000_Hz	,	10000}
        };

        /// <summary>
        /// Band-edge frequencies for the 161-point grid, rising from 99 to 10149, with one more
        /// entry (162) than there are points. This field must stay above r161CrossFrequencies:
        /// static initializers run in textual order, and building that table reads this one through
        /// CrossValue. With the order swapped, the lookup would hit a null field and type
        /// initialization would fail.
        /// </summary>
        private static Dictionary<R161Cross, int> r161CrossValues = new Dictionary<R161Cross, int>
        {
            {R161Cross.f__99_Hz ,         99},
            {R161Cross.f_101_Hz ,         101},
            {R161Cross.f_104_Hz ,         104},
            {R161Cross.f_107_Hz ,         107},
            {R161Cross.f_110_Hz ,         110},
            {R161Cross.f_113_Hz ,         113},
            {R161Cross.f_116_Hz ,         116},
            {R161Cross.f_120_Hz ,         120},
            {R161Cross.f_123_Hz ,         123},
            {R161Cross.f_126_Hz ,         126},
            {R161Cross.f_130_Hz ,         130},
            {R161Cross.f_134_Hz ,         134},
            {R161Cross.f_138_Hz ,         138},
            {R161Cross.f_142_Hz ,         142},
            {R161Cross.f_147_Hz ,         147},
            {R161Cross.f_152_Hz ,         152},
            {R161Cross.f_157_Hz ,         157},
            {R161Cross.f_162_Hz ,         162},
            {R161Cross.f_167_Hz ,         167},
            {R161Cross.f_172_Hz ,         172},
            {R161Cross.f_177_Hz ,         177},
            {R161Cross.f_182_Hz ,         182},
            {R161Cross.f_187_Hz ,         187},
            {R161Cross.f_192_Hz ,         192},
            {R161Cross.f_197_Hz ,         197},
            {R161Cross.f_203_Hz ,         203},
            {R161Cross.f_209_Hz ,         209},
            {R161Cross.f_215_Hz ,         215},
            {R161Cross.f_221_Hz ,         221},
            {R161Cross.f_227_Hz ,         227},
            {R161Cross.f_233_Hz ,         233},
            {R161Cross.f_239_Hz ,         239},
            {R161Cross.f_246_Hz ,         246},
            {R161Cross.f_254_Hz ,         254},
            {R161Cross.f_261_Hz ,         261},
            {R161Cross.f_268_Hz ,         268},
            {R161Cross.f_276_Hz ,         276},
            {R161Cross.f_285_Hz ,         285},
            {R161Cross.f_295_Hz ,         295},
            {R161Cross.f_303_Hz ,         303},
            {R161Cross.f_311_Hz ,         311},
            {R161Cross.f_320_Hz ,         320},
            {R161Cross.f_330_Hz ,         330},
            {R161Cross.f_340_Hz ,         340},
            {R161Cross.f_350_Hz ,         350},
            {R161Cross.f_360_Hz ,         360},
            {R161Cross.f_370_Hz ,         370},
            {R161Cross.f_381_Hz ,         381},
            {R161Cross.f_393_Hz ,         393},
            {R161Cross.f_406_Hz ,         406},
            {R161Cross.f_418_Hz ,         418},
            {R161Cross.f_431_Hz ,         431},
            {R161Cross.f_443_Hz ,         443},
            {R161Cross.f_456_Hz ,         456},
            {R161Cross.f_468_Hz ,         468},
            {R161Cross.f_481_Hz ,         481},
            {R161Cross.f_493_Hz ,         493},
            {R161Cross.f_507_Hz ,         507},
            {R161Cross.f_522_Hz ,         522},
            {R161Cross.f_537_Hz ,         537},
            {R161Cross.f_552_Hz ,         552},
            {R161Cross.f_570_Hz ,         570},
            {R161Cross.f_590_Hz ,         590},
            {R161Cross.f_607_Hz ,         607},
            {R161Cross.f_622_Hz ,         622},
            {R161Cross.f_640_Hz ,         640},
            {R161Cross.f_660_Hz ,         660},
            {R161Cross.f_680_Hz ,         680},
            {R161Cross.f_700_Hz ,         700},
            {R161Cross.f_720_Hz ,         720},
            {R161Cross.f_740_Hz ,         740},
            {R161Cross.f_762_Hz ,         762},
            {R161Cross.f_787_Hz ,         787},
            {R161Cross.f_812_Hz ,         812},
            {R161Cross.f_837_Hz ,         837},
            {R161Cross.f_862_Hz ,         862},
            {R161Cross.f_887_Hz ,         887},
            {R161Cross.f_912_Hz ,         912},
            {R161Cross.f_937_Hz ,         937},
            {R161Cross.f_962_Hz ,         962},
            {R161Cross.f_987_Hz ,         987},
            {R161Cross.f1015_Hz ,         1015},
            {R161Cross.f1045_Hz ,         1045},
            {R161Cross.f1075_Hz ,         1075},
            {R161Cross.f1105_Hz ,         1105},
            {R161Cross.f1135_Hz ,         1135},
            {R161Cross.f1165_Hz ,         1165},
            {R161Cross.f1200_Hz ,         1200},
            {R161Cross.f1235_Hz ,         1235},
            {R161Cross.f1265_Hz ,         1265},
            {R161Cross.f1300_Hz ,         1300},
            {R161Cross.f1340_Hz ,         1340},
            {R161Cross.f1380_Hz ,         1380},
            {R161Cross.f1425_Hz ,         1425},
            {R161Cross.f1475_Hz ,         1475},
            {R161Cross.f1525_Hz ,         1525},
            {R161Cross.f1575_Hz ,         1575},
            {R161Cross.f1625_Hz ,         1625},
            {R161Cross.f1675_Hz ,         1675},
            {R161Cross.f1725_Hz ,         1725},
            {R161Cross.f1775_Hz ,         1775},
            {R161Cross.f1825_Hz ,         1825},
            {R161Cross.f1875_Hz ,         1875},
            {R161Cross.f1925_Hz ,         1925},
            {R161Cross.f1975_Hz ,         1975},
            {R161Cross.f2030_Hz ,         2030},
            {R161Cross.f2090_Hz ,         2090},
            {R161Cross.f2150_Hz ,         2150},
            {R161Cross.f2210_Hz ,         2210},
            {R161Cross.f2270_Hz ,         2270},
            {R161Cross.f2330_Hz ,         2330},
            {R161Cross.f2395_Hz ,         2395},
            {R161Cross.f2465_Hz ,         2465},
            {R161Cross.f2540_Hz ,         2540},
            {R161Cross.f2615_Hz ,         2615},
            {R161Cross.f2685_Hz ,         2685},
            {R161Cross.f2760_Hz ,         2760},
            {R161Cross.f2850_Hz ,         2850},
            {R161Cross.f2950_Hz ,         2950},
            {R161Cross.f3035_Hz ,         3035},
            {R161Cross.f3110_Hz ,         3110},
            {R161Cross.f3200_Hz ,         3200},
            {R161Cross.f3300_Hz ,         3300},
            {R161Cross.f3400_Hz ,         3400},
            {R161Cross.f3500_Hz ,         3500},
            {R161Cross.f3600_Hz ,         3600},
            {R161Cross.f3700_Hz ,         3700},
            {R161Cross.f3810_Hz ,         3810},
            {R161Cross.f3934_Hz ,         3934},
            {R161Cross.f4060_Hz ,         4060},
            {R161Cross.f4184_Hz ,         4184},
            {R161Cross.f4310_Hz ,         4310},
            {R161Cross.f4435_Hz ,         4435},
            {R161Cross.f4560_Hz ,         4560},
            {R161Cross.f4685_Hz ,         4685},
            {R161Cross.f4810_Hz ,         4810},
            {R161Cross.f4935_Hz ,         4935},
            {R161Cross.f5074_Hz ,         5074},
            {R161Cross.f5224_Hz ,         5224},
            {R161Cross.f5374_Hz ,         5374},
            {R161Cross.f5524_Hz ,         5524},
            {R161Cross.f5699_Hz ,         5699},
            {R161Cross.f5899_Hz ,         5899},
            {R161Cross.f6075_Hz ,         6075},
            {R161Cross.f6225_Hz ,         6225},
            {R161Cross.f6399_Hz ,         6399},
            {R161Cross.f6599_Hz ,         6599},
            {R161Cross.f6799_Hz ,         6799},
            {R161Cross.f6999_Hz ,         6999},
            {R161Cross.f7199_Hz ,         7199},
            {R161Cross.f7399_Hz ,         7399},
            {R161Cross.f7624_Hz ,         7624},
            {R161Cross.f7874_Hz ,         7874},
            {R161Cross.f8124_Hz ,         8124},
            {R161Cross.f8374_Hz ,         8374},
            {R161Cross.f8624_Hz ,         8624},
            {R161Cross.f8874_Hz ,         8874},
            {R161Cross.f9124_Hz ,         9124},
            {R161Cross.f9374_Hz ,         9374},
            {R161Cross.f9624_Hz ,         9624},
            {R161Cross.f9874_Hz ,         9874},
            {R161Cross.f10149Hz ,         10149},
        };

        /// <summary>
        /// Point i of R161 is paired with cross points i and i + 1, lower edge first, so
        /// consecutive points share an edge and the bands cover 99 to 10149 without gaps. For
        /// example, f_100_Hz spans 99 to 101, f1000_Hz spans 987 to 1015 and f10000_Hz spans 9874
        /// to 10149. Each pair is turned into whole hertz once, when this table is built.
        /// </summary>
        private static Dictionary<R161, CrossFrequencies<R161Cross>> r161CrossFrequencies = new Dictionary<R161, CrossFrequencies<R161Cross>> {
            {R161.f_100_Hz ,  new CrossFrequencies<R161Cross>(R161Cross.f__99_Hz, R161Cross.f_101_Hz)},
            {R161.f_103_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_101_Hz, R161Cross.f_104_Hz)},
            {R161.f_106_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_104_Hz,R161Cross.f_107_Hz)},
            {R161.f_109_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_107_Hz,R161Cross.f_110_Hz)},
            {R161.f_112_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_110_Hz,R161Cross.f_113_Hz)},
            {R161.f_115_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_113_Hz,R161Cross.f_116_Hz)},
            {R161.f_118_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_116_Hz,R161Cross.f_120_Hz)},
            {R161.f_122_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_120_Hz,R161Cross.f_123_Hz)},
            {R161.f_125_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_123_Hz,R161Cross.f_126_Hz)},
            {R161.f_128_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_126_Hz,R161Cross.f_130_Hz)},
            {R161.f_132_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_130_Hz,R161Cross.f_134_Hz)},
            {R161.f_136_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_134_Hz,R161Cross.f_138_Hz)},
            {R161.f_140_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_138_Hz,R161Cross.f_142_Hz)},
            {R161.f_145_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_142_Hz,R161Cross.f_147_Hz)},
            {R161.f_150_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_147_Hz,R161Cross.f_152_Hz)},
            {R161.f_155_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_152_Hz,R161Cross.f_157_Hz)},
            {R161.f_160_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_157_Hz,R161Cross.f_162_Hz)},
            {R161.f_165_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_162_Hz,R161Cross.f_167_Hz)},
            {R161.f_170_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_167_Hz,R161Cross.f_172_Hz)},
            {R161.f_175_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_172_Hz,R161Cross.f_177_Hz)},
            {R161.f_180_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_177_Hz,R161Cross.f_182_Hz)},
            {R161.f_185_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_182_Hz,R161Cross.f_187_Hz)},
            {R161.f_190_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_187_Hz,R161Cross.f_192_Hz)},
            {R161.f_195_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_192_Hz,R161Cross.f_197_Hz)},
            {R161.f_200_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_197_Hz,R161Cross.f_203_Hz)},
            {R161.f_206_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_203_Hz,R161Cross.f_209_Hz)},
            {R161.f_212_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_209_Hz,R161Cross.f_215_Hz)},
            {R161.f_218_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_215_Hz,R161Cross.f_221_Hz)},
            {R161.f_224_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_221_Hz,R161Cross.f_227_Hz)},
            {R161.f_230_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_227_Hz,R161Cross.f_233_Hz)},
            {R161.f_236_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_233_Hz,R161Cross.f_239_Hz)},
            {R161.f_243_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_239_Hz,R161Cross.f_246_Hz)},
            {R161.f_250_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_246_Hz,R161Cross.f_254_Hz)},
            {R161.f_258_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_254_Hz,R161Cross.f_261_Hz)},
            {R161.f_265_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_261_Hz,R161Cross.f_268_Hz)},
            {R161.f_272_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_268_Hz,R161Cross.f_276_Hz)},
            {R161.f_280_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_276_Hz,R161Cross.f_285_Hz)},
            {R161.f_290_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_285_Hz,R161Cross.f_295_Hz)},
            {R161.f_300_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_295_Hz,R161Cross.f_303_Hz)},
            {R161.f_307_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_303_Hz,R161Cross.f_311_Hz)},
            {R161.f_315_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_311_Hz,R161Cross.f_320_Hz)},
            {R161.f_325_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_320_Hz,R161Cross.f_330_Hz)},
            {R161.f_335_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_330_Hz,R161Cross.f_340_Hz)},
            {R161.f_345_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_340_Hz,R161Cross.f_350_Hz)},
            {R161.f_355_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_350_Hz,R161Cross.f_360_Hz)},
            {R161.f_365_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_360_Hz,R161Cross.f_370_Hz)},
            {R161.f_375_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_370_Hz,R161Cross.f_381_Hz)},
            {R161.f_387_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_381_Hz,R161Cross.f_393_Hz)},
            {R161.f_400_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_393_Hz,R161Cross.f_406_Hz)},
            {R161.f_412_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_406_Hz,R161Cross.f_418_Hz)},
            {R161.f_425_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_418_Hz,R161Cross.f_431_Hz)},
            {R161.f_437_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_431_Hz,R161Cross.f_443_Hz)},
            {R161.f_450_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_443_Hz,R161Cross.f_456_Hz)},
            {R161.f_462_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_456_Hz,R161Cross.f_468_Hz)},
            {R161.f_475_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_468_Hz,R161Cross.f_481_Hz)},
            {R161.f_487_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_481_Hz,R161Cross.f_493_Hz)},
            {R161.f_500_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_493_Hz,R161Cross.f_507_Hz)},
            {R161.f_515_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_507_Hz,R161Cross.f_522_Hz)},
            {R161.f_530_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_522_Hz,R161Cross.f_537_Hz)},
            {R161.f_545_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_537_Hz,R161Cross.f_552_Hz)},
            {R161.f_560_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_552_Hz,R161Cross.f_570_Hz)},
            {R161.f_580_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_570_Hz,R161Cross.f_590_Hz)},
            {R161.f_600_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_590_Hz,R161Cross.f_607_Hz)},
            {R161.f_615_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_607_Hz,R161Cross.f_622_Hz)},
            {R161.f_630_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_622_Hz,R161Cross.f_640_Hz)},
            {R161.f_650_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_640_Hz,R161Cross.f_660_Hz)},
            {R161.f_670_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_660_Hz,R161Cross.f_680_Hz)},
            {R161.f_690_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_680_Hz,R161Cross.f_700_Hz)},
            {R161.f_710_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_700_Hz,R161Cross.f_720_Hz)},
            {R161.f_730_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_720_Hz,R161Cross.f_740_Hz)},
            {R161.f_750_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_740_Hz,R161Cross.f_762_Hz)},
            {R161.f_775_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_762_Hz,R161Cross.f_787_Hz)},
            {R161.f_800_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_787_Hz,R161Cross.f_812_Hz)},
            {R161.f_825_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_812_Hz,R161Cross.f_837_Hz)},
            {R161.f_850_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_837_Hz,R161Cross.f_862_Hz)},
            {R161.f_875_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_862_Hz,R161Cross.f_887_Hz)},
            {R161.f_900_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_887_Hz,R161Cross.f_912_Hz)},
            {R161.f_925_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_912_Hz,R161Cross.f_937_Hz)},
            {R161.f_950_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_937_Hz,R161Cross.f_962_Hz)},
            {R161.f_975_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_962_Hz,R161Cross.f_987_Hz)},
            {R161.f1000_Hz , new CrossFrequencies<R161Cross>(R161Cross.f_987_Hz,R161Cross.f1015_Hz)},
            {R161.f1030_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1015_Hz,R161Cross.f1045_Hz)},
            {R161.f1060_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1045_Hz,R161Cross.f1075_Hz)},
            {R161.f1090_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1075_Hz,R161Cross.f1105_Hz)},
            {R161.f1120_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1105_Hz,R161Cross.f1135_Hz)},
            {R161.f1150_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1135_Hz,R161Cross.f1165_Hz)},
            {R161.f1180_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1165_Hz,R161Cross.f1200_Hz)},
            {R161.f1220_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1200_Hz,R161Cross.f1235_Hz)},
            {R161.f1250_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1235_Hz,R161Cross.f1265_Hz)},
            {R161.f1280_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1265_Hz,R161Cross.f1300_Hz)},
            {R161.f1320_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1300_Hz,R161Cross.f1340_Hz)},
            {R161.f1360_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1340_Hz,R161Cross.f1380_Hz)},
            {R161.f1400_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1380_Hz,R161Cross.f1425_Hz)},
            {R161.f1450_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1425_Hz,R161Cross.f1475_Hz)},
            {R161.f1500_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1475_Hz,R161Cross.f1525_Hz)},
            {R161.f1550_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1525_Hz,R161Cross.f1575_Hz)},
            {R161.f1600_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1575_Hz,R161Cross.f1625_Hz)},
            {R161.f1650_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1625_Hz,R161Cross.f1675_Hz)},
            {R161.f1700_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1675_Hz,R161Cross.f1725_Hz)},
            {R161.f1750_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1725_Hz,R161Cross.f1775_Hz)},
            {R161.f1800_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1775_Hz,R161Cross.f1825_Hz)},
            {R161.f1850_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1825_Hz,R161Cross.f1875_Hz)},
            {R161.f1900_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1875_Hz,R161Cross.f1925_Hz)},
            {R161.f1950_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1925_Hz,R161Cross.f1975_Hz)},
            {R161.f2000_Hz , new CrossFrequencies<R161Cross>(R161Cross.f1975_Hz,R161Cross.f2030_Hz)},
            {R161.f2060_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2030_Hz,R161Cross.f2090_Hz)},
            {R161.f2120_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2090_Hz,R161Cross.f2150_Hz)},
            {R161.f2180_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2150_Hz,R161Cross.f2210_Hz)},
            {R161.f2240_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2210_Hz,R161Cross.f2270_Hz)},
            {R161.f2300_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2270_Hz,R161Cross.f2330_Hz)},
            {R161.f2360_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2330_Hz,R161Cross.f2395_Hz)},
            {R161.f2430_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2395_Hz,R161Cross.f2465_Hz)},
            {R161.f2500_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2465_Hz,R161Cross.f2540_Hz)},
            {R161.f2580_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2540_Hz,R161Cross.f2615_Hz)},
            {R161.f2650_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2615_Hz,R161Cross.f2685_Hz)},
            {R161.f2720_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2685_Hz,R161Cross.f2760_Hz)},
            {R161.f2800_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2760_Hz,R161Cross.f2850_Hz)},
            {R161.f2900_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2850_Hz,R161Cross.f2950_Hz)},
            {R161.f3000_Hz , new CrossFrequencies<R161Cross>(R161Cross.f2950_Hz,R161Cross.f3035_Hz)},
            {R161.f3070_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3035_Hz,R161Cross.f3110_Hz)},
            {R161.f3150_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3110_Hz,R161Cross.f3200_Hz)},
            {R161.f3250_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3200_Hz,R161Cross.f3300_Hz)},
            {R161.f3350_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3300_Hz,R161Cross.f3400_Hz)},
            {R161.f3450_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3400_Hz,R161Cross.f3500_Hz)},
            {R161.f3550_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3500_Hz,R161Cross.f3600_Hz)},
            {R161.f3650_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3600_Hz,R161Cross.f3700_Hz)},
            {R161.f3750_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3700_Hz,R161Cross.f3810_Hz)},
            {R161.f3870_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3810_Hz,R161Cross.f3934_Hz)},
            {R161.f4000_Hz , new CrossFrequencies<R161Cross>(R161Cross.f3934_Hz,R161Cross.f4060_Hz)},
            {R161.f4120_Hz , new CrossFrequencies<R161Cross>(R161Cross.f4060_Hz,R161Cross.f4184_Hz)},
            {R161.f4250_Hz , new CrossFrequencies<R161Cross>(R161Cross.f4184_Hz,R161Cross.f4310_Hz)},
            {R161.f4370_Hz , new CrossFrequencies<R161Cross>(R161Cross.f4310_Hz,R161Cross.f4435_Hz)},
            {R161.f4500_Hz , new CrossFrequencies<R161Cross>(R161Cross.f4435_Hz,R161Cross.f4560_Hz)},
            {R161.f4620_Hz , new CrossFrequencies<R161Cross>(R161Cross.f4560_Hz,R161Cross.f4685_Hz)},
            {R161.f4750_Hz , new CrossFrequencies<R161Cross>(R161Cross.f4685_Hz,R161Cross.f4810_Hz)},
            {R161.f4870_Hz , new CrossFrequencies<R161Cross>(R161Cross.f4810_Hz,R161Cross.f4935_Hz)},
            {R161.f5000_Hz , new CrossFrequencies<R161Cross>(R161Cross.f4935_Hz,R161Cross.f5074_Hz)},
            {R161.f5150_Hz , new CrossFrequencies<R161Cross>(R161Cross.f5074_Hz,R161Cross.f5224_Hz)},
            {R161.f5300_Hz , new CrossFrequencies<R161Cross>(R161Cross.f5224_Hz,R161Cross.f5374_Hz)},
            {R161.f5450_Hz , new CrossFrequencies<R161Cross>(R161Cross.f5374_Hz,R161Cross.f5524_Hz)},
            {R161.f5600_Hz , new CrossFrequencies<R161Cross>(R161Cross.f5524_Hz,R161Cross.f5699_Hz)},
            {R161.f5800_Hz , new CrossFrequencies<R161Cross>(R161Cross.f5699_Hz,R161Cross.f5899_Hz)},
            {R161.f6000_Hz , new CrossFrequencies<R161Cross>(R161Cross.f5899_Hz,R161Cross.f6075_Hz)},
            {R161.f6150_Hz , new CrossFrequencies<R161Cross>(R161Cross.f6075_Hz,R161Cross.f6225_Hz)},
            {R161.f6300_Hz , new CrossFrequencies<R161Cross>(R161Cross.f6225_Hz,R161Cross.f6399_Hz)},
            {R161.f6500_Hz , new CrossFrequencies<R161Cross>(R161Cross.f6399_Hz,R161Cross.f6599_Hz)},
            {R161.f6700_Hz , new CrossFrequencies<R161Cross>(R161Cross.f6599_Hz,R161Cross.f6799_Hz)},
            {R161.f6900_Hz , new CrossFrequencies<R161Cross>(R161Cross.f6799_Hz,R161Cross.f6999_Hz)},
            {R161.f7100_Hz , new CrossFrequencies<R161Cross>(R161Cross.f6999_Hz,R161Cross.f7199_Hz)},
            {R161.f7300_Hz , new CrossFrequencies<R161Cross>(R161Cross.f7199_Hz,R161Cross.f7399_Hz)},
            {R161.f7500_Hz , new CrossFrequencies<R161Cross>(R161Cross.f7399_Hz,R161Cross.f7624_Hz)},
            {R161.f7750_Hz , new CrossFrequencies<R161Cross>(R161Cross.f7624_Hz,R161Cross.f7874_Hz)},
            {R161.f8000_Hz , new CrossFrequencies<R161Cross>(R161Cross.f7874_Hz,R161Cross.f8124_Hz)},
            {R161.f8250_Hz , new CrossFrequencies<R161Cross>(R161Cross.f8124_Hz,R161Cross.f8374_Hz)},
            {R161.f8500_Hz , new CrossFrequencies<R161Cross>(R161Cross.f8374_Hz,R161Cross.f8624_Hz)},
            {R161.f8750_Hz , new CrossFrequencies<R161Cross>(R161Cross.f8624_Hz,R161Cross.f8874_Hz)},
            {R161.f9000_Hz , new CrossFrequencies<R161Cross>(R161Cross.f8874_Hz,R161Cross.f9124_Hz)},
            {R161.f9250_Hz , new CrossFrequencies<R161Cross>(R161Cross.f9124_Hz,R161Cross.f9374_Hz)},
            {R161.f9500_Hz , new CrossFrequencies<R161Cross>(R161Cross.f9374_Hz,R161Cross.f9624_Hz)},
            {R161.f9750_Hz , new CrossFrequencies<R161Cross>(R161Cross.f9624_Hz,R161Cross.f9874_Hz)},
            {R161.f10000_Hz ,new CrossFrequencies<R161Cross>(R161Cross.f9874_Hz,R161Cross.f10149Hz)}
        };

        /// <summary>Returns frequency value corresponding to point</summary>
        public static int R161toFrequency(R161 enumvalue)
        {
            // Reads the public r161Values, so R161toFrequency(R161.f1250_Hz) returns 1250. A value
            // cast from an int outside 0 to 160 throws ArgumentException.
            if (r161Values.ContainsKey(enumvalue))
            {
                return r161Values[enumvalue];
            }
            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue);
        }

        /// <summary>Returns frequency value corresponding to cross point</summary>
        public static int R161Cross2Frequency(R161Cross enumvalue)
        {
            // Unlike the private CrossValue, this checks membership first, so a key with no entry
            // gives ArgumentException instead of KeyNotFoundException.
            // R161Cross2Frequency(R161Cross.f3934_Hz) returns 3934.
            if (r161CrossValues.ContainsKey(enumvalue))
            {
                return r161CrossValues[enumvalue];
            }
            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue);
        }

        /// <summary>Returns the cross frequencies for a given point</summary>
        public static ICrossFrequencies R161toCrossFrequencies(R161 enumvalue)
        {
            // Returns the stored object itself, typed as the interface. The caller can read First
            // and Last but has no way to change them.
            if (r161CrossFrequencies.ContainsKey(enumvalue))
            {
                return r161CrossFrequencies[enumvalue];
            }
            throw new ArgumentException("No cross frequencies defined for enumvalue = " + enumvalue);
        }

        /// <summary>Returns point corresponding to the given frequency</summary>
        public static R161 FrequencytoR161(int frequency)
        {
            // Makes two linear passes over 161 entries: ContainsValue decides whether to search,
            // then a foreach returns the first key holding the frequency. Matching is exact, so
            // FrequencytoR161(1000) gives f1000_Hz but 1010 throws. If the public table ever held
            // the same frequency under two keys, the one enumerated first would be returned.
            if (r161Values.ContainsValue(frequency))
            {
                foreach (var pair in r161Values)
                {
                    if (pair.Value == frequency)
                    {
                        return pair.Key;
                    }
                }
            }
            throw new ArgumentException("No enum defined for frequency = " + frequency);
        }

        /// <summary>
        /// A pair of band edges stored as whole hertz rather than as T values, so the type argument
        /// only matters during construction. The constructor is internal, so outside this assembly
        /// instances come only from the lookups that return ICrossFrequencies.
        /// </summary>
        public class CrossFrequencies<T> : ICrossFrequencies
        {
            /// <summary>
            /// These fields are private and assigned only in the constructor, so First and Last
            /// never change once an instance exists. The tables here rely on that when they hand
            /// out their stored instances.
            /// </summary>
            int first;
            int last;

            public int First
            {
                get { return first; }
            }
            public int Last
            {
                get { return last; }
            }

            /// <summary>
            /// Each edge goes through CrossValue, which during type initialization reads the cross
            /// value tables declared above their cross frequency tables. For example, new
            /// CrossFrequencies&lt;R21Cross&gt;(R21Cross.f_894_Hz, R21Cross.f_1118_Hz) stores 894
            /// and 1118.
            /// </summary>
            internal CrossFrequencies(T first, T last)
            {
                this.first = CrossValue(first);
                this.last = CrossValue(last);
            }
        }

        /// <summary>
        /// This is the only view callers get of a band: two integers in hertz, with the generic
        /// type argument hidden. In the tables here, First is the lower edge and Last the upper
        /// one.
        /// </summary>
        public interface ICrossFrequencies
        {
            int First { get; }
            int Last { get; }
        }

        /// <summary>
        /// 1/25 octave frequency
        /// </summary>
        public enum R161
        {
            /// <summary>
            /// Members take the values 0 to 160 by position, for a count of 161 that matches
            /// R2Length(Resolution.R161). A member's position also sets its pairing in
            /// r161CrossFrequencies: point i uses cross points i and i + 1.
            /// </summary>
            f_100_Hz,
            f_103_Hz,
            f_106_Hz,
            f_109_Hz,
            f_112_Hz,
            f_115_Hz,
            f_118_Hz,
            f_122_Hz,
            f_125_Hz,
            f_128_Hz,
            f_132_Hz,
            f_136_Hz,
            f_140_Hz,
            f_145_Hz,
            f_150_Hz,
            f_155_Hz,
            f_160_Hz,
            f_165_Hz,
            f_170_Hz,
            f_175_Hz,
            f_180_Hz,
            f_185_Hz,
            f_190_Hz,
            f_195_Hz,
            f_200_Hz,
            f_206_Hz,
            f_212_Hz,
            f_218_Hz,
            f_224_Hz,
            f_230_Hz,
            f_236_Hz,
            f_243_Hz,
            f_250_Hz,
            f_258_Hz,
            f_265_Hz,
            f_272_Hz,
            f_280_Hz,
            f_290_Hz,
            f_300_Hz,
            f_307_Hz,
            f_315_Hz,
            f_325_Hz,
            f_335_Hz,
            f_345_Hz,
            f_355_Hz,
            f_365_Hz,
            f_375_Hz,
            f_387_Hz,
            f_400_Hz,
            f_412_Hz,
            f_425_Hz,
            f_437_Hz,
            f_450_Hz,
            f_462_Hz,
            f_475_Hz,
            f_487_Hz,
            f_500_Hz,
            f_515_Hz,
            f_530_Hz,
            f_545_Hz,
            f_560_Hz,
            f_580_Hz,
            f_600_Hz,
            f_615_Hz,
            f_630_Hz,
            f_650_Hz,
            f_670_Hz,
            f_690_Hz,
            f_710_Hz,
            f_730_Hz,
            f_750_Hz,
            f_775_Hz,
            f_800_Hz,
            f_825_Hz,
            f_850_Hz,
            f_875_Hz,
            f_900_Hz,
            f_925_Hz,
            f_950_Hz,
            f_975_Hz,
            f1000_Hz,
            f1030_Hz,
            f1060_Hz,
            f1090_Hz,
            f1120_Hz,
            f1150_Hz,
            f1180_Hz,
            f1220_Hz,
            f1250_Hz,
            f1280_Hz,
            f1320_Hz,
            f1360_Hz,
            f1400_Hz,
            f1450_Hz,
            f1500_Hz,
            f1550_Hz,
            f1600_Hz,
            f1650_Hz,
            f1700_Hz,
            f1750_Hz,
            f1800_Hz,
            f1850_Hz,
            f1900_Hz,
            f1950_Hz,
            f2000_Hz,
            f2060_Hz,
            f2120_Hz,
            f2180_Hz,
            f2240_Hz,
            f2300_Hz,
            f2360_Hz,
            f2430_Hz,
            f2500_Hz,
            f2580_Hz,
            f2650_Hz,
            f2720_Hz,
            f2800_Hz,
            f2900_Hz,
            f3000_Hz,
            f3070_Hz,
            f3150_Hz,
            f3250_Hz,
            f3350_Hz,
            f3450_Hz,
            f3550_Hz,
            f3650_Hz,
            f3750_Hz,
            f3870_Hz,
            f4000_Hz,
            f4120_Hz,
            f4250_Hz,
            f4370_Hz,
            f4500_Hz,
            f4620_Hz,
            f4750_Hz,
            f4870_Hz,
            f5000_Hz,
            f5150_Hz,
            f5300_Hz,
            f5450_Hz,
            f5600_Hz,
            f5800_Hz,
            f6000_Hz,
            f6150_Hz,
            f6300_Hz,
            f6500_Hz,
            f6700_Hz,
            f6900_Hz,
            f7100_Hz,
            f7300_Hz,
            f7500_Hz,
            f7750_Hz,
            f8000_Hz,
            f8250_Hz,
            f8500_Hz,
            f8750_Hz,
            f9000_Hz,
            f9250_Hz,
            f9500_Hz,
            f9750_Hz,
            f10000_Hz
        }

        /// <summary>
        /// 1/25 octave frequency shifted down half a frequency.
        /// </summary>
        public enum R161Cross
        {
            /// <summary>
            /// There are 162 members with values 0 to 161; the extra one gives the top edge of the
            /// last point. f__99_Hz sits below the lowest point (100) and f10149Hz above the
            /// highest (10000). Each of the others lies between the two points it separates, such
            /// as f_101_Hz between 100 and 103.
            /// </summary>
            f__99_Hz ,
            f_101_Hz ,
            f_104_Hz ,
            f_107_Hz ,
            f_110_Hz ,
            f_113_Hz ,
            f_116_Hz ,
            f_120_Hz ,
            f_123_Hz ,
            f_126_Hz ,
            f_130_Hz ,
            f_134_Hz ,
            f_138_Hz ,
            f_142_Hz ,
            f_147_Hz ,
            f_152_Hz ,
            f_157_Hz ,
            f_162_Hz ,
            f_167_Hz ,
            f_172_Hz ,
            f_177_Hz ,
            f_182_Hz ,
            f_187_Hz ,
            f_192_Hz ,
            f_197_Hz ,
            f_203_Hz ,
            f_209_Hz ,
            f_215_Hz ,
            f_221_Hz ,
            f_227_Hz ,
            f_233_Hz ,
            f_239_Hz ,
            f_246_Hz ,
            f_254_Hz ,
            f_261_Hz ,
            f_268_Hz ,
            f_276_Hz ,
            f_285_Hz ,
            f_295_Hz ,
            f_303_Hz ,
            f_311_Hz ,
            f_320_Hz ,
            f_330_Hz ,
            f_340_Hz ,
            f_350_Hz ,
            f_360_Hz ,
            f_370_Hz ,
            f_381_Hz ,
            f_393_Hz ,
            f_406_Hz ,
            f_418_Hz ,
            f_431_Hz ,
            f_443_Hz ,
            f_456_Hz ,
            f_468_Hz ,
            f_481_Hz ,
            f_493_Hz ,
            f_507_Hz ,
            f_522_Hz ,
            f_537_Hz ,
            f_552_Hz ,
            f_570_Hz ,
            f_590_Hz ,
            f_607_Hz ,
            f_622_Hz ,
            f_640_Hz ,
            f_660_Hz ,
            f_680_Hz ,
            f_700_Hz ,
            f_720_Hz ,
            f_740_Hz ,
            f_762_Hz ,
            f_787_Hz ,
            f_812_Hz ,
            f_837_Hz ,
            f_862_Hz ,
            f_887_Hz ,
            f_912_Hz ,
            f_937_Hz ,
            f_962_Hz ,
            f_987_Hz ,
            f1015_Hz ,
            f1045_Hz ,
            f1075_Hz ,
            f1105_Hz ,
            f1135_Hz ,
            f1165_Hz ,
            f1200_Hz ,
            f1235_Hz ,
            f1265_Hz ,
            f1300_Hz ,
            f1340_Hz ,
            f1380_Hz ,
            f1425_Hz ,
            f1475_Hz ,
            f1525_Hz ,
            f1575_Hz ,
            f1625_Hz ,
            f1675_Hz ,
            f1725_Hz ,
            f1775_Hz ,
            f1825_Hz ,
            f1875_Hz ,
            f1925_Hz ,
            f1975_Hz ,
            f2030_Hz ,
            f2090_Hz ,
            f2150_Hz ,
            f2210_Hz ,
            f2270_Hz ,
            f2330_Hz ,
            f2395_Hz ,
            f2465_Hz ,
            f2540_Hz ,
            f2615_Hz ,
            f2685_Hz ,
            f2760_Hz ,
            f2850_Hz ,
            f2950_Hz ,
            f3035_Hz ,
            f3110_Hz ,
            f3200_Hz ,
            f3300_Hz ,
            f3400_Hz ,
            f3500_Hz ,
            f3600_Hz ,
            f3700_Hz ,
            f3810_Hz ,
            f3934_Hz ,
            f4060_Hz ,
            f4184_Hz ,
            f4310_Hz ,
            f4435_Hz ,
            f4560_Hz ,
            f4685_Hz ,
            f4810_Hz ,
            f4935_Hz ,
            f5074_Hz ,
            f5224_Hz ,
            f5374_Hz ,
            f5524_Hz ,
            f5699_Hz ,
            f5899_Hz ,
            f6075_Hz ,
            f6225_Hz ,
            f6399_Hz ,
            f6599_Hz ,
            f6799_Hz ,
            f6999_Hz ,
            f7199_Hz ,
            f7399_Hz ,
            f7624_Hz ,
            f7874_Hz ,
            f8124_Hz ,
            f8374_Hz ,
            f8624_Hz ,
            f8874_Hz ,
            f9124_Hz ,
            f9374_Hz ,
            f9624_Hz ,
            f9874_Hz ,
            f10149Hz,
        }
        #endregion

        #region R21

        /// <summary>
        /// 1/21 octave frequency values corresponding to each point. 
        /// <para />
        /// Only frequencies used for G&amp;B are included.
        /// </summary>
        public static Dictionary<R21, int> r21Values = new Dictionary<R21, int>
        {
            {R21.f_100_Hz, 100},
            {R21.f_125_Hz, 125},
            {R21.f_160_Hz, 160},
            {R21.f_200_Hz, 200},
            {R21.f_250_Hz, 250},
            {R21.f_315_Hz, 315},
            {R21.f_400_Hz, 400},
            {R21.f_500_Hz, 500},
            {R21.f_630_Hz, 630},
            {R21.f_800_Hz, 800},
            {R21.f1000_Hz, 1000},
            {R21.f1250_Hz, 1250},
            {R21.f1600_Hz, 1600},
            {R21.f2000_Hz, 2000},
            {R21.f2500_Hz, 2500},
            {R21.f3150_Hz, 3150},
            {R21.f4000_Hz, 4000},
            {R21.f5000_Hz, 5000},
            {R21.f6300_Hz, 6300},
            {R21.f8000_Hz, 8000},
            {R21.f10000_Hz, 10000}
        };

        /// <summary>
        /// The 22 band edges of the 21-point grid, from 88 to 11180. Like r161CrossValues, it must
        /// be declared before r21CrossFrequencies, which reads it through CrossValue while being
        /// built.
        /// </summary>
        private static Dictionary<R21Cross, int> r21CrossValues = new Dictionary<R21Cross, int>
        {
            {R21Cross.f_88_Hz,88},
            {R21Cross.f_111_Hz,111},
            {R21Cross.f_141_Hz,141},
            {R21Cross.f_178_Hz,178},
            {R21Cross.f_223_Hz,223},
            {R21Cross.f_280_Hz,280},
            {R21Cross.f_354_Hz,354},
            {R21Cross.f_447_Hz,447},
            {R21Cross.f_561_Hz,561},
            {R21Cross.f_709_Hz,709},
            {R21Cross.f_894_Hz,894},
            {R21Cross.f_1118_Hz,1118},
            {R21Cross.f_1414_Hz,1414},
            {R21Cross.f_1788_Hz,1788},
            {R21Cross.f_2236_Hz,2236},
            {R21Cross.f_2806_Hz,2806},
            {R21Cross.f_3549_Hz,3549},
            {R21Cross.f_4472_Hz,4472},
            {R21Cross.f_5612_Hz,5612},
            {R21Cross.f_7099_Hz,7099},
            {R21Cross.f_8944_Hz,8944},
            {R21Cross.f_11180_Hz,11180}
        };

        /// <summary>
        /// Point i of R21 takes cross points i and i + 1: f_100_Hz spans 88 to 111, f1000_Hz spans
        /// 894 to 1118 and f10000_Hz spans 8944 to 11180. Each inner edge is within one hertz of
        /// the geometric mean of its two neighbors. For example, 894 sits against √(800 × 1000) ≈
        /// 894.4, and 1118 against √(1000 × 1250) ≈ 1118.0.
        /// </summary>
        private static Dictionary<R21, CrossFrequencies<R21Cross>> r21CrossFrequencies = new Dictionary<R21, CrossFrequencies<R21Cross>>
        {
            { R21.f_100_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_88_Hz, R21Cross.f_111_Hz)},
            { R21.f_125_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_111_Hz, R21Cross.f_141_Hz)},
            { R21.f_160_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_141_Hz, R21Cross.f_178_Hz)},
            { R21.f_200_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_178_Hz, R21Cross.f_223_Hz)},
            { R21.f_250_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_223_Hz, R21Cross.f_280_Hz)},
            { R21.f_315_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_280_Hz, R21Cross.f_354_Hz)},
            { R21.f_400_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_354_Hz, R21Cross.f_447_Hz)},
            { R21.f_500_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_447_Hz, R21Cross.f_561_Hz)},
            { R21.f_630_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_561_Hz, R21Cross.f_709_Hz)},
            { R21.f_800_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_709_Hz, R21Cross.f_894_Hz)},
            { R21.f1000_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_894_Hz, R21Cross.f_1118_Hz)},
            { R21.f1250_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_1118_Hz, R21Cross.f_1414_Hz)},
            { R21.f1600_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_1414_Hz, R21Cross.f_1788_Hz)},
            { R21.f2000_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_1788_Hz, R21Cross.f_2236_Hz)},
            { R21.f2500_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_2236_Hz, R21Cross.f_2806_Hz)},
            { R21.f3150_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_2806_Hz, R21Cross.f_3549_Hz)},
            { R21.f4000_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_3549_Hz, R21Cross.f_4472_Hz)},
            { R21.f5000_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_4472_Hz, R21Cross.f_5612_Hz)},
            { R21.f6300_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_5612_Hz, R21Cross.f_7099_Hz)},
            { R21.f8000_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_7099_Hz, R21Cross.f_8944_Hz)},
            { R21.f10000_Hz, new CrossFrequencies<R21Cross>(R21Cross.f_8944_Hz, R21Cross.f_11180_Hz)}
        };

        /// <summary>Returns frequency value corresponding to point</summary>
        public static int R21toFrequency(R21 enumvalue)
        {
            // R21toFrequency(R21.f2500_Hz) returns 2500. A value cast from an int outside 0 to 20
            // throws ArgumentException.
            if (r21Values.ContainsKey(enumvalue))
            {
                return r21Values[enumvalue];
            }
            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue);
        }

        /// <summary>Returns frequency value corresponding to cross point</summary>
        public static int R21Cross2Frequency(R21Cross enumvalue)
        {
            // R21Cross2Frequency(R21Cross.f_11180_Hz) returns 11180, the top edge of the 10000 Hz
            // band. A key with no entry gives ArgumentException, not the KeyNotFoundException of
            // the private CrossValue.
            if (r21CrossValues.ContainsKey(enumvalue))
            {
                return r21CrossValues[enumvalue];
            }
            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue);
        }

        /// <summary>Returns the cross frequencies for a given point</summary>
        public static ICrossFrequencies R21toCrossFrequencies(R21 enumvalue)
        {
            // Returns the shared pair from r21CrossFrequencies;
            // R21toCrossFrequencies(R21.f_100_Hz) has First 88 and Last 111.
            if (r21CrossFrequencies.ContainsKey(enumvalue))
            {
                return r21CrossFrequencies[enumvalue];
            }
            throw new ArgumentException("No cross frequencies defined for enumvalue = " + enumvalue);
        }

        /// <summary>
        /// 1/21 octave frequency
        /// </summary>
        public enum R21
        {
            /// <summary>
            /// Values run 0 to 20 by position, 21 members in all, matching cR21_Count and
            /// R2Length(Resolution.R21). Position is what pairs a point with cross points i and i +
            /// 1.
            /// </summary>
            f_100_Hz,
            f_125_Hz,
            f_160_Hz,
            f_200_Hz,
            f_250_Hz,
            f_315_Hz,
            f_400_Hz,
            f_500_Hz,
            f_630_Hz,
            f_800_Hz,
            f1000_Hz,
            f1250_Hz,
            f1600_Hz,
            f2000_Hz,
            f2500_Hz,
            f3150_Hz,
            f4000_Hz,
            f5000_Hz,
            f6300_Hz,
            f8000_Hz,
            f10000_Hz
        }

        /// <summary>
        /// 1/21 octave frequency shifted half a frequency down
        /// </summary>
        public enum R21Cross
        {
            /// <summary>
            /// There are 22 members with values 0 to 21. f_88_Hz lies below the lowest point,
            /// f_11180_Hz above the highest, and each other member between the two points it
            /// separates.
            /// </summary>
            f_88_Hz,
            f_111_Hz,
            f_141_Hz,
            f_178_Hz,
            f_223_Hz,
            f_280_Hz,
            f_354_Hz,
            f_447_Hz,
            f_561_Hz,
            f_709_Hz,
            f_894_Hz,
            f_1118_Hz,
            f_1414_Hz,
            f_1788_Hz,
            f_2236_Hz,
            f_2806_Hz,
            f_3549_Hz,
            f_4472_Hz,
            f_5612_Hz,
            f_7099_Hz,
            f_8944_Hz,
            f_11180_Hz
        }
        #endregion

        #region R24.5

        /// <summary>
        /// 1/24 octave frequency values corresponding to each point. 
        /// <para />
        /// Only frequencies used for G&amp;B are included.
        /// </summary>
        public static Dictionary<R24, int> r24Values = new Dictionary<R24, int>
        {
            {R24.f_125_Hz, 125},
            {R24.f_160_Hz, 160},
            {R24.f_200_Hz, 200},
            {R24.f_250_Hz, 250},
            {R24.f_315_Hz, 315},
            {R24.f_400_Hz, 400},
            {R24.f_500_Hz, 500},
            {R24.f_750_Hz, 750},
            {R24.f_630_Hz, 630},
            {R24.f_800_Hz, 800},
            {R24.f1000_Hz, 1000},
            {R24.f1250_Hz, 1250},
            {R24.f1500_Hz, 1500},
            {R24.f1600_Hz, 1600},
            {R24.f2000_Hz, 2000},
            {R24.f2500_Hz, 2500},
            {R24.f3150_Hz, 3150},
             {R24.f3000_Hz, 3000},
            {R24.f4000_Hz, 4000},
            {R24.f5000_Hz, 5000},
            {R24.f6000_Hz, 6000},
            {R24.f6300_Hz, 6300},
            {R24.f8000_Hz, 8000},
            {R24.f10000_Hz, 10000}
        };

        /// <summary>Returns frequency value corresponding to point</summary>
        public static int R24toFrequency(R24 enumvalue)
        {
            // This is the only lookup that reads the 24-point data. R24 has no Resolution member
            // and no resolutionTypes entry, and Rx2Frequency and GetFrequencies don't accept it.
            // R24toFrequency(R24.f_750_Hz) returns 750.
            if (r24Values.ContainsKey(enumvalue))
            {
                return r24Values[enumvalue];
            }
            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue);
        }

        /// <summary>
        /// 1/24 octave frequency
        /// </summary>
        public enum R24
        {
            /// <summary>
            /// Declaration order gives f_630_Hz the value 7 and f_750_Hz 8, and puts f3000_Hz at 16
            /// ahead of f3150_Hz at 17. r24Values, by contrast, lists 750 before 630 and 3150
            /// before 3000. Lookups by key are unaffected; only code that enumerates r24Values sees
            /// the listed order.
            /// </summary>
            f_125_Hz,
            f_160_Hz,
            f_200_Hz,
            f_250_Hz,
            f_315_Hz,
            f_400_Hz,
            f_500_Hz,
            f_630_Hz,
            f_750_Hz,
            f_800_Hz,
            f1000_Hz,
            f1250_Hz,
            f1500_Hz,
            f1600_Hz,
            f2000_Hz,
            f2500_Hz,
            f3000_Hz,
            f3150_Hz,
            f4000_Hz,
            f5000_Hz,
            f6000_Hz,
            f6300_Hz,
            f8000_Hz,
            f10000_Hz
        }
        #endregion
    }
}
