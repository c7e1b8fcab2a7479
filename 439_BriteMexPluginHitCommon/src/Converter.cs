/*
 * Converts the driver's enums (test types, preconditions, data types, level ranges, I/O
 * frequencies, points per octave, standards, couplers, batteries) into display strings, plot
 * brushes, numbers, lists and counts, and a few numbers or strings back into enums. The flag-based
 * methods for HiTestTypes share one read-only table, SingleTestTypes, which holds None and the
 * single-bit test values once each. That table lets a combined value be split into its single
 * tests. The methods keep no other state and can be called in any order. For a value they do not
 * map, most throw an ArgumentException or ArgumentOutOfRangeException. A few instead return null,
 * HitDataTypes.None, false or CommonConstants.NotANumber, so callers must check for those results.
 */
namespace BriteMex.Plugin.Hit.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Media;
    using Drivers.AuricalHit;

    /// <summary>
    /// Static helpers, many of them extension methods on the driver enums, so callers can write
    /// value.MinOfRange() or test.ToHitDataTypes().
    /// </summary>
    public static class Converter
    {
        #region AFD_Hit_Constants_Enums

        /// <summary>
        /// Joins the enum names (not the localized texts) of every Preconditions member set in
        /// conds, separated by " | "; a value with no flags set gives an empty string.
        /// </summary>
        public static string PrecondsToString(Preconditions conds)
        {
            var sb = new StringBuilder();

            var first = true;

            // Enum.GetValues returns the members sorted by their underlying value, so the names
            // come out in that order.
            foreach (Preconditions element in Enum.GetValues(typeof(Preconditions)))
            {
                // HasFlag(None) is true for any input because None has no bits, so None is
                // excluded explicitly; otherwise every non-empty result would contain "None".
                if (conds.HasFlag(element) & !element.Equals(Preconditions.None))
                {
                    if (!first)
                    {
                        sb.Append(" | ");
                    }

                    sb.Append(element);

                    first = false;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps exactly one precondition to its localized text; a value that combines several flags
        /// matches no case and throws, so combined values need PrecondsToString, which gives enum
        /// names instead.
        /// </summary>
        public static string PrecondToString(Preconditions cond)
        {
            switch (cond)
            {
                case Preconditions.None:
                    return ResourceStrings.Pc_None;

                case Preconditions.HiFullOnGain:
                    return ResourceStrings.Pc_HiFullOnGain;

                case Preconditions.HiAgcOn:
                    return ResourceStrings.Pc_HiAgcOn;

                case Preconditions.HiAgcOff:
                    return ResourceStrings.Pc_HiAgcOff;

                case Preconditions.HiRtsGain:
                    return ResourceStrings.Pc_HiRtsGain;

                case Preconditions.HiTeleCoilOn:
                    return ResourceStrings.Pc_HiTeleCoilOn;

                case Preconditions.HiTeleCoilOff:
                    return ResourceStrings.Pc_HiTeleCoilOff;

                case Preconditions.DirectionalityOn:
                    return ResourceStrings.Pc_DirectionalityOn;

                case Preconditions.DirectionalityOff:
                    return ResourceStrings.Pc_DirectionalityOff;

                default:
                    throw new ArgumentOutOfRangeException("bad precondition");
            }
        }

        // HiTestTypes now also holds other names of the same tests and combined members, and
        // Enum.GetValues returns each of them, so one test counted several times (StartSingleTest
        // threw on a single test) and ran several times. The loops below take each single test once.
        private static readonly HiTestTypes[] SingleTestTypes = ((HiTestTypes[])Enum.GetValues(typeof(HiTestTypes)))
            .Where(t => t == HiTestTypes.None || ((int)t & ((int)t - 1)) == 0).Distinct().ToArray();

        /// <summary>
        /// Converts a HiTestTypes flag to readable string.
        /// </summary>
        /// <param name="htts">The value to convert.</param>
        /// <returns>Human readable string.</returns>
        public static string HiTestTypesToString(HiTestTypes htts)
        {
            //// Code snippet from http://msdn.microsoft.com/en-us/library/system.enum.aspx

            var sb = new StringBuilder();

            var first = true;

            // Only None and single-bit values are visited, so each test in a combined value
            // appears once, lowest bit first.
            foreach (HiTestTypes element in SingleTestTypes)
            {
                // None is skipped because HasFlag(None) is true for every input;
                // HiTestTypesToString(None) therefore returns an empty string.
                if (htts.HasFlag(element) & !element.Equals(HiTestTypes.None))
                {
                    if (!first)
                    {
                        sb.Append(" | ");
                    }

                    // Uses the enum member name, not a resource string, so this text is for logs
                    // and diagnostics rather than localized UI.
                    sb.Append(element.ToString());

                    first = false;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts a sequence of HiTestTypes to human readable string.
        /// </summary>
        /// <param name="htts">The sequence to convert.</param>
        /// <returns>Human readable string.</returns>
        public static string HiTestTypesCollectionToString(IEnumerable<HiTestTypes> htts)
        {
            // Example: two single tests A and B give "[A, B]"; an empty sequence gives "[]".
            var sb = new StringBuilder("[");

            foreach (var element in htts)
            {
                sb.Append(HiTestTypesToString(element));
                sb.Append(", ");
            }

            // The length is 1 only when nothing was appended, so the trailing ", " is removed only
            // when at least one element was written. A sequence holding only None gives "[" + "" +
            // ", ", which is trimmed to "[" and ends as "[]", the same as an empty sequence.
            if (sb.Length > 1)
            {
                sb.Remove(sb.Length - 2, 2);
            }

            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// Count HiTestTypes meaning just the flags used.
        /// </summary>
        /// <param name="htts">Input enum.</param>
        /// <returns>Number of flags.</returns>
        public static int CountHiTestTypes(HiTestTypes htts)
        {
            // Code snippet from http://msdn.microsoft.com/en-us/library/system.enum.aspx

            int count = 0;

            // Counts the single-bit tests set in htts, so None gives 0 and a value with three
            // tests set gives 3; the result matches the Count of HiTestTypesToList for the same
            // input.
            foreach (HiTestTypes element in SingleTestTypes)
            {
                if (htts.HasFlag(element) & !element.Equals(HiTestTypes.None))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Converts tests flags to list for conveniance.
        /// </summary>
        /// <param name="htts">Tests to convert.</param>
        /// <returns>List of flags</returns>
        public static List<HiTestTypes> HiTestTypesToList(HiTestTypes htts)
        {
            // Builds a new list on each call, so callers may change it freely; the order follows
            // SingleTestTypes, and None gives an empty list.
            var list = new List<HiTestTypes>();

            foreach (HiTestTypes element in SingleTestTypes)
            {
                if (htts.HasFlag(element) & !element.Equals(HiTestTypes.None))
                {
                    list.Add(element);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the localized text for deleting the results of one test. Front and back, alone
        /// or combined, share the front/back text. None, Spa60FreqMeter and SpaOfOspl90ForRts
        /// return null. Any other value throws ArgumentOutOfRangeException, including combinations
        /// other than front|back and the FreeStyle and PeTestMaximumOutput tests.
        /// </summary>
        public static string HiTestTypeToDeletionDescription(HiTestTypes hiTest)
        {
            switch (hiTest)
            {
                // The front|back combination is its own case constant, separate from the two
                // single values further down; all three map to the same text.
                case HiTestTypes.FrontFreqResp | HiTestTypes.BackFreqResp:
                    return ResourceStrings.DeleteFrontBack;

                case HiTestTypes.FullOnSPLFreqResp:
                    return ResourceStrings.DeleteOSPL;

                case HiTestTypes.RtsFreqResp:
                    return ResourceStrings.DeleteRTS;

                case HiTestTypes.FullOnGainFreqResp:
                    return ResourceStrings.DeleteFOG;

                case HiTestTypes.TelecoilFreqResp:
                    return ResourceStrings.DeleteTelecoil;

                case HiTestTypes.TotalHarmonicDistortion:
                    return ResourceStrings.DeleteTHD;

                case HiTestTypes.InputOutput:
                    return ResourceStrings.DeleteIO;

                case HiTestTypes.BatteryCurrent:
                    return ResourceStrings.DeleteCurrentDrain;

                case HiTestTypes.EquivInputNoise:
                    return ResourceStrings.DeleteEIN;

                case HiTestTypes.AttackRelease:
                    return ResourceStrings.DeleteAttackRelease;

                case HiTestTypes.FrontFreqResp:
                case HiTestTypes.BackFreqResp:
                    return ResourceStrings.DeleteFrontBack;

                case HiTestTypes.TelecoilForMaslAvg:
                    return ResourceStrings.DeleteTelecoilMASL;

                // The position of default in a C# switch does not affect matching, so the three
                // cases below still return null rather than throwing.
                default:
                    throw new ArgumentOutOfRangeException("hiTest");
                case HiTestTypes.None:
                case HiTestTypes.Spa60FreqMeter:
                case HiTestTypes.SpaOfOspl90ForRts:
                    return null;
            }
        }

        /// <summary>
        /// Same mapping as the deletion description, but with performance texts and with the
        /// FreeStyle tests added. Several tests share a text: FreeStyleTeleSweep uses the telecoil
        /// text, FreeStyleInputOutput the I/O text, and FreeStyleFftAvg, FreeStyleSingleTone and
        /// FreeStyleLive all use the FFT-average text. None, Spa60FreqMeter and SpaOfOspl90ForRts
        /// return null.
        /// </summary>
        public static string HiTestTypeToPerformanceDescription(HiTestTypes hiTest)
        {
            switch (hiTest)
            {
                case HiTestTypes.FrontFreqResp | HiTestTypes.BackFreqResp:
                    return ResourceStrings.PerformFrontBack;

                case HiTestTypes.FullOnSPLFreqResp:
                    return ResourceStrings.PerformOSPL;

                case HiTestTypes.RtsFreqResp:
                    return ResourceStrings.PerformRTS;

                case HiTestTypes.FullOnGainFreqResp:
                    return ResourceStrings.PerformFOG;

                case HiTestTypes.TelecoilFreqResp:
                    return ResourceStrings.PerformTelecoil;

                case HiTestTypes.TotalHarmonicDistortion:
                    return ResourceStrings.PerformTHD;

                case HiTestTypes.InputOutput:
                    return ResourceStrings.PerformIO;

                case HiTestTypes.BatteryCurrent:
                    return ResourceStrings.PerformCurrentDrain;

                case HiTestTypes.EquivInputNoise:
                    return ResourceStrings.PerformEIN;

                case HiTestTypes.AttackRelease:
                    return ResourceStrings.PerformAttackRelease;

                case HiTestTypes.FrontFreqResp:
                case HiTestTypes.BackFreqResp:
                    return ResourceStrings.PerformFrontBack;

                case HiTestTypes.TelecoilForMaslAvg:
                    return ResourceStrings.PerformTelecoilMASL;

                case HiTestTypes.FreeStyleStdSweep:
                    return ResourceStrings.PerformSweep;

                case HiTestTypes.FreeStyleTeleSweep:
                    return ResourceStrings.PerformTelecoil;

                case HiTestTypes.FreeStyleFftAvg:
                    return ResourceStrings.PerformFftAvg;

                case HiTestTypes.FreeStyleSingleTone:
                    return ResourceStrings.PerformFftAvg;

                case HiTestTypes.FreeStyleInputOutput:
                    return ResourceStrings.PerformIO;

                case HiTestTypes.FreeStyleLive:
                    return ResourceStrings.PerformFftAvg;

                default:
                    throw new ArgumentOutOfRangeException("hiTest");

                case HiTestTypes.None:
                case HiTestTypes.Spa60FreqMeter:
                case HiTestTypes.SpaOfOspl90ForRts:
                    return null;
            }
        }

        /// <summary>
        /// Converts HiTestType to corresponding HitBoxTransducer.
        /// </summary>
        /// <param name="htt">Control type to convert.</param>
        /// <returns>Hit pod control (hit box transducer).</returns>
        public static HitBoxTransducer ToHitBoxTransducer(HiTestTypes htt)
        {
            // Matches the exact value, so a combined value such as front|back falls to the default
            // case.
            switch (htt)
            {
                case HiTestTypes.BackFreqResp:
                    return HitBoxTransducer.BsP;

                case HiTestTypes.TelecoilFreqResp:
                case HiTestTypes.TelecoilForMaslAvg:
                    return HitBoxTransducer.P;

                // Every other test, including None and combinations, uses transducer S; only back
                // response selects BsP and only the two telecoil tests select P.
                default:
                    return HitBoxTransducer.S;
            }
        }

        /// <summary>
        /// Converts HiTestType to corresponding HitDataType.
        /// </summary>
        /// <param name="htt">Flags enum to convert.</param>
        /// <returns>HitDataType.</returns>
        public static HitDataTypes ToHitDataTypes(this HiTestTypes htt)
        {
            // Never throws. None, unlisted tests (for example AttackRelease or Spa60FreqMeter) and
            // any combination other than front|back fall through to the final return of
            // HitDataTypes.None.
            switch (htt)
            {
                // Constant expression required in switch statements.
                case HiTestTypes.None:
                    break;

                case HiTestTypes.FrontFreqResp:
                    return HitDataTypes.FrontFreqResp;

                case HiTestTypes.BackFreqResp:
                    return HitDataTypes.BackFreqResp;

                // The combined front|back test maps to the ratio data type, while each single side
                // maps to its own response type.
                case HiTestTypes.FrontFreqResp | HiTestTypes.BackFreqResp:
                    return HitDataTypes.FrontBackRatioFreqResp;

                case HiTestTypes.FullOnSPLFreqResp:
                    return HitDataTypes.FullOnSPLFreqResp;

                case HiTestTypes.FullOnGainFreqResp:
                    return HitDataTypes.FullOnGainFreqResp;

                case HiTestTypes.RtsFreqResp:
                    return HitDataTypes.RtsFreqResp;

                case HiTestTypes.TelecoilFreqResp:
                    return HitDataTypes.TelecoilFreqResp;

                case HiTestTypes.TelecoilForMaslAvg:
                    return HitDataTypes.TelecoilMasl;

                case HiTestTypes.InputOutput:
                    return HitDataTypes.InputOutput;

                case HiTestTypes.BatteryCurrent:
                    return HitDataTypes.BatteryCurrent;

                case HiTestTypes.EquivInputNoise:
                    return HitDataTypes.EquivInputNoise;

                case HiTestTypes.TotalHarmonicDistortion:
                    return HitDataTypes.TotalHarmonicDistortion;

                case HiTestTypes.SpaOfOspl90ForRts:
                    return HitDataTypes.SpaOfOspl90ForRts;

                case HiTestTypes.PeTestMaximumOutput:
                    return HitDataTypes.PeTestMaximumOutput;

                case HiTestTypes.FreeStyleStdSweep:
                    return HitDataTypes.FreeStyleStdSweep;

                case HiTestTypes.FreeStyleTeleSweep:
                    return HitDataTypes.FreeStyleTeleSweep;

                case HiTestTypes.FreeStyleFftAvg:
                    return HitDataTypes.FreeStyleFftAvg;

                case HiTestTypes.FreeStyleSingleTone:
                    return HitDataTypes.FreeStyleSingleTone;

                case HiTestTypes.FreeStyleInputOutput:
                    return HitDataTypes.FreeStyleInputOutput;

                case HiTestTypes.FreeStyleLive:
                    return HitDataTypes.FreeStyleLive;

                default:
                    break;
            }

            return HitDataTypes.None;
        }

        /// <summary>
        /// Converts from HitDataType to colour for plotting.
        /// </summary>
        /// <param name="hdt">Data type.</param>
        /// <returns>Colour the data type should be plotted with.</returns>
        public static Brush HitDataTypesToColour(this HitDataTypes hdt)
        {
            // Throws for every data type not listed, such as BatteryCurrent or the FreeStyle
            // types; use TryHitDataTypesToColour when the type may have no colour.
            switch (hdt)
            {
                case HitDataTypes.FullOnSPLFreqResp:
                    return Brushes.Red;

                case HitDataTypes.FullOnGainFreqResp:
                    return Brushes.DarkCyan;

                case HitDataTypes.RtsFreqResp:
                    return Brushes.Blue;

                case HitDataTypes.TelecoilFreqResp:
                    return Brushes.Black;

                // The front/back ratio and each single side all get DarkOrange, so they are
                // distinguished on a plot by something other than colour.
                case HitDataTypes.FrontBackRatioFreqResp:
                    return Brushes.DarkOrange;

                case HitDataTypes.FrontFreqResp:
                case HitDataTypes.BackFreqResp:
                    return Brushes.DarkOrange;

                case HitDataTypes.InputOutput:
                    return Brushes.Green;

                case HitDataTypes.PeTestMaximumOutput:
                    return Brushes.Maroon;

                default:
                    throw new ArgumentOutOfRangeException("HitDataTypesToColour says: I do not have a colour for: " + hdt.ToString());
            }
        }

        /// <summary>
        /// Returns true with a brush, or false with null, without throwing. Because the six types
        /// are checked first, HitDataTypesToColour is only reached for types it maps.
        /// FrontFreqResp, BackFreqResp and PeTestMaximumOutput return false here even though
        /// HitDataTypesToColour has a colour for them.
        /// </summary>
        public static bool TryHitDataTypesToColour(HitDataTypes hdt, out Brush brush)
        {
            if (hdt == HitDataTypes.FullOnSPLFreqResp ||
                hdt == HitDataTypes.FullOnGainFreqResp ||
                hdt == HitDataTypes.RtsFreqResp ||
                hdt == HitDataTypes.TelecoilFreqResp ||
                hdt == HitDataTypes.FrontBackRatioFreqResp ||
                hdt == HitDataTypes.InputOutput)
            {
                brush = HitDataTypesToColour(hdt);
                return true;
            }
            else
            {
                brush = null;
                return false;
            }
        }

        /// <summary>
        /// Enables convenient comparison and selection.
        /// </summary>
        /// <param name="hdt">Input.</param>
        /// <returns>Is input of given type.</returns>
        public static bool IsFrontOrBack(this HitDataTypes hdt)
        {
            // True only for the two single-side responses; the combined FrontBackRatioFreqResp
            // gives false.
            return hdt == HitDataTypes.FrontFreqResp || hdt == HitDataTypes.BackFreqResp;
        }

        /// <summary>
        /// Determines if the measurement type is a freestyle measurement type.
        /// </summary>
        /// <param name="test">Measurement type.</param>
        /// <returns>True if test is interesesting.</returns>
        public static bool IsFreeStyle(HiTestTypes test)
        {
            // Covers the six FreeStyle test types; the HitDataTypes overload below checks the same
            // six names, so a test and its ToHitDataTypes result agree.
            switch (test)
            {
                case HiTestTypes.FreeStyleStdSweep:
                case HiTestTypes.FreeStyleTeleSweep:
                case HiTestTypes.FreeStyleFftAvg:
                case HiTestTypes.FreeStyleSingleTone:
                case HiTestTypes.FreeStyleInputOutput:
                case HiTestTypes.FreeStyleLive:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// IsFreeStyle
        /// Determines if this is a freestyle measurement type or not.
        /// </summary>
        public static bool IsFreeStyle(HitDataTypes type)
        {
            switch (type)
            {
                case HitDataTypes.FreeStyleStdSweep:
                case HitDataTypes.FreeStyleTeleSweep:
                case HitDataTypes.FreeStyleFftAvg:
                case HitDataTypes.FreeStyleSingleTone:
                case HitDataTypes.FreeStyleInputOutput:
                case HitDataTypes.FreeStyleLive:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the measurement type uses the standard 1/3 octave frequency axis.
        /// </summary>
        /// <param name="hdt">HitDataType.</param>
        /// <returns>True if interesting.</returns>
        public static bool IsFrequencyMeasurement(this HitDataTypes hdt)
        {
            // True for the types plotted against frequency. InputOutput, FreeStyleInputOutput,
            // TelecoilMasl, BatteryCurrent, EquivInputNoise, TotalHarmonicDistortion and None give
            // false.
            switch (hdt)
            {
                case HitDataTypes.FullOnSPLFreqResp:
                case HitDataTypes.FullOnGainFreqResp:
                case HitDataTypes.RtsFreqResp:
                case HitDataTypes.TelecoilFreqResp:

                case HitDataTypes.FrontFreqResp:
                case HitDataTypes.BackFreqResp:
                case HitDataTypes.FrontBackRatioFreqResp:

                case HitDataTypes.PeTestMaximumOutput:
                case HitDataTypes.FreeStyleStdSweep:
                case HitDataTypes.FreeStyleTeleSweep:

                case HitDataTypes.FreeStyleFftAvg:
                case HitDataTypes.FreeStyleSingleTone:
                case HitDataTypes.FreeStyleLive:
                    return true;

                default:
                    break;
            }

            return false;
        }

        #endregion AFD_Hit_Constants_Enums

        #region AFD_Hit_Configuration_Enumerations

        /// <summary>
        /// Returns the lower bound in dB of the chosen range; each LevelRange90 spans 90 dB, so
        /// MaxOfRange is always this value plus 90 (for example dB40To130 gives 40 and 130).
        /// </summary>
        public static int MinOfRange(this LevelRange90 value)
        {
            switch (value)
            {
                case LevelRange90.dB30To120:
                    return 30;

                case LevelRange90.dB40To130:
                    return 40;

                case LevelRange90.dB50To140:
                    return 50;

                case LevelRange90.dB60To150:
                    return 60;

                default:
                    throw new ArgumentException("Unknown value: " + value.ToString());
            }
        }

        public static int MaxOfRange(this LevelRange90 value)
        {
            switch (value)
            {
                case LevelRange90.dB30To120:
                    return 120;

                case LevelRange90.dB40To130:
                    return 130;

                case LevelRange90.dB50To140:
                    return 140;

                case LevelRange90.dB60To150:
                    return 150;

                default:
                    throw new ArgumentException("Unknown value: " + value.ToString());
            }
        }

        /// <summary>
        /// Each LevelRange60 spans 60 dB, so for example dB70To130 gives 70 here and 130 from
        /// MaxOfRange; unknown values throw ArgumentException.
        /// </summary>
        public static int MinOfRange(this LevelRange60 value)
        {
            switch (value)
            {
                case LevelRange60.dB50To110:
                    return 50;

                case LevelRange60.dB60To120:
                    return 60;

                case LevelRange60.dB70To130:
                    return 70;

                case LevelRange60.dB80To140:
                    return 80;

                default:
                    throw new ArgumentException("Unknown value: " + value.ToString());
            }
        }

        public static int MaxOfRange(this LevelRange60 value)
        {
            switch (value)
            {
                case LevelRange60.dB50To110:
                    return 110;

                case LevelRange60.dB60To120:
                    return 120;

                case LevelRange60.dB70To130:
                    return 130;

                case LevelRange60.dB80To140:
                    return 140;

                default:
                    throw new ArgumentException("Unknown value: " + value.ToString());
            }
        }

        /// <summary>
        /// Scales the enum's underlying integer by 10, so a member whose underlying value is 7
        /// gives 70; the result depends only on the number behind the member, not on its name.
        /// </summary>
        public static int Value(this LeveldB value)
        {
            return (int)value * 10;
        }

        /// <summary>
        /// The two literals equal CommonConstants.AuricalHitCodeName and
        /// CommonConstants.HitDemoCodeName. The comparison is exact and case-sensitive, so any
        /// other spelling, case or added whitespace throws ArgumentOutOfRangeException.
        /// </summary>
        public static SupportedDevices CodeStringToSupportedDevices(string s)
        {
            if (s.Equals("AURICAL Hit"))
            {
                return SupportedDevices.AURICAL_HIT;
            }
            if (s.Equals("Demo Device"))
            {
                return SupportedDevices.DEMO_DEVICE;
            }

            throw new ArgumentOutOfRangeException("I can't parse this string!");
        }

        /// <summary>
        /// Returns the frequency in Hz for the five standard values. Any other value returns
        /// CommonConstants.NotANumber (-32767) as a double instead of throwing, so callers should
        /// test the result with CommonConstants.IsNotANumber.
        /// </summary>
        public static double StandardIoFrequencyToHz(this StandardIoFrequency ioFreq)
        {
            switch (ioFreq)
            {
                case StandardIoFrequency.Hz250:
                    return 250;

                case StandardIoFrequency.Hz500:
                    return 500;

                case StandardIoFrequency.Hz1000:
                    return 1000;

                case StandardIoFrequency.Hz2000:
                    return 2000;

                case StandardIoFrequency.Hz4000:
                    return 4000;

                default:
                    return CommonConstants.NotANumber;
            }
        }

        /// <summary>
        /// Exact matches always succeed. For other frequencies, findnearest chooses between
        /// snapping to a standard value and throwing ArgumentException.
        /// </summary>
        public static StandardIoFrequency ToStandardIo(int ioFreq, bool findnearest)
        {
            switch (ioFreq)
            {
                case 250:
                    return StandardIoFrequency.Hz250;

                case 500:
                    return StandardIoFrequency.Hz500;

                case 1000:
                    return StandardIoFrequency.Hz1000;

                case 2000:
                    return StandardIoFrequency.Hz2000;

                case 4000:
                    return StandardIoFrequency.Hz4000;

                default:
                    if (findnearest)
                    {
                        // Simple algorithm with static barriers.
                        // Return nearest in log scale.

                        if (ioFreq < 350)
                        {
                            // Each bound lies between two neighbouring standard frequencies; a
                            // value equal to a bound goes to the higher band. Worked examples: 349
                            // gives Hz250, 350 gives Hz500, 1499 gives Hz1000, 2999 gives Hz2000,
                            // and 3000 or more gives Hz4000. Zero and negative values give Hz250.
                            return StandardIoFrequency.Hz250;
                        }

                        if (ioFreq < 750)
                        {
                            return StandardIoFrequency.Hz500;
                        }

                        if (ioFreq < 1500)
                        {
                            return StandardIoFrequency.Hz1000;
                        }

                        if (ioFreq < 3000)
                        {
                            return StandardIoFrequency.Hz2000;
                        }

                        return StandardIoFrequency.Hz4000;
                    }

                    throw new ArgumentException("FrequencyToHzToStandardIo(" + ioFreq + ")");
            }
        }

        /// <summary>
        /// Inverse of ToPointsPerOctave, so a value that maps one way round-trips. An enum value
        /// outside the five members throws, with the value's text as the message.
        /// </summary>
        public static int ToValue(PointsPerOctave ppo)
        {
            switch (ppo)
            {
                case PointsPerOctave.One:
                    return 1;

                case PointsPerOctave.Three:
                    return 3;

                case PointsPerOctave.Six:
                    return 6;

                case PointsPerOctave.Twelve:
                    return 12;

                case PointsPerOctave.TwentyFour:
                    return 24;

                default:
                    throw new ArgumentException(ppo.ToString());
            }
        }

        /// <summary>
        /// Accepts only 1, 3, 6, 12 and 24; any other count, for example 2 or 0, throws
        /// ArgumentException with the number as the message instead of rounding.
        /// </summary>
        public static PointsPerOctave ToPointsPerOctave(int ppo)
        {
            switch (ppo)
            {
                case 1:
                    return PointsPerOctave.One;

                case 3:
                    return PointsPerOctave.Three;

                case 6:
                    return PointsPerOctave.Six;

                case 12:
                    return PointsPerOctave.Twelve;

                case 24:
                    return PointsPerOctave.TwentyFour;

                default:
                    throw new ArgumentException(ppo.ToString());
            }
        }

        /// <summary>
        /// Only the three supported standards map. HitStandard has further members (Iso1994,
        /// Ansi1987, Ansi1996, Undefined) that can never come from this conversion.
        /// </summary>
        public static HitStandard ToHitStandard(this SupportedHitStandard value)
        {
            switch (value)
            {
                case SupportedHitStandard.Custom:
                    return HitStandard.Custom;

                case SupportedHitStandard.Ansi2009:
                    return HitStandard.Ansi2009;

                case SupportedHitStandard.Iec2005:
                    return HitStandard.Iec2005;

                default:
                    throw new ArgumentException("Unknown value: " + value.ToString());
            }
        }

        /// <summary>
        /// Covers every HitStandard member handled here, including those with no
        /// SupportedHitStandard counterpart, so any standard reported by the hardware can be shown.
        /// </summary>
        public static string ToNiceString(this HitStandard value)
        {
            switch (value)
            {
                case HitStandard.Custom:
                    return ResourceStrings.HitStandard_Custom;

                case HitStandard.Iso1994:
                    return ResourceStrings.HitStandard_Iso1994;

                case HitStandard.Ansi1987:
                    return ResourceStrings.HitStandard_Ansi1987;

                case HitStandard.Ansi1996:
                    return ResourceStrings.HitStandard_Ansi1996;

                case HitStandard.Ansi2009:
                    return ResourceStrings.HitStandard_Ansi2009;

                case HitStandard.Iec2005:
                    return ResourceStrings.HitStandard_Iec2005;

                case HitStandard.Undefined:
                    return ResourceStrings.HitStandard_Undefined;

                default:
                    throw new ArgumentException("ToNiceString Unknown value: " + value.ToString());
            }
        }

        /// <summary>
        /// CUnknown shows the shared "not available" text rather than a coupler name; unlisted
        /// values throw ArgumentException.
        /// </summary>
        public static string ToNiceString(this Coupler coupler)
        {
            switch (coupler)
            {
                case Coupler.C2cc:
                    return ResourceStrings.Coupler_2cc;

                case Coupler.CEarSimulator:
                    return ResourceStrings.Coupler_Earsimulator;

                case Coupler.CUnknown:
                    return ResourceStrings.NotAvailable;

                default:
                    throw new ArgumentException("ToNiceString, Nu such coupler: " + coupler.ToString());
            }
        }

        /// <summary>
        /// Not an extension method, unlike the overload above; it maps the RemHit200 coupler type
        /// to the same three display texts as Coupler.
        /// </summary>
        public static string ToNiceString(Data.RemHit.RemHit200.TCouplerType coupler)
        {
            switch (coupler)
            {
                case Data.RemHit.RemHit200.TCouplerType._2cc:
                    return ResourceStrings.Coupler_2cc;

                case Data.RemHit.RemHit200.TCouplerType.EarSimulator:
                    return ResourceStrings.Coupler_Earsimulator;

                case Data.RemHit.RemHit200.TCouplerType.Unknown:
                    return ResourceStrings.NotAvailable;

                default:
                    throw new ArgumentException("ToNiceString, Nu such coupler: " + coupler.ToString());
            }
        }

        /// <summary>
        /// Unknown shows the shared "not available" text and ShortCircuit its own text; any
        /// unlisted value throws ArgumentException.
        /// </summary>
        public static string ToNiceString(this Battery battery)
        {
            switch (battery)
            {
                case Battery.Custom:
                    return ResourceStrings.Battery_Custom;

                case Battery.Me10:
                    return ResourceStrings.Battery_Me10;

                case Battery.Me13:
                    return ResourceStrings.Battery_Me13;

                case Battery.Me312:
                    return ResourceStrings.Battery_Me312;

                case Battery.Me5:
                    return ResourceStrings.Battery_Me5;

                case Battery.Me675:
                    return ResourceStrings.Battery_Me675;

                case Battery.NoPresent:
                    return ResourceStrings.Battery_NoPresent;

                case Battery.ZA10:
                    return ResourceStrings.Battery_ZA10;

                case Battery.ZA13:
                    return ResourceStrings.Battery_ZA13;

                case Battery.ZA312:
                    return ResourceStrings.Battery_ZA312;

                case Battery.ZA5:
                    return ResourceStrings.Battery_ZA5;

                case Battery.ZA675:
                    return ResourceStrings.Battery_ZA675;

                case Battery.Unknown:
                    return ResourceStrings.NotAvailable;

                case Battery.ShortCircuit:
                    return ResourceStrings.ShortCircuit;

                default:
                    throw new ArgumentException("ToNiceString, Unknown battery: " + battery.ToString());
            }
        }

        /// <summary>
        /// Null shows the shared "not available" text, the same text used for unknown couplers and
        /// batteries. Any other value is formatted with int.ToString, so 0 gives "0" rather than
        /// "not available".
        /// </summary>
        public static string ToNiceString(this int? value)
        {
            if (value == null)
            {
                return ResourceStrings.NotAvailable;
            }
            else
            {
                return value.Value.ToString();
            }
        }

        #endregion Original ENUM converters
    }
}
