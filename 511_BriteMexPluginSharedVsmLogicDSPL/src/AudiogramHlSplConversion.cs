/*
 * Converts audiogram data between HL and SPL by adding a frequency-dependent reference level (HL
 * to SPL) or subtracting it (SPL to HL). The reference level comes from one of three static
 * tables, chosen by HlSplConversionType. Tone curves, single points, symbol points and severity
 * bands each have a public entry point. Each entry point builds a reference curve from the chosen
 * table and sends every level through HlSplLevelConversion. FindSplLevel brackets a frequency with
 * FindSplPoint and interpolates between table entries, using the nearest end entry outside the
 * table. Tone curves also gain hidden points at table frequencies between their input points,
 * produced step by step by GetNextCurvePoint.
 */
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
    /// <summary>
    /// Only the first three members pick distinct tables in GetReferenceTable; the named aliases
    /// share their numeric values.
    /// </summary>
    public enum HlSplConversionType
    {
        ISO_389_7,
        ISO_389_7WithKemarCorrection,
        ISO_389_7WithKemarAndMonauralCorrection,
        // the name the vsm audiogram graph (513) uses; the reference table here is ISO 389-7
        ANSI389 = ISO_389_7,
        // The vsm print objects' (538) conversion: the one with all corrections
        Maximum = ISO_389_7WithKemarAndMonauralCorrection,
        // The vsm headphone calibration's (523) plain conversion, without Kemar corrections
        Nor = ISO_389_7,
        // The simulators' and the speech map's (526) conversions, no counterpart (any type
        // not listed in GetReferenceTable converts with the ISO 389-7 table)
        Ascending = 24576,
        VsmDbSplSpl32bit = 24577
    }

    public class AudiogramHlSplConversion
    {
        /// <summary>
        /// Twelve entries in ascending frequency from 125 to 10000. FindSplPoint and
        /// GetNextCurvePoint scan tables by position, so every table must stay sorted ascending by
        /// frequency. The levels are added to or subtracted from curve levels as they stand, in the
        /// same integer units.
        /// </summary>
        static internal TonePoint[] ISO_389_7Table = new TonePoint[] {
                new TonePoint(125, 227,false),
                new TonePoint(250, 110,false),
                new TonePoint(500, 38,false),
                new TonePoint(750, 20,false),
                new TonePoint(1000, 26,false),
                new TonePoint(1500, -4,false),
                new TonePoint(2000, -15,false),
                new TonePoint(3000, -56,false),
                new TonePoint(4000, -72,false),
                new TonePoint(6000, 28,false),
                new TonePoint(8000, 113,false),
                new TonePoint(10000, 135,false)
        };
        /// <summary>
        /// Per-frequency offsets, in the same order and at the same twelve frequencies as the ISO
        /// table. The two derived tables below combine them index by index, so reordering or
        /// resizing either table breaks them.
        /// </summary>
        static internal TonePoint[] KemarTable = new TonePoint[] {
                new TonePoint(125, 0,false),
                new TonePoint(250, 10,false),
                new TonePoint(500, 20,false),
                new TonePoint(750, 30,false),
                new TonePoint(1000, 20,false),
                new TonePoint(1500, 60,false),
                new TonePoint(2000, 120,false),
                new TonePoint(3000, 150,false),
                new TonePoint(4000, 150,false),
                new TonePoint(6000, 70,false),
                new TonePoint(8000, 20,false),
                new TonePoint(10000, 20,false)
        };
        /// <summary>
        /// Each level is ISO plus Kemar plus 20, for example 125 Hz: 227+0+20=247, 1000 Hz:
        /// 26+20+20=66, 2000 Hz: -15+120+20=125. Static initializers run in textual order, so the
        /// two source tables must stay declared above this one.
        /// </summary>
        static internal TonePoint[] ISO_389_7WithKemarAndMonauralCorrectionTable = new TonePoint[] {
                new TonePoint(125, ISO_389_7Table[0].Level + KemarTable[0].Level+20,false),
                new TonePoint(250, ISO_389_7Table[1].Level + KemarTable[1].Level+20,false),
                new TonePoint(500, ISO_389_7Table[2].Level + KemarTable[2].Level+20,false),
                new TonePoint(750, ISO_389_7Table[3].Level + KemarTable[3].Level+20,false),
                new TonePoint(1000, ISO_389_7Table[4].Level + KemarTable[4].Level+20,false),
                new TonePoint(1500, ISO_389_7Table[5].Level + KemarTable[5].Level+20,false),
                new TonePoint(2000, ISO_389_7Table[6].Level + KemarTable[6].Level+20,false),
                new TonePoint(3000, ISO_389_7Table[7].Level + KemarTable[7].Level+20,false),
                new TonePoint(4000, ISO_389_7Table[8].Level + KemarTable[8].Level+20,false),
                new TonePoint(6000, ISO_389_7Table[9].Level + KemarTable[9].Level+20,false),
                new TonePoint(8000, ISO_389_7Table[10].Level + KemarTable[10].Level+20,false),
                new TonePoint(10000, ISO_389_7Table[11].Level + KemarTable[10].Level+20,false)
        };
        /// <summary>
        /// Same sums without the extra 20, for example 250 Hz: 110+10=120.
        /// </summary>
        static internal TonePoint[] ISO_389_7WithKemarCorrectionTable = new TonePoint[] {
                new TonePoint(125, ISO_389_7Table[0].Level + KemarTable[0].Level,false),
                new TonePoint(250, ISO_389_7Table[1].Level + KemarTable[1].Level,false),
                new TonePoint(500, ISO_389_7Table[2].Level + KemarTable[2].Level,false),
                new TonePoint(750, ISO_389_7Table[3].Level + KemarTable[3].Level,false),
                new TonePoint(1000, ISO_389_7Table[4].Level + KemarTable[4].Level,false),
                new TonePoint(1500, ISO_389_7Table[5].Level + KemarTable[5].Level,false),
                new TonePoint(2000, ISO_389_7Table[6].Level + KemarTable[6].Level,false),
                new TonePoint(3000, ISO_389_7Table[7].Level + KemarTable[7].Level,false),
                new TonePoint(4000, ISO_389_7Table[8].Level + KemarTable[8].Level,false),
                new TonePoint(6000, ISO_389_7Table[9].Level + KemarTable[9].Level,false),
                new TonePoint(8000, ISO_389_7Table[10].Level + KemarTable[10].Level,false),
                new TonePoint(10000, ISO_389_7Table[11].Level + KemarTable[10].Level,false)
        };
        /// <summary>
        /// Used only by FindSplLevel when the frequency is Int32.MinValue, in place of a table
        /// lookup.
        /// </summary>
        static internal int AverageConversionLevel = 150;

        /// <summary>
        /// Returns the shared static array itself, so writing into the result would change every
        /// later conversion.
        /// </summary>
        internal static TonePoint[] GetReferenceTable(HlSplConversionType conversionType)
        {
            switch (conversionType)
            {
                case HlSplConversionType.ISO_389_7:
                    return ISO_389_7Table;
                case HlSplConversionType.ISO_389_7WithKemarCorrection:
                    return ISO_389_7WithKemarCorrectionTable;
                case HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection:
                    return ISO_389_7WithKemarAndMonauralCorrectionTable;
            }
            // Reached by Ascending, VsmDbSplSpl32bit and any other value without a case; the
            // aliases never get here because they equal the three base values.
            return ISO_389_7Table;
        }

        /// <summary>
        /// Builds the reference curve from the chosen table and walks the curve with no frequency
        /// filter, so hidden points are inserted at every table frequency between input points. The
        /// early returns hand back the same instance, not a converted copy.
        /// </summary>
        public static IToneAudiogramCurve HlSplCurveConversion(IToneAudiogramCurve curve, GraphType from, GraphType to, HlSplConversionType conversionType)
        {
            if (from == to)
            {
                return curve;
            }
            if (curve.Count == 0)
            {
                return curve;
            }
            var referenceCurve = new ToneAudiogramCurve(GetReferenceTable(conversionType));
            return HlSplCurveConversion(curve, from, to, referenceCurve, null);
        }

        /// <summary>
        /// For each segment between consecutive input points, GetNextCurvePoint is called
        /// repeatedly from the segment start. It yields points at reference frequencies strictly
        /// between the ends, then the end point, then null. Example: the segment 100 to 500 yields
        /// 125, 250 and then 500. The result is unsorted so that segments running to lower
        /// frequencies keep their walk order.
        /// </summary>
        public static IToneAudiogramCurve HlSplCurveConversion(IToneAudiogramCurve curve, GraphType from, GraphType to, IToneAudiogramCurve referenceCurve,IEnumerable<int> filterFrequencies = null)
        {
            if (from == to)
            {
                return curve;
            }
            if (curve.Count == 0)
            {
                return curve;
            }
            UnsortedToneAudiogramCurve returnCurve = new UnsortedToneAudiogramCurve();
            ITonePoint previousPoint = curve[0];
            returnCurve.AddPoint(previousPoint.Frequency, HlSplLevelConversion(previousPoint, from, to, referenceCurve), previousPoint.Visible);
            for (int i = 1; i < curve.Count; i++)
            {
                var nextPoint = curve[i];
                ITonePoint currentPoint = previousPoint;
                // The loop stops on the call after GetNextCurvePoint has returned the segment's
                // end point.
                while ((currentPoint = GetNextCurvePoint(previousPoint, nextPoint, currentPoint, referenceCurve)) != null)
                {
                    // Reference comparison: the end point comes back as the same nextPoint
                    // instance. It is skipped here because it is added after the loop with its own
                    // visibility.
                    if (currentPoint != nextPoint)
                    {
                        // The filter limits only inserted points; input points are always kept.
                        if (filterFrequencies == null || filterFrequencies.Contains(currentPoint.Frequency))
                        {
                            returnCurve.AddPoint(currentPoint.Frequency, HlSplLevelConversion(currentPoint, from, to, referenceCurve), false);
                        }
                    }
                }
                previousPoint = nextPoint;
                returnCurve.AddPoint(previousPoint.Frequency, HlSplLevelConversion(previousPoint, from, to, referenceCurve), previousPoint.Visible);
            }
            return returnCurve;
        }

        /// <summary>
        /// Converts one level at the point's own frequency, with no walk and no inserted points;
        /// the result keeps the input's frequency and visibility.
        /// </summary>
        public static ITonePoint HlSplPointConversion(ITonePoint point, GraphType from, GraphType to, HlSplConversionType conversionType)
        {
            if (from == to)
            {
                return point;
            }
            var referenceCurve = new ToneAudiogramCurve(GetReferenceTable(conversionType));
            return new TonePoint(point.Frequency, HlSplLevelConversion(point, from, to, referenceCurve), false, point.Visible);
        }

        static int HlSplLevelConversion(ITonePoint point, GraphType from, GraphType to, IToneAudiogramCurve referenceCurve)
        {
            // Int32.MinValue passes through unchanged; subtracting from it would wrap around in
            // unchecked arithmetic.
            if (point.Level == Int32.MinValue)
            {
                return point.Level;
            }
            // The double reference level is truncated toward zero by the int casts below.
            double lvl = FindSplLevel(point.Frequency, referenceCurve);
            if (from == GraphType.HI && to == GraphType.SPL)
            {
                return point.Level + (int)lvl;
            }
            else if (from == GraphType.SPL && to == GraphType.HI)
            {
                return point.Level - (int)lvl;
            }
            else
            {
                // Public callers return early when from equals to, so this is reached only for
                // differing pairs other than HI/SPL in either direction.
                throw new ArgumentException("The Specified From - To combination is not supported by the HL - SPL conversion");
            }
        }

        /// <summary>
        /// Below 125 Hz no lower entry exists, so lower falls back to the first entry and higher is
        /// that same entry, giving its level with no extrapolation; above 10000 Hz both become the
        /// last entry. On an exact table frequency both searches return the same entry. Between
        /// entries the level is interpolated, for example 1250 Hz in the corrected table lies
        /// between 66 at 1000 and 76 at 1500.
        /// </summary>
        static double FindSplLevel(int frequency, IToneAudiogramCurve referenceCurve)
        {
            if (frequency == Int32.MinValue)
            {
                return AverageConversionLevel;
            }
            ITonePoint lower;
            if ((lower = FindSplPoint(frequency, true, referenceCurve)) == null && referenceCurve.Count > 0)
            {
                lower = referenceCurve[0];
            }
            ITonePoint higher;
            if ((higher = FindSplPoint(frequency, false, referenceCurve)) == null && referenceCurve.Count > 0)
            {
                higher = referenceCurve[referenceCurve.Count - 1];
            }
            double levelNB;
            if (higher.Frequency == lower.Frequency)
            {
                levelNB = lower.Level;
            }
            else
            {
                levelNB = ToneAudiogramCurve.InterpolateLevel(frequency, lower, higher);
            }
            return levelNB;
        }

        /// <summary>
        /// With lower set, scans from the end for the last entry whose frequency is at or below the
        /// given one; otherwise it takes the first entry at or above it. Returns null when no entry
        /// qualifies, including for an empty curve.
        /// </summary>
        static ITonePoint FindSplPoint(int frequency, Boolean lower, IToneAudiogramCurve referenceCurve)
        {
            for (int i = 0; i < referenceCurve.Count; i++)
            {
                if (lower)
                {
                    if (referenceCurve[referenceCurve.Count - 1 - i].Frequency <= frequency)
                    {
                        return referenceCurve[referenceCurve.Count - 1 - i];
                    }
                }
                else
                {
                    if (referenceCurve[i].Frequency >= frequency)
                    {
                        return referenceCurve[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Steps from currentPoint toward pointB to the next table frequency strictly beyond it in
        /// the direction of travel. If that frequency lies before pointB it becomes a new hidden
        /// point; otherwise pointB itself is returned.
        /// </summary>
        static internal ITonePoint GetNextCurvePoint(ITonePoint pointA, ITonePoint pointB, ITonePoint currentPoint, IToneAudiogramCurve referenceCurve)
        {
            // Same level means pointB was already returned, so the walk ends. A different level
            // happens when pointA and pointB share a frequency, so pointB is returned once.
            if (currentPoint.Frequency == pointB.Frequency)
            {
                if (currentPoint.Level == pointB.Level)
                {
                    return null;
                }
                return pointB;
            }
            bool forwards = pointB.Frequency > pointA.Frequency;
            ITonePoint kemarPoint = null;
            if (forwards)
            {
                // Example going from 100 toward 500: searching at 101 finds 125, then searching at
                // 126 finds 250, then 500 is not before pointB, so pointB is returned.
                kemarPoint = FindSplPoint(currentPoint.Frequency + 1, false, referenceCurve);
            }
            else
            {
                kemarPoint = FindSplPoint(currentPoint.Frequency - 1, true, referenceCurve);
            }
            int frequency = pointB.Frequency;
            if (kemarPoint != null)
            {
                if (forwards && kemarPoint.Frequency < frequency)
                {
                    frequency = kemarPoint.Frequency;
                }
                if (!forwards && kemarPoint.Frequency > frequency)
                {
                    frequency = kemarPoint.Frequency;
                }
            }
            if (frequency == pointB.Frequency)
            {
                return pointB;
            }
            // The level is taken on the input segment A to B, not from the table, so the inserted
            // point lies on the original line; its conversion then applies the table level at that
            // frequency.
            int level = ToneAudiogramCurve.InterpolateLevel(frequency, pointA, pointB);
            return new TonePoint(frequency, level, false);
        }

        /// <summary>
        /// Converts each symbol point at its own frequency, keeping its SymbolDefinition and adding
        /// no points. Empty input yields a new empty collection rather than the input instance.
        /// Example: 100 Hz at level 100, HI to SPL with the corrected table: 100+247=347.
        /// </summary>
        public static ISymbolPoints HlSplCurveConversion(ISymbolPoints curve, GraphType from, GraphType to, HlSplConversionType conversionType)
        {
            if (from == to)
            {
                return curve;
            }
            var referenceCurve = new ToneAudiogramCurve( GetReferenceTable(conversionType));
            SpeechLetters returnCurve = new SpeechLetters();
            for (int i = 0; i < curve.Count; i++)
            {
                var nextPoint = curve[i];
                returnCurve.Add(new SymbolPoint(nextPoint.Frequency, HlSplLevelConversion(nextPoint, from, to, referenceCurve), nextPoint.SymbolDefinition));
            }
            return returnCurve;
        }

        /// <summary>
        /// Both boundary curves go through the tone-curve overload and so gain hidden points. The
        /// band's own frequency and level go through HlSplPointConversion, while the symbol and the
        /// colour are copied across.
        /// </summary>
        public static ISeverityBands HlSplCurveConversion(ISeverityBands bands, GraphType from, GraphType to, HlSplConversionType conversionType)
        {
            if (from == to)
            {
                return bands;
            }
            if (bands.Count == 0)
            {
                return bands;
            }
            SeverityBands returnBands = new SeverityBands();
            for (int i = 0; i < bands.Count; i++)
            {
                var newBand = new SeverityBand();
                newBand.LowerBoundaryCurve = HlSplCurveConversion(bands[i].LowerBoundaryCurve, from, to, conversionType);
                newBand.UpperBoundaryCurve = HlSplCurveConversion(bands[i].UpperBoundaryCurve, from, to, conversionType);
                var conversionPoint = HlSplPointConversion(bands[i], from, to, conversionType);
                newBand.Frequency = conversionPoint.Frequency;
                newBand.Level = conversionPoint.Level;
                newBand.SymbolDefinition = bands[i].SymbolDefinition;
                newBand.SeverityColor = ColorConverter.FromColor(bands[i].Color);
                returnBands.Add(newBand);
            }
            return returnBands;
        }
    }
}
