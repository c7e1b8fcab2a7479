/*
 * Maps four fixed frequency series (the R11, R21, R24 and R161 enums) to integer frequencies in
 * Hz, using one static dictionary per series. Each enum member's underlying value is only its
 * zero-based position in the series; the frequency itself comes solely from the matching
 * dictionary. The XtoFrequency methods look an enum value up in its dictionary and throw
 * ArgumentException when it is not a key. FrequencytoR161 goes the other way for the finest
 * series, searching the R161 dictionary's values for an exact integer match. All these frequencies
 * lie between 100 and 10000 Hz, inside the range that CurveHelpers.GetLevel accepts, so they can
 * be passed to it directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter
{
    /// <summary>
    /// Lists the frequency series and their frequencies in Hz
    /// </summary>
    public class CurveTypes
    {




        /// <summary>
        /// Eleven members numbered 0 to 10, from 125 Hz to 8000 Hz. The numbers are indices, not
        /// frequencies, so casting a member to int gives its position, e.g. (int)R11.f1000_Hz is 4,
        /// not 1000.
        /// </summary>
        public enum R11 : int
        {
            /// <summary>
            /// The identifier spells the frequency, but only r11Values says that this member means
            /// 125 Hz; renaming the member does not change the mapping.
            /// </summary>
            f_125_Hz = 0,
            f_250_Hz = 1,
            f_500_Hz = 2,
            f_750_Hz = 3,
            f1000_Hz = 4,
            f1500_Hz = 5,
            f2000_Hz = 6,
            f3000_Hz = 7,
            f4000_Hz = 8,
            f6000_Hz = 9,
            f8000_Hz = 10
        }
        /// <summary>
        /// Turns an R11 member into Hz through r11Values, e.g. R11.f_750_Hz gives 750.
        /// </summary>
        public static int R11toFrequency(R11 enumvalue)
        {



            // An enum variable can hold any int, so a value cast from outside the defined members,
            // such as (R11)42, is not a key and reaches the throw below instead of producing a
            // frequency.
            if (r11Values.ContainsKey(enumvalue))
            {
                return r11Values[enumvalue];
            }

            // The message holds the enum's ToString, which for an undefined value is just the
            // number, e.g. "42".
            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue.ToString());

        }

        /// <summary>
        /// Twenty-one members numbered 0 to 20, running from 100 Hz to 10000 Hz. From 125 Hz upward
        /// its frequencies also appear in R24.
        /// </summary>
        public enum R21 : int
        {
            /// <summary>
            /// Index 0 here is 100 Hz, while index 0 of R11 and R24 is 125 Hz, so the same
            /// underlying int means different frequencies in different series and values must not
            /// be cast from one enum to another.
            /// </summary>
            f_100_Hz = 0,
            f_125_Hz = 1,
            f_160_Hz = 2,
            f_200_Hz = 3,
            f_250_Hz = 4,
            f_315_Hz = 5,
            f_400_Hz = 6,
            f_500_Hz = 7,
            f_630_Hz = 8,
            f_800_Hz = 9,
            f1000_Hz = 10,
            f1250_Hz = 11,
            f1600_Hz = 12,
            f2000_Hz = 13,
            f2500_Hz = 14,
            f3150_Hz = 15,
            f4000_Hz = 16,
            f5000_Hz = 17,
            f6300_Hz = 18,
            f8000_Hz = 19,
            f10000_Hz = 20
        }
        /// <summary>
        /// Same lookup as R11toFrequency but against r21Values, e.g. R21.f1000_Hz (index 10) gives
        /// 1000, and an undefined cast value throws ArgumentException.
        /// </summary>
        public static int R21toFrequency(R21 enumvalue)
        {


            if (r21Values.ContainsKey(enumvalue))
            {
                return r21Values[enumvalue];
            }

            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue.ToString());

        }

        /// <summary>
        /// Twenty-four members numbered 0 to 23. The set is R21 without 100 Hz (20 frequencies)
        /// plus the 750, 1500, 3000 and 6000 Hz points of R11, so it holds every R11 frequency and
        /// every R21 frequency from 125 Hz up, in ascending order.
        /// </summary>
        public enum R24 : int
        {
            /// <summary>
            /// Index order follows ascending frequency, so comparing two R24 members by their int
            /// values also orders them by Hz.
            /// </summary>
            f_125_Hz = 0,
            f_160_Hz = 1,
            f_200_Hz = 2,
            f_250_Hz = 3,
            f_315_Hz = 4,
            f_400_Hz = 5,
            f_500_Hz = 6,
            f_630_Hz = 7,
            /// <summary>
            /// 750 Hz sits between 630 and 800 Hz here, which shifts every later index: f1000_Hz is
            /// 10 in R24 and also 10 in R21 only because R24 drops 100 Hz and adds 750 Hz before
            /// it.
            /// </summary>
            f_750_Hz = 8,
            f_800_Hz = 9,
            f1000_Hz = 10,
            f1250_Hz = 11,
            f1500_Hz = 12,
            f1600_Hz = 13,
            f2000_Hz = 14,
            f2500_Hz = 15,
            f3000_Hz = 16,
            f3150_Hz = 17,
            f4000_Hz = 18,
            f5000_Hz = 19,
            f6000_Hz = 20,
            f6300_Hz = 21,
            f8000_Hz = 22,
            f10000_Hz = 23
        }
        /// <summary>
        /// Looks the member up in r24Values, e.g. R24.f3150_Hz (index 17) gives 3150, and throws
        /// ArgumentException for a value that is not a key.
        /// </summary>
        public static int R24toFrequency(R24 enumvalue)
        {

            if (r24Values.ContainsKey(enumvalue))
            {
                return r24Values[enumvalue];
            }

            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue.ToString());

        }

        /// <summary>
        /// 161 members numbered 0 to 160, running from 100 Hz to 10000 Hz in small steps that
        /// include every frequency of the other three series. It is the only series with a reverse
        /// lookup.
        /// </summary>
        public enum R161 : int
        {
            /// <summary>
            /// Here the int value equals the member's position, e.g. f1000_Hz is 80, so R161
            /// positions cannot be converted to Hz by arithmetic and always go through r161Values.
            /// </summary>
            f_100_Hz = 0,
            f_103_Hz = 1,
            f_106_Hz = 2,
            f_109_Hz = 3,
            f_112_Hz = 4,
            f_115_Hz = 5,
            f_118_Hz = 6,
            f_122_Hz = 7,
            f_125_Hz = 8,
            f_128_Hz = 9,
            f_132_Hz = 10,
            f_136_Hz = 11,
            f_140_Hz = 12,
            f_145_Hz = 13,
            f_150_Hz = 14,
            f_155_Hz = 15,
            f_160_Hz = 16,
            f_165_Hz = 17,
            f_170_Hz = 18,
            f_175_Hz = 19,
            f_180_Hz = 20,
            f_185_Hz = 21,
            f_190_Hz = 22,
            f_195_Hz = 23,
            f_200_Hz = 24,
            f_206_Hz = 25,
            f_212_Hz = 26,
            f_218_Hz = 27,
            f_224_Hz = 28,
            f_230_Hz = 29,
            f_236_Hz = 30,
            f_243_Hz = 31,
            f_250_Hz = 32,
            f_258_Hz = 33,
            f_265_Hz = 34,
            f_272_Hz = 35,
            f_280_Hz = 36,
            f_290_Hz = 37,
            f_300_Hz = 38,
            f_307_Hz = 39,
            f_315_Hz = 40,
            f_325_Hz = 41,
            f_335_Hz = 42,
            f_345_Hz = 43,
            f_355_Hz = 44,
            f_365_Hz = 45,
            f_375_Hz = 46,
            f_387_Hz = 47,
            f_400_Hz = 48,
            f_412_Hz = 49,
            f_425_Hz = 50,
            f_437_Hz = 51,
            f_450_Hz = 52,
            f_462_Hz = 53,
            f_475_Hz = 54,
            f_487_Hz = 55,
            f_500_Hz = 56,
            f_515_Hz = 57,
            f_530_Hz = 58,
            f_545_Hz = 59,
            f_560_Hz = 60,
            f_580_Hz = 61,
            f_600_Hz = 62,
            f_615_Hz = 63,
            f_630_Hz = 64,
            f_650_Hz = 65,
            f_670_Hz = 66,
            f_690_Hz = 67,
            f_710_Hz = 68,
            f_730_Hz = 69,
            f_750_Hz = 70,
            f_775_Hz = 71,
            f_800_Hz = 72,
            f_825_Hz = 73,
            f_850_Hz = 74,
            f_875_Hz = 75,
            f_900_Hz = 76,
            f_925_Hz = 77,
            f_950_Hz = 78,
            f_975_Hz = 79,
            f1000_Hz = 80,
            f1030_Hz = 81,
            f1060_Hz = 82,
            f1090_Hz = 83,
            f1120_Hz = 84,
            f1150_Hz = 85,
            f1180_Hz = 86,
            f1220_Hz = 87,
            f1250_Hz = 88,
            f1280_Hz = 89,
            f1320_Hz = 90,
            f1360_Hz = 91,
            f1400_Hz = 92,
            f1450_Hz = 93,
            f1500_Hz = 94,
            f1550_Hz = 95,
            f1600_Hz = 96,
            f1650_Hz = 97,
            f1700_Hz = 98,
            f1750_Hz = 99,
            f1800_Hz = 100,
            f1850_Hz = 101,
            f1900_Hz = 102,
            f1950_Hz = 103,
            f2000_Hz = 104,
            f2060_Hz = 105,
            f2120_Hz = 106,
            f2180_Hz = 107,
            f2240_Hz = 108,
            f2300_Hz = 109,
            f2360_Hz = 110,
            f2430_Hz = 111,
            f2500_Hz = 112,
            f2580_Hz = 113,
            f2650_Hz = 114,
            f2720_Hz = 115,
            f2800_Hz = 116,
            f2900_Hz = 117,
            f3000_Hz = 118,
            f3070_Hz = 119,
            f3150_Hz = 120,
            f3250_Hz = 121,
            f3350_Hz = 122,
            f3450_Hz = 123,
            f3550_Hz = 124,
            f3650_Hz = 125,
            f3750_Hz = 126,
            f3870_Hz = 127,
            f4000_Hz = 128,
            f4120_Hz = 129,
            f4250_Hz = 130,
            f4370_Hz = 131,
            f4500_Hz = 132,
            f4620_Hz = 133,
            f4750_Hz = 134,
            f4870_Hz = 135,
            f5000_Hz = 136,
            f5150_Hz = 137,
            f5300_Hz = 138,
            f5450_Hz = 139,
            f5600_Hz = 140,
            f5800_Hz = 141,
            f6000_Hz = 142,
            f6150_Hz = 143,
            f6300_Hz = 144,
            f6500_Hz = 145,
            f6700_Hz = 146,
            f6900_Hz = 147,
            f7100_Hz = 148,
            f7300_Hz = 149,
            f7500_Hz = 150,
            f7750_Hz = 151,
            f8000_Hz = 152,
            f8250_Hz = 153,
            f8500_Hz = 154,
            f8750_Hz = 155,
            f9000_Hz = 156,
            f9250_Hz = 157,
            f9500_Hz = 158,
            f9750_Hz = 159,
            f10000_Hz = 160
        }
        /// <summary>
        /// Looks the member up in r161Values, e.g. R161.f1030_Hz gives 1030, and throws
        /// ArgumentException for a value that is not a key.
        /// </summary>
        public static int R161toFrequency(R161 enumvalue)
        {

            if (r161Values.ContainsKey(enumvalue))
            {
                return r161Values[enumvalue];
            }

            throw new ArgumentException("No frequency defined for enumvalue = " + enumvalue.ToString());

        }

        /// <summary>
        /// Reverse of R161toFrequency and the only frequency-to-enum conversion here. The frequency
        /// must match a table value exactly: 1030 gives R161.f1030_Hz, but 1010 lies between two
        /// entries and throws instead of being rounded to a neighbour.
        /// </summary>
        public static R161 FrequencytoR161(int frequency)
        {

            // ContainsValue scans all values, so a hit costs two passes over the dictionary (this
            // check and the loop below), and a miss costs one pass before the throw.
            if (r161Values.ContainsValue(frequency))
            {
                // Returns the key of the first entry whose value matches; with the table as
                // written each frequency appears once, so there is only one candidate.
                foreach (var item in r161Values)
                {
                    if (item.Value == frequency)
                    {
                        return item.Key;
                    }
                }

                // Reached only if ContainsValue found the frequency but the loop did not; in a
                // debug build the assert fires, and in every build execution then falls through to
                // the throw below.
                Debug.Assert(false, "should never occur");
            }

            // Also reached for zero, negative or above-10000 frequencies, since none of these
            // appear as table values.
            throw new ArgumentException("No enum defined for frequency = " + frequency.ToString());

        }




        /// <summary>
        /// Frequencies in Hz for R11, in ascending order. The field is public and not readonly, so
        /// a caller that adds, removes or overwrites entries changes what R11toFrequency returns
        /// for the whole process.
        /// </summary>
        public static Dictionary<R11, int> r11Values = new Dictionary<R11, int>
        {
            {R11.f_125_Hz,125},
            {R11.f_250_Hz,250},
            {R11.f_500_Hz,500},
            {R11.f_750_Hz,750},
            {R11.f1000_Hz,1000},
            {R11.f1500_Hz,1500},
            {R11.f2000_Hz,2000},
            {R11.f3000_Hz,3000},
            {R11.f4000_Hz,4000},
            {R11.f6000_Hz,6000},
            {R11.f8000_Hz,8000}
        };


        /// <summary>
        /// Frequencies in Hz for R21, one entry per member from 100 Hz to 10000 Hz. Read by
        /// R21toFrequency; as a public mutable static, it can be changed by callers at run time.
        /// </summary>
        public static Dictionary<R21, int> r21Values = new Dictionary<R21, int>
        {
            {R21.f_100_Hz,	100},
            {R21.f_125_Hz,	125},
            {R21.f_160_Hz,	160},
            {R21.f_200_Hz,	200},
            {R21.f_250_Hz,	250},
            {R21.f_315_Hz,	315},
            {R21.f_400_Hz,	400},
            {R21.f_500_Hz,	500},
            {R21.f_630_Hz,	630},
            {R21.f_800_Hz,	800},
            {R21.f1000_Hz,	1000},
            {R21.f1250_Hz,	1250},
            {R21.f1600_Hz,	1600},
            {R21.f2000_Hz,	2000},
            {R21.f2500_Hz,	2500},
            {R21.f3150_Hz,	3150},
            {R21.f4000_Hz,	4000},
            {R21.f5000_Hz,	5000},
            {R21.f6300_Hz,	6300},
            {R21.f8000_Hz,	8000},
            {R21.f10000_Hz,	10000}
        };

        /// <summary>
        /// Frequencies in Hz for R24, ordered like the enum so that R24's 750, 1500, 3000 and 6000
        /// Hz entries sit among the R21 frequencies. Read by R24toFrequency.
        /// </summary>
        public static Dictionary<R24, int> r24Values = new Dictionary<R24, int>
        {
            {R24.f_125_Hz,		125},
            {R24.f_160_Hz,		160},
            {R24.f_200_Hz,		200},
            {R24.f_250_Hz,		250},
            {R24.f_315_Hz,		315},
            {R24.f_400_Hz,		400},
            {R24.f_500_Hz,		500},
            {R24.f_630_Hz,		630},
            {R24.f_750_Hz,		750},
            {R24.f_800_Hz,		800},
            {R24.f1000_Hz,		1000},
            {R24.f1250_Hz,		1250},
            {R24.f1500_Hz,		1500},
            {R24.f1600_Hz,		1600},
            {R24.f2000_Hz,		2000},
            {R24.f2500_Hz,		2500},
            {R24.f3000_Hz,		3000},
            {R24.f3150_Hz,		3150},
            {R24.f4000_Hz,		4000},
            {R24.f5000_Hz,		5000},
            {R24.f6000_Hz,		6000},
            {R24.f6300_Hz,		6300},
            {R24.f8000_Hz,		8000},
            {R24.f10000_Hz ,	10000}
        };

        /// <summary>
        /// Frequencies in Hz for R161, used in both directions: R161toFrequency reads it by key and
        /// FrequencytoR161 searches its values. Adding an entry whose value repeats an existing
        /// frequency would leave FrequencytoR161 returning only the key that enumeration meets
        /// first.
        /// </summary>
        public static Dictionary<R161, int> r161Values = new Dictionary<R161, int>
        {
            {R161.f_100_Hz   ,  	100},
            {R161.f_103_Hz   ,  	103},
            {R161.f_106_Hz   ,  	106},
            {R161.f_109_Hz   ,  	109},
            {R161.f_112_Hz   ,  	112},
            {R161.f_115_Hz   ,  	115},
            {R161.f_118_Hz   ,  	118},
            {R161.f_122_Hz   ,  	122},
            {R161.f_125_Hz   ,  	125},
            {R161.f_128_Hz   ,  	128},
            {R161.f_132_Hz   ,  	132},
            {R161.f_136_Hz   ,  	136},
            {R161.f_140_Hz   ,  	140},
            {R161.f_145_Hz   ,  	145},
            {R161.f_150_Hz   ,  	150},
            {R161.f_155_Hz   ,  	155},
            {R161.f_160_Hz   ,  	160},
            {R161.f_165_Hz   ,  	165},
            {R161.f_170_Hz   ,  	170},
            {R161.f_175_Hz   ,  	175},
            {R161.f_180_Hz   ,  	180},
            {R161.f_185_Hz   ,  	185},
            {R161.f_190_Hz   ,  	190},
            {R161.f_195_Hz   ,  	195},
            {R161.f_200_Hz   ,  	200},
            {R161.f_206_Hz   ,  	206},
            {R161.f_212_Hz   ,  	212},
            {R161.f_218_Hz   ,  	218},
            {R161.f_224_Hz   ,  	224},
            {R161.f_230_Hz   ,  	230},
            {R161.f_236_Hz   ,  	236},
            {R161.f_243_Hz   ,  	243},
            {R161.f_250_Hz   ,  	250},
            {R161.f_258_Hz   ,  	258},
            {R161.f_265_Hz   ,  	265},
            {R161.f_272_Hz   ,  	272},
            {R161.f_280_Hz   ,  	280},
            {R161.f_290_Hz   ,  	290},
            {R161.f_300_Hz   ,  	300},
            {R161.f_307_Hz   ,  	307},
            {R161.f_315_Hz   ,  	315},
            {R161.f_325_Hz   ,  	325},
            {R161.f_335_Hz   ,  	335},
            {R161.f_345_Hz   ,  	345},
            {R161.f_355_Hz   ,  	355},
            {R161.f_365_Hz   ,  	365},
            {R161.f_375_Hz   ,  	375},
            {R161.f_387_Hz   ,  	387},
            {R161.f_400_Hz   ,  	400},
            {R161.f_412_Hz   ,  	412},
            {R161.f_425_Hz   ,  	425},
            {R161.f_437_Hz   ,  	437},
            {R161.f_450_Hz   ,  	450},
            {R161.f_462_Hz   ,  	462},
            {R161.f_475_Hz   ,  	475},
            {R161.f_487_Hz   ,  	487},
            {R161.f_500_Hz   ,  	500},
            {R161.f_515_Hz   ,  	515},
            {R161.f_530_Hz   ,  	530},
            {R161.f_545_Hz   ,  	545},
            {R161.f_560_Hz   ,  	560},
            {R161.f_580_Hz   ,  	580},
            {R161.f_600_Hz   ,  	600},
            {R161.f_615_Hz   ,  	615},
            {R161.f_630_Hz   ,  	630},
            {R161.f_650_Hz   ,  	650},
            {R161.f_670_Hz   ,  	670},
            {R161.f_690_Hz   ,  	690},
            {R161.f_710_Hz   ,  	710},
            {R161.f_730_Hz   ,  	730},
            {R161.f_750_Hz   ,  	750},
            {R161.f_775_Hz   ,  	775},
            {R161.f_800_Hz   ,  	800},
            {R161.f_825_Hz   ,  	825},
            {R161.f_850_Hz   ,  	850},
            {R161.f_875_Hz   ,  	875},
            {R161.f_900_Hz   ,  	900},
            {R161.f_925_Hz   ,  	925},
            {R161.f_950_Hz   ,  	950},
            {R161.f_975_Hz   ,  	975},
            {R161.f1000_Hz   ,  	1000},
            {R161.f1030_Hz   ,  	1030},
            {R161.f1060_Hz   ,  	1060},
            {R161.f1090_Hz   ,  	1090},
            {R161.f1120_Hz   ,  	1120},
            {R161.f1150_Hz   ,  	1150},
            {R161.f1180_Hz   ,  	1180},
            {R161.f1220_Hz   ,  	1220},
            {R161.f1250_Hz   ,  	1250},
            {R161.f1280_Hz   ,  	1280},
            {R161.f1320_Hz   ,  	1320},
            {R161.f1360_Hz   ,  	1360},
            {R161.f1400_Hz   ,  	1400},
            {R161.f1450_Hz   ,	    1450},
            {R161.f1500_Hz   ,  	1500},
            {R161.f1550_Hz   ,  	1550},
            {R161.f1600_Hz   ,  	1600},
            {R161.f1650_Hz   ,  	1650},
            {R161.f1700_Hz   ,  	1700},
            {R161.f1750_Hz   ,	    1750},
            {R161.f1800_Hz   ,	    1800},
            {R161.f1850_Hz   ,	    1850},
            {R161.f1900_Hz   ,	    1900},
            {R161.f1950_Hz   ,	    1950},
            {R161.f2000_Hz   ,	    2000},
            {R161.f2060_Hz   ,	    2060},
            {R161.f2120_Hz   ,	    2120},
            {R161.f2180_Hz   ,	    2180},
            {R161.f2240_Hz   ,	    2240},
            {R161.f2300_Hz   ,	    2300},
            {R161.f2360_Hz   ,	    2360},
            {R161.f2430_Hz   ,	    2430},
            {R161.f2500_Hz   ,	    2500},
            {R161.f2580_Hz   ,	    2580},
            {R161.f2650_Hz   ,	    2650},
            {R161.f2720_Hz   ,	    2720},
            {R161.f2800_Hz   ,	    2800},
            {R161.f2900_Hz   ,	    2900},
            {R161.f3000_Hz   ,	    3000},
            {R161.f3070_Hz   ,	    3070},
            {R161.f3150_Hz   ,	    3150},
            {R161.f3250_Hz   ,	    3250},
            {R161.f3350_Hz   ,	    3350},
            {R161.f3450_Hz   ,	    3450},
            {R161.f3550_Hz   ,	    3550},
            {R161.f3650_Hz   ,  	3650},
            {R161.f3750_Hz   ,  	3750},
            {R161.f3870_Hz   ,  	3870},
            {R161.f4000_Hz   ,  	4000},
            {R161.f4120_Hz   ,  	4120},
            {R161.f4250_Hz   ,  	4250},
            {R161.f4370_Hz   ,  	4370},
            {R161.f4500_Hz   ,	    4500},
            {R161.f4620_Hz   ,  	4620},
            {R161.f4750_Hz   ,  	4750},
            {R161.f4870_Hz   ,  	4870},
            {R161.f5000_Hz   ,  	5000},
            {R161.f5150_Hz   ,  	5150},
            {R161.f5300_Hz   ,  	5300},
            {R161.f5450_Hz   ,  	5450},
            {R161.f5600_Hz   ,  	5600},
            {R161.f5800_Hz   ,  	5800},
            {R161.f6000_Hz   ,  	6000},
            {R161.f6150_Hz   ,  	6150},
            {R161.f6300_Hz   ,  	6300},
            {R161.f6500_Hz   ,  	6500},
            {R161.f6700_Hz   ,  	6700},
            {R161.f6900_Hz   ,  	6900},
            {R161.f7100_Hz   ,  	7100},
            {R161.f7300_Hz   ,  	7300},
            {R161.f7500_Hz   ,  	7500},
            {R161.f7750_Hz   ,  	7750},
            {R161.f8000_Hz   ,  	8000},
            {R161.f8250_Hz   ,  	8250},
            {R161.f8500_Hz   ,  	8500},
            {R161.f8750_Hz   ,  	8750},
            {R161.f9000_Hz   ,  	9000},
            {R161.f9250_Hz   ,  	9250},
            {R161.f9500_Hz   ,  	9500},
            {R161.f9750_Hz   ,  	9750},
            {R161.f10000_Hz   ,	    10000}
        };








    }



}
