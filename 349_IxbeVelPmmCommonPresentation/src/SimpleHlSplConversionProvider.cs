/*
 * Converts HL and SPL curves with a fixed reference table instead of per-ear fitting details. Both
 * public methods ignore the ear and fitting mode and use
 * ISO_389_7WithKemarAndMonauralCorrectionTable. Hl2Spl adds the table level looked up at each
 * point's frequency, and Spl2Hl subtracts it, so without intermediate points the two undo each
 * other. Before Hl2Spl applies the offset, the input can be densified: for each pair of
 * neighbouring points, frequencies from a chosen FrequencySeries that lie strictly between them
 * get levels interpolated from that pair. The reference tables are static arrays, and the combined
 * tables are derived at type initialization from the ISO_389_7 and KEMAR tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    /// <summary>
    /// Registered under ISimpleHlSplConversionProvider; it also implements
    /// IHlSplConversionProvider, so it can stand where that interface is expected.
    /// </summary>
    [RegisterType(typeof(ISimpleHlSplConversionProvider))]
    public class SimpleHlSplConversionProvider : ISimpleHlSplConversionProvider, IHlSplConversionProvider, IGlobalSingletonDependency
    {
        /// <summary>
        /// Ear and fittingMode are not read; the result depends only on the curve and
        /// createIntermediatePoints.
        /// </summary>
        public IEnumerable<CurvePoint> Hl2Spl(IEnumerable<CurvePoint> curveToConvert, IxbeVel.Pmm.Interface.Ear ear, IxbeVel.Pmm.Interface.FittingMode fittingMode, IntermediatePoints createIntermediatePoints)
        {
            var conversionTable = GetReferenceTable(HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            return HlSplCurveConversion(curveToConvert, conversionTable, createIntermediatePoints);
        }

        /// <summary>
        /// Ear and fittingMode are not read here either, and intermediate points are never created
        /// on this path.
        /// </summary>
        public IEnumerable<CurvePoint> Spl2Hl(IEnumerable<CurvePoint> curveToConvert, IxbeVel.Pmm.Interface.Ear ear, IxbeVel.Pmm.Interface.FittingMode fittingMode)
        {
            var conversionTable = GetReferenceTable(HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection);
            return SplHlCurveConversion(curveToConvert, conversionTable);
        }

        /// <summary>
        /// Returns null for a null input curve; otherwise it yields one output point per input
        /// point with a non-NaN frequency, in input order.
        /// </summary>
        private IEnumerable<CurvePoint> SplHlCurveConversion(IEnumerable<CurvePoint> splCurve, IEnumerable<CurvePoint> conversionCurve)
        {
            if (splCurve == null) return null;
            // The range check runs before the NaN filter, so a point with a NaN frequency but a
            // level outside -50..160 still throws; a NaN level passes because both comparisons are
            // false.
            if (splCurve.Any(x => x.Level < -50 || x.Level > 160)) throw new ArgumentOutOfRangeException("inputCurve", "inputCurve must only contain points a level between -50 and 160 dB");
            // Where is lazy, so points are filtered only when the loop below enumerates them.
            splCurve = splCurve.Where(x => !double.IsNaN(x.Frequency));
            if (conversionCurve != null)
            {
                // The reference curve is sorted ascending by frequency and copied into an array
                // before each lookup by CurvePointConverter.GetLevel.
                var conversionTable = conversionCurve.OrderBy(x => x.Frequency).ToArray();
                List <CurvePoint> result = new List<CurvePoint>();
                foreach (var p in splCurve)
                {
                    try
                    {
                        // HL equals SPL minus the table level at that frequency; for example, 40
                        // dB SPL at 1000 Hz with the table used by Spl2Hl (2.6 + 2 + 2 = 6.6)
                        // gives 33.4 dB HL.
                        result.Add(new CurvePoint(p.Frequency, p.Level - CurvePointConverter.GetLevel(conversionTable, p.Frequency)));
                    }
                    catch 
                    { 
                        result = null; 
                    }
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Counterpart of SplHlCurveConversion that adds the table level, after optionally
        /// inserting intermediate points into the NaN-filtered input.
        /// </summary>
        private IEnumerable<CurvePoint> HlSplCurveConversion(IEnumerable<CurvePoint> hlCurve, IEnumerable<CurvePoint> conversionCurve,
            IntermediatePoints createIntermediatePoints)
        {
            if (hlCurve == null) return null;
            if (hlCurve.Any(x => x.Level < -50 || x.Level > 160)) throw new ArgumentOutOfRangeException("inputCurve", "inputCurve must only contain points a level between -50 and 160 dB");
           
            var inputCurve = hlCurve.Where(x => !double.IsNaN(x.Frequency));
            // Despite its name, conversionTable here holds the densified input curve, not a
            // reference table; the offset is applied to each of its points.
            var conversionTable = CreateIntermediatePoints(inputCurve, createIntermediatePoints);

            if (conversionCurve != null)
            {
                var curve = conversionCurve.OrderBy(x => x.Frequency).ToArray();
                List<CurvePoint> result = new List<CurvePoint>();
                foreach (var p in conversionTable)
                {
                    try
                    {
                        // SPL equals HL plus the table level; for example, 20 dB HL at 2000 Hz
                        // with the table used by Hl2Spl (-1.5 + 12 + 2 = 12.5) gives 32.5 dB SPL.
                        result.Add(new CurvePoint(p.Frequency, p.Level + CurvePointConverter.GetLevel(curve, p.Frequency)));
                    }
                    catch 
                    { 
                        result = null; 
                    }
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Builds the densified curve pair by pair. Each pair contributes its first point plus the
        /// interpolated points between them, and the last input point is appended once at the end.
        /// For example, if the chosen series contains 750, points at 500 and 1000 Hz become 500,
        /// 750 and 1000.
        /// </summary>
        private IEnumerable<CurvePoint> CreateIntermediatePoints(IEnumerable<CurvePoint> inputCurve,
            IntermediatePoints createIntermediatePoints)
        {
            if (createIntermediatePoints == IntermediatePoints.NotExcisting) return inputCurve; //Nothing to create -> return original set
            // Zero or one point has no pair to fill, so the input is returned as is. Count()
            // enumerates the lazy input, and ToArray enumerates it again below.
            if (inputCurve.Count() <= 1) 
                return inputCurve;

            List<CurvePoint> createdList = new List<CurvePoint>();

            CurvePoint[] inputArray = inputCurve.ToArray();
            for(int i = 0; i < inputArray.Length - 1; i++)
            {
                var intermediatePoints = CreateIntermediatePoints(inputArray[i], inputArray[i+1], createIntermediatePoints);
                createdList.AddRange(intermediatePoints);
            }
            createdList.Add(inputArray.Last());
            return createdList;
        }

        private IEnumerable<CurvePoint> CreateIntermediatePoints(CurvePoint point1, CurvePoint point2, IntermediatePoints createIntermediatePoints)
        {
            // Only point1 is included so point2 is not duplicated; it is emitted as the first
            // point of the next pair or by the final Add in the caller.
            List<CurvePoint> result = new List<CurvePoint>() { point1 };

            var frequencies = CreateIntermediateFrequencies(point1.Frequency, point2.Frequency, createIntermediatePoints);
            var points = CreateIntermediatePoints(point1, point2, frequencies); //Do not take the point1 and point2

            result.AddRange(points);

            return result;
        }

        private IEnumerable<CurvePoint> CreateIntermediatePoints(CurvePoint point1, CurvePoint point2, IEnumerable<double> intermediateFrequencies)
        {
            // Select is lazy; the points are computed when the caller's AddRange enumerates them.
            return intermediateFrequencies.Select(x => CreateIntermediatePoint(point1, point2, x));
        }

        private CurvePoint CreateIntermediatePoint(CurvePoint point1, CurvePoint point2, double intermediateFrequency)
        {
            // The level at the new frequency comes from CurvePointConverter.Interpolation between
            // the two neighbouring points.
            double intepolatedLevel = CurvePointConverter.Interpolation(intermediateFrequency, point1.Frequency, point1.Level, point2.Frequency, point2.Level);

            return new CurvePoint(intermediateFrequency, intepolatedLevel);
        }

        /// <summary>
        /// Picks the frequency series for the requested mode and keeps only values strictly between
        /// the two frequencies, so input frequencies are never generated again.
        /// </summary>
        private IEnumerable<double> CreateIntermediateFrequencies(double frequency1, double frequency2, IntermediatePoints createIntermediatePoints)
        {
            IEnumerable<int> frequencyList;
            switch (createIntermediatePoints)
            {
                case IntermediatePoints.NotExcisting: //Only connect the given points
                    frequencyList = new List<int>();
                    break;
                case IntermediatePoints.ThirdOctave:
                    frequencyList = FrequencySeries.ThirdOctave;
                    break;
                case IntermediatePoints.Octave:
                    frequencyList = FrequencySeries.Audiometric;
                    break;
                case IntermediatePoints.Audiometric:
                    frequencyList = FrequencySeries.Audiometric;
                    break;
                default: //Default is no new points
                    frequencyList = new List<int>();
                    break;
            }

            // Equal frequencies fall to the else branch and yield nothing. For a descending pair
            // the matches are reversed, so with an ascending series the new frequencies run from
            // frequency1 toward frequency2.
            if (frequency1 < frequency2) //Check if frequency1 is smaller than frequency2 - Use ASC or DESC ordering
                return frequencyList.Where(x => x > frequency1 && x < frequency2).Select(x => (double)x);
            else 
                return frequencyList.Where(x => x > frequency2 && x < frequency1).Reverse().Select(x => (double)x);
        }

        /// <summary>
        /// Returns the shared static arrays themselves, so any change made through a returned array
        /// affects every later conversion. Unknown values fall back to ISO_389_7Table.
        /// </summary>
        internal static CurvePoint[] GetReferenceTable(HlSplConversionType conversionType)
        {
            switch (conversionType)
            {
                case HlSplConversionType.ISO_389_7:
                    return ISO_389_7Table;
                case HlSplConversionType.ISO_389_7WithKemarCorrection:
                    return ISO_389_7WithKemarCorrectionTable;
                case HlSplConversionType.ISO_389_7WithKemarAndMonauralCorrection:
                    return ISO_389_7WithKemarAndMonauralCorrectionTable;
                default:
                    return ISO_389_7Table;
            }
        }

        /// <summary>
        /// Twelve base levels keyed by frequency from 125 to 10000 Hz. The derived tables read them
        /// by index, so the entries must stay in this order.
        /// </summary>
        internal static CurvePoint[] ISO_389_7Table = new CurvePoint[] {
        new CurvePoint(125, 22.7),  
        new CurvePoint(250, 11),
        new CurvePoint(500, 3.8),
        new CurvePoint(750, 2),
        new CurvePoint(1000, 2.6),
        new CurvePoint(1500, -0.4),
        new CurvePoint(2000, -1.5),
        new CurvePoint(3000, -5.6),
        new CurvePoint(4000, -7.2),
        new CurvePoint(6000, 2.8),
        new CurvePoint(8000, 11.3),
        new CurvePoint(10000, 13.5),
        };

        /// <summary>
        /// Correction levels at the same twelve frequencies, read by index by the derived tables.
        /// </summary>
        internal static CurvePoint[] KemarTable = new CurvePoint[] {
        new CurvePoint(125, 0),  
        new CurvePoint(250, 1), 
        new CurvePoint(500, 2), 
        new CurvePoint(750, 3), 
        new CurvePoint(1000, 2), 
        new CurvePoint(1500, 6), 
        new CurvePoint(2000, 12), 
        new CurvePoint(3000, 15), 
        new CurvePoint(4000, 15), 
        new CurvePoint(6000, 7), 
        new CurvePoint(8000, 2), 
        new CurvePoint(10000, 2), 
        };

        /// <summary>
        /// Static initializers run in textual order, so ISO_389_7Table and KemarTable must stay
        /// declared above this table; otherwise they would still be null when it is built. Each
        /// entry adds an ISO_389_7Table level, a KemarTable level and 2 dB; for 125 Hz that is 22.7
        /// + 0 + 2 = 24.7.
        /// </summary>
        internal static CurvePoint[] ISO_389_7WithKemarAndMonauralCorrectionTable = new CurvePoint[] {
        new CurvePoint(125, ISO_389_7Table[0].Level + KemarTable[0].Level + 2),
        new CurvePoint(250, ISO_389_7Table[1].Level + KemarTable[1].Level + 2), 
        new CurvePoint(500, ISO_389_7Table[2].Level + KemarTable[2].Level + 2), 
        new CurvePoint(750, ISO_389_7Table[3].Level + KemarTable[3].Level + 2), 
        new CurvePoint(1000, ISO_389_7Table[4].Level + KemarTable[4].Level + 2), 
        new CurvePoint(1500, ISO_389_7Table[5].Level + KemarTable[5].Level + 2), 
        new CurvePoint(2000, ISO_389_7Table[6].Level + KemarTable[6].Level + 2), 
        new CurvePoint(3000, ISO_389_7Table[7].Level + KemarTable[7].Level + 2), 
        new CurvePoint(4000, ISO_389_7Table[8].Level + KemarTable[8].Level + 2), 
        new CurvePoint(6000, ISO_389_7Table[9].Level + KemarTable[9].Level + 2), 
        new CurvePoint(8000, ISO_389_7Table[10].Level + KemarTable[10].Level + 2), 
        new CurvePoint(10000, ISO_389_7Table[11].Level + KemarTable[10].Level + 2), 
        };

        /// <summary>
        /// Same sums without the extra 2 dB; for 4000 Hz that is -7.2 + 15 = 7.8. Like the table
        /// above, it depends only on the two base tables declared earlier.
        /// </summary>
        internal static CurvePoint[] ISO_389_7WithKemarCorrectionTable = new CurvePoint[] {
        new CurvePoint(125, ISO_389_7Table[0].Level + KemarTable[0].Level),
        new CurvePoint(250, ISO_389_7Table[1].Level + KemarTable[1].Level), 
        new CurvePoint(500, ISO_389_7Table[2].Level + KemarTable[2].Level), 
        new CurvePoint(750, ISO_389_7Table[3].Level + KemarTable[3].Level), 
        new CurvePoint(1000, ISO_389_7Table[4].Level + KemarTable[4].Level), 
        new CurvePoint(1500, ISO_389_7Table[5].Level + KemarTable[5].Level), 
        new CurvePoint(2000, ISO_389_7Table[6].Level + KemarTable[6].Level), 
        new CurvePoint(3000, ISO_389_7Table[7].Level + KemarTable[7].Level), 
        new CurvePoint(4000, ISO_389_7Table[8].Level + KemarTable[8].Level), 
        new CurvePoint(6000, ISO_389_7Table[9].Level + KemarTable[9].Level), 
        new CurvePoint(8000, ISO_389_7Table[10].Level + KemarTable[10].Level), 
        new CurvePoint(10000, ISO_389_7Table[11].Level + KemarTable[10].Level), 
        };
    }
}
