/*
 * Builds the LsXml print model for loudness scaling results. Non-empty measurements are grouped
 * into rows holding at most one left and one right measurement that match by day and test setup.
 * For each row, contour images are rendered for both sides. For each frequency present on either
 * side, a pair of function images with comments is added. Left is always drawn blue and right red.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin.Aud.Logic;

using static BriteMex.Plugin.Aud.AudStringResources;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class LsXmlFactory
    {
        public static LsXml CreateLsXml(double contourWidth, double functionWidth, IEnumerable<LoudnessScalingData> backupLsData)
        {
            List<LRMeasurementPair> lsRows = PairMeasurement2Rows(GetNonEmptyData(backupLsData));

            LsXml lsXml = new LsXml
            {
                ContourWidth = contourWidth,
                FunctionWidth = functionWidth
            };

            foreach (LRMeasurementPair lsRow in lsRows)
            {
                LsMeasurementXml lsM = new LsMeasurementXml();
                lsXml.Measurements.Add(lsM);
                // A row always has at least one side set, so the title comes from the left
                // measurement when present, otherwise from the right.
                lsM.Title = CreateHeaderText(lsRow.LeftData ?? lsRow.RightData);
                // Both contour images are requested even when one side is missing, in which case
                // null curves are passed.
                lsM.LeftContourGraph = LsContourGraphPrint.DrawGraphBase64(lsRow.LeftData?.ContourCurves, contourWidth, Brushes.Blue);
                lsM.RightContourGraph = LsContourGraphPrint.DrawGraphBase64(lsRow.RightData?.ContourCurves, contourWidth, Brushes.Red);

                foreach (LRFunctionPair pair in PairFunctionData(lsRow))
                {
                    // PairFunctionData never yields a pair with both sides null, so the right
                    // function supplies the frequency when the left is absent.
                    var freq = pair.LeftData?.Frequency ?? pair.RightData.Frequency;
                    // The label is formatted with the invariant culture, and the norm curve for
                    // the frequency is fetched for each side. A missing side gets an empty comment
                    // and null points and fit.
                    var xmlFunc = new LsFunctionXml
                    {
                        Frequency = freq,
                        LeftComment = pair.LeftData != null ? pair.LeftData.Comment : "",
                        RightComment = pair.RightData != null ? pair.RightData.Comment : "",
                        LeftFunctionGraph = LsFunctionGraphPrint.DrawGraphBase64(
                                                    pair.LeftData?.IncludedDataPoints,
                                                    pair.LeftData?.ExcludedDataPoints,
                                                    freq.ToString(System.Globalization.CultureInfo.InvariantCulture) + Hz,
                                                    pair.LeftData?.DataFit,
                                                    LoudnessScalingDataHandler.GetFittedNormCurve(freq),
                                                    functionWidth,
                                                    Brushes.Blue),
                        RightFunctionGraph = LsFunctionGraphPrint.DrawGraphBase64(
                                                     pair.RightData?.IncludedDataPoints,
                                                     pair.RightData?.ExcludedDataPoints,
                                                     freq.ToString(System.Globalization.CultureInfo.InvariantCulture) + Hz,
                                                     pair.RightData?.DataFit,
                                                     LoudnessScalingDataHandler.GetFittedNormCurve(freq),
                                                     functionWidth,
                                                     Brushes.Red)
                    };
                    lsM.FunctionGraphs.Add(xmlFunc);
                }
            }

            return lsXml;
        }

        private static IEnumerable<LoudnessScalingData> GetNonEmptyData(IEnumerable<LoudnessScalingData> backupLsData)
        {
            // Both branches drop measurements flagged IsEmpty. The backup list is only read when
            // the handler singleton has not been instantiated.
            return LoudnessScalingDataHandler.IsInstantiated ? LoudnessScalingDataHandler.Instance.QueryLoudnessScalingData(lsData => !lsData.IsEmpty) : backupLsData.Where(lsData => !lsData.IsEmpty);
        }

        /// <summary>
        /// Aligns the two sides' functions by frequency, and one-sided rows map straight through.
        /// Otherwise a left outer join keeps every left function with its same-frequency right
        /// partner or null, and right functions whose frequency is absent on the left are added
        /// alone. Example: left 500 and 1000, right 1000 and 2000 give (500, none), (1000, 1000),
        /// (none, 2000) after sorting.
        /// </summary>
        private static IEnumerable<LRFunctionPair> PairFunctionData(LRMeasurementPair lsRow)
        {
            if (lsRow.LeftData == null)
            {
                return lsRow.RightData.LoudnessScalingFunctions.Select(r => new LRFunctionPair { LeftData = null, RightData = r });
            }
            if (lsRow.RightData == null)
            {
                return lsRow.LeftData.LoudnessScalingFunctions.Select(r => new LRFunctionPair { LeftData = r, RightData = null });
            }
            var leftF = lsRow.LeftData.LoudnessScalingFunctions;
            var rightF = lsRow.RightData.LoudnessScalingFunctions;

            var both = from l in leftF
                       join r in rightF on l.Frequency equals r.Frequency into ps
                       from p in ps.DefaultIfEmpty()
                       select new LRFunctionPair { LeftData = l, RightData = p };

            // Except compares by frequency through FreqFunctionComparer and, being a set
            // operation, yields each such frequency only once.
            var onlyRight = rightF.Except(leftF, new FreqFunctionComparer()).Select(r => new LRFunctionPair { LeftData = null, RightData = r });

            return both.Union(onlyRight).OrderBy(f => f.Frequency);
        }

        /// <summary>
        /// Greedy pairing over measurements sorted newest first, so only neighbours in that order
        /// can pair. One measurement waits as pending, and the next joins it only if it is from the
        /// other side and Matches. Otherwise the pending one becomes a row alone and the new one
        /// takes its place. Example: a left at 10:00, a matching right at 09:00 the same day, then
        /// an older left give rows (left, right) and (left, none).
        /// </summary>
        private static List<LRMeasurementPair> PairMeasurement2Rows(IEnumerable<LoudnessScalingData> allLsData)
        {
            LoudnessScalingData data1 = null;

            var sorted = from d in allLsData
                         orderby d.ActionStatus.DateTime descending
                         select d;

            List<LRMeasurementPair> result = new List<LRMeasurementPair>();

            foreach (LoudnessScalingData data in sorted)
            {
                if (data1 == null)
                {
                    // take one
                    data1 = data;
                    continue;
                }


                if (data1.ActionStatus.IsLeft != data.ActionStatus.IsLeft && Matches(data1, data))
                {
                    // take both and continue
                    result.Add(new LRMeasurementPair(data1, data));

                    data1 = null;
                    continue;

                }

                result.Add(new LRMeasurementPair(data1, null));
                data1 = data;
            }
            // A measurement still pending at the end has no later candidate, so it gets a row of
            // its own.
            if (data1 != null)
            {
                // last one
                result.Add(new LRMeasurementPair(data1, null));
            }

            return result;
        }

        /// <summary>
        /// True only for the same calendar date and when the helper's Matches accepts the first
        /// measurement against the second's signal, transducer, method and simple aided condition.
        /// </summary>
        public static bool Matches(LoudnessScalingData lsData1, LoudnessScalingData lsData2)
        {
            if (lsData1.ActionStatus.DateTime.Date != lsData2.ActionStatus.DateTime.Date)
            {
                return false;
            }

            return LoudnessScalingDataHelper.Matches(lsData1,
                    LoudnessScalingDataHelper.GetSignal(lsData2),
                    LoudnessScalingDataHelper.GetTransducer(lsData2),
                    lsData2.Method,
                    LoudnessScalingDataHelper.GetAidedConditionSimple(lsData2));
        }

        /// <summary>
        /// ToShortDateString formats the date with the current culture.
        /// </summary>
        private static string CreateHeaderText(LoudnessScalingData lsData)
        {
            return EnumUtil.Signal2String(LoudnessScalingDataHelper.GetSignal(lsData)) +
                   SpaceHyphenSpace +
                   EnumUtil.TransducerSelectionToString(LoudnessScalingDataHelper.GetTransducer(lsData)) +
                   SpaceHyphenSpace +
                   EnumUtil.LoudnessScalingMethodToString(lsData.Method) +
                   SpaceHyphenSpace +
                   EnumUtil.ToString(LoudnessScalingDataHelper.GetAidedConditionSimple(lsData)) +
                   SpaceHyphenSpace + "(" + lsData.ActionStatus.DateTime.ToShortDateString() + ")";
        }

        /// <summary>
        /// The constructor files the arguments under Left or Right by the first argument's IsLeft
        /// flag, whatever order they come in. The first argument must not be null, and two
        /// same-side arguments throw ArgumentException.
        /// </summary>
        private class LRMeasurementPair
        {
            public LoudnessScalingData LeftData { get; private set; }

            public LoudnessScalingData RightData { get; private set; }

            public LRMeasurementPair(LoudnessScalingData data1, LoudnessScalingData data2)
            {
                if (data1 != null && data2 != null && data1.ActionStatus.IsLeft == data2.ActionStatus.IsLeft)
                {
                    throw new ArgumentException("Both arguments are same side. Expected one Left and one Right side argument");
                }
                if (data1.ActionStatus.IsLeft)
                {
                    LeftData = data1;
                    RightData = data2;
                }
                else
                {
                    LeftData = data2;
                    RightData = data1;
                }
            }
        }

        private class LRFunctionPair
        {
            public LoudnessScalingFunction LeftData { get; set; }

            public LoudnessScalingFunction RightData { get; set; }

            /// <summary>
            /// Used as the sort key in PairFunctionData, where at least one side is always set.
            /// </summary>
            public int Frequency => LeftData?.Frequency ?? RightData.Frequency;
        }

        /// <summary>
        /// Treats functions as equal when their frequencies are equal. The hash uses the same
        /// frequency, so equal items hash alike, and null hashes to 0.
        /// </summary>
        private class FreqFunctionComparer : IEqualityComparer<LoudnessScalingFunction>
        {
            public bool Equals(LoudnessScalingFunction x, LoudnessScalingFunction y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }
                if (x == null || y == null)
                {
                    return false;
                }
                return x.Frequency == y.Frequency;
            }

            public int GetHashCode(LoudnessScalingFunction x)
            {
                if (x == null)
                {
                    return 0;
                }
                return x.Frequency.GetHashCode();
            }
        }
    }
}
