using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.BinarySerializer;
using BriteMex.LoudnessScaling.DataUtil;

namespace BriteMex.Plugin.Rem.Logic
{
    public static class LoudnessScalingHelpers
    {
        /// <summary>
        /// List of all possible loudness level points
        /// </summary>
        private static List<int> loudnessList = new List<int>
    {
        0,
        5,
        10,
        15,
        20,
        25,
        30,
        35,
        40,
        45,
        50,
    };

        /// <summary>
        /// Default settings amount between every loudness level point
        /// </summary>
        private const int LoudnessScalingsOffsetBetweenMeasurements = 40;

        /// <summary>
        /// Gets the Offset between measurements
        /// </summary>
        /// <returns> </returns>
        public static int GetOffsetBetweenMeasurements()
        {
            return LoudnessScalingsOffsetBetweenMeasurements;
        }

        /// <summary>
        /// Gets the current loudness settings.
        /// </summary>
        /// <returns></returns>
        public static List<int> GetLoudnessList()
        {
            return loudnessList;
        }

        /// <summary>
        /// Fills the loudness scaling with undefined value.
        /// </summary>
        /// <param name="undefinedValue">The undefined value.</param>
        /// <returns></returns>
        public static ExternalTargetRule.Curve24 FillTheLoudnessScalingWithUndefinedValue(int undefinedValue)
        {
            var lsCurve24 = new ExternalTargetRule.Curve24();
            for (int j = 0; j < lsCurve24.Frequencies.Count(); j++)
            {
                lsCurve24[j] = undefinedValue;
            }

            return lsCurve24;
        }

        /// <summary>
        /// Initializes the loudness scaling.
        /// This method initilizes the data list where all the loudness scaling data are stored.
        /// Every loudness level will be initialized with the undefined value. Later we fill this list
        /// with the corresponding values.
        /// </summary>
        /// <param name="undefinedValue">The undefined value.</param>
        /// <param name="countLs">The amount of loudness scaling that were measured.</param>
        /// <returns>List of all loudness scalings that were available for the current patient.</returns>
        public static Dictionary<int, Tuple<LoudnessScalingData, ExternalTargetRule.Curve24, Dictionary<int, ExternalTargetRule.Curve24>, Dictionary<int, ExternalTargetRule.Curve24>>> InitializeTheLoudnessScaling(int undefinedValue, int countLs)
        {
            // Fill the Loudness scaling with undefined values
            Dictionary<int, Tuple<LoudnessScalingData, ExternalTargetRule.Curve24, Dictionary<int, ExternalTargetRule.Curve24>, Dictionary<int, ExternalTargetRule.Curve24>>> tmpLoudnessScaling = new Dictionary<int, Tuple<LoudnessScalingData, ExternalTargetRule.Curve24, Dictionary<int, ExternalTargetRule.Curve24>, Dictionary<int, ExternalTargetRule.Curve24>>>();
            for (int i = 0; i < countLs; i++)
            {
                ExternalTargetRule.Curve24 lsCurve24 = FillTheLoudnessScalingWithUndefinedValue(undefinedValue);
                // Status uses 0 for "not measured" and 1 for "measured", independent of
                // undefinedValue.
                ExternalTargetRule.Curve24 statusCurve = FillTheLoudnessScalingWithUndefinedValue(0);
                Dictionary<int, ExternalTargetRule.Curve24> lsCurve24PerLevel = new Dictionary<int, ExternalTargetRule.Curve24>();

                foreach (int ls in loudnessList)
                {
                    // Every level key is mapped to the same curve instance, and the same
                    // dictionary is stored as both Item3 and Item4. Writing into one level's curve
                    // changes every level and both ears, so callers must replace entries rather
                    // than edit them in place, as LoadLoudnessScaling does.
                    lsCurve24PerLevel.Add(ls, lsCurve24);
                }

                // Item1 is null here, so code that reads settings or Id from these entries, such
                // as FindLoudnessDataWithTheSameMeasurementSettings, will throw unless
                // LoadLoudnessScaling has replaced the entry first.
                tmpLoudnessScaling.Add(i, Tuple.Create<LoudnessScalingData, ExternalTargetRule.Curve24, Dictionary<int, ExternalTargetRule.Curve24>, Dictionary<int, ExternalTargetRule.Curve24>>(null, statusCurve, lsCurve24PerLevel, lsCurve24PerLevel)); ;
            }

            return tmpLoudnessScaling;
        }

        /// <summary>
        /// Fills the loudness scaling.
        /// This method will be used for preprocessing the loudness scaling values that exist in the database.
        /// It will fill the loudness scaling list (see 'tmpLoudnessScaling' in 'PreprocessLoudnessScaling' method) with corresponding values.
        /// </summary>
        /// <param name="undefinedValue">The undefined value.</param>
        /// <param name="lsv">The loudness scaling point that should be filled.</param>
        /// <returns></returns>
        public static ExternalTargetRule.Curve24 FillTheLoudnessScaling(int undefinedValue, KeyValuePair<int, List<System.Windows.Point>> lsv)
        {
            ExternalTargetRule.Curve24 lsCurve24 = new ExternalTargetRule.Curve24();
            for (int i = 0; i < lsCurve24.Frequencies.Count(); i++)
            {
                lsCurve24[i] = undefinedValue;
                if (lsv.Value != null && lsv.Value.Exists(a => a.X.Equals(lsCurve24.Frequencies[i])))
                {
                    // When several points share a frequency, only the first one's Y value is used.
                    // X is compared for exact equality with the curve frequency, so a point that
                    // is off by any rounding leaves that frequency undefined.
                    lsCurve24[i] = lsv.Value.FirstOrDefault(a => a.X.Equals(lsCurve24.Frequencies[i])).Y;
                }
            }

            return lsCurve24;
        }

        /// <summary>
        /// Fills the status curve for loudness scaling.
        /// </summary>
        /// <param name="lsv">Loudness scaling value point.</param>
        /// <param name="statusCurve">Loudness scaling status curve, this curve will represent all frequencies
        /// that were measured during the loudness scaling procedure.</param>
        public static void FillTheStatusCurveForLoudnessScaling(KeyValuePair<int, List<System.Windows.Point>> lsv, ExternalTargetRule.Curve24 statusCurve)
        {
            for (int i = 0; i < statusCurve.Frequencies.Count(); i++)
            {
                if (lsv.Value != null && lsv.Value.Exists(a => a.X.Equals(statusCurve.Frequencies[i])))
                {
                    // Marks are only ever set and never cleared, so the status curve ends up as
                    // the union of measured frequencies across all levels and both ears.
                    statusCurve[i] = 1;
                }
            }
        }

        /// <summary>
        /// Filters the loudness scaling for opposite ear.
        /// Will fill the dictionary with data from the opposite ear, the data should match all aspects of
        /// the original loudness scaling measurement so we can copy it to the new LS.
        /// </summary>
        /// <param name="lsData">The data.</param>
        /// <param name="loudnessScalingOppList">The loudness scaling opposite.</param>
        /// <param name="currentOpp">The current opp.</param>
        /// <param name="addedLSList">The added list.</param>
        public static void FilterTheLoudnessScalingForOppositeEar(LoudnessScalingData lsData, VarList<LoudnessScalingData> loudnessScalingOppList, Dictionary<int, DateTime> currentOpp, Dictionary<int, DateTime> addedLSList)
        {
            DateTime dateOnly = lsData.Id.Date;
            // Only measurements from the same calendar day with identical signal type, aided
            // state, method and UCL offset count as a pair. SignalOutput is not compared here,
            // although it is compared when grouping measurements. The result is ordered newest
            // first by time of day.
            var filteredList = loudnessScalingOppList.Select(d => new { d.Id, d.LsMeasSettings }).Distinct().Where(d => d.Id.Date.Equals(dateOnly) && d.LsMeasSettings.SignalType.Equals(lsData.LsMeasSettings.SignalType) && d.LsMeasSettings.Aided.Equals(lsData.LsMeasSettings.Aided) && d.LsMeasSettings.Method.Equals(lsData.LsMeasSettings.Method) && d.LsMeasSettings.UclOffet.Equals(lsData.LsMeasSettings.UclOffet)).OrderByDescending(d => d.Id.Date).ThenByDescending(d => d.Id.Hour).ThenByDescending(d => d.Id.Minute).ThenByDescending(d => d.Id.Second).Select(d => d.Id);

            if (filteredList != null)
            {
                int counter = 0;
                foreach (DateTime d in filteredList)
                {
                    // Opposite-ear measurements already paired with an earlier entry are skipped.
                    // Counter keys stay dense, from 0 upward, over the ones that remain.
                    if (!addedLSList.ContainsValue(d))
                    {
                        currentOpp.Add(counter, d);

                        counter++;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the loudness scaling.
        /// This method is used to preprocess the loudness scalings for later usage.
        /// Will fill the tmpLoudnessScaling dictionary (initialized in 'InitializeTheLoudnessScaling' method).
        /// Every value will be filled with the corresponding value of loudness scaling that was returned by the database.
        /// </summary>
        /// <param name="loudnessScalingList">The loudness scaling list.</param>
        /// <param name="loudnessScalingOppList">The loudness scaling opposite list.</param>
        /// <param name="undefinedValue">The undefined value used for initialization.</param>
        /// <param name="tmpLoudnessScaling">The temporary loudness scaling.</param>
        public static void LoadLoudnessScaling(VarList<LoudnessScalingData> loudnessScalingList, VarList<LoudnessScalingData> loudnessScalingOppList, int undefinedValue, Dictionary<int, Tuple<LoudnessScalingData, ExternalTargetRule.Curve24, Dictionary<int, ExternalTargetRule.Curve24>, Dictionary<int, ExternalTargetRule.Curve24>>> tmpLoudnessScaling)
        {
            Dictionary<int, DateTime> currentOpp = new Dictionary<int, DateTime>();
            Dictionary<int, DateTime> addedLSList = new Dictionary<int, DateTime>();
            int tmpIdx = -1;

            for (int i = 0; i < loudnessScalingList.Count; i++)
            {
                // New curve and dictionary instances are created for each measurement, so these
                // entries do not share the aliasing set up by InitializeTheLoudnessScaling.
                var lsFull = Tuple.Create<LoudnessScalingData, ExternalTargetRule.Curve24, Dictionary<int, ExternalTargetRule.Curve24>, Dictionary<int, ExternalTargetRule.Curve24>>(new LoudnessScalingData(), new ExternalTargetRule.Curve24(), //data, status curve
                    new Dictionary<int, ExternalTargetRule.Curve24>(), new Dictionary<int, ExternalTargetRule.Curve24>());
                lsFull.Item1.InitializeFrom(loudnessScalingList[i]);

                currentOpp = new Dictionary<int, DateTime>();
                FilterTheLoudnessScalingForOppositeEar(loudnessScalingList[i], loudnessScalingOppList, currentOpp, addedLSList);

                foreach (int lsLevel in loudnessList)
                {
                    // If no contour exists for this level, the default pair has a null Value, and
                    // the fill helpers then leave the curve undefined and the status unchanged.
                    var loudnessGraph = loudnessScalingList[i].ContourCurves10.FirstOrDefault(a => a.Key.Equals(lsLevel));

                    var lsCurve = FillTheLoudnessScaling(undefinedValue, loudnessGraph);
                    lsFull.Item3[lsLevel] = lsCurve;

                    FillTheStatusCurveForLoudnessScaling(loudnessGraph, lsFull.Item2);

                    // Reset on every level so that tmpIdx only stays set when a pairing was found;
                    // since currentOpp does not change inside this loop, all levels get the same
                    // pairing result.
                    tmpIdx = -1;

                    ExternalTargetRule.Curve24 lsCurveGl = FillTheLoudnessScalingWithUndefinedValue(undefinedValue);

                    if (currentOpp.Count > 0)
                    {
                        // Key 0 is the most recent matching opposite-ear measurement on the same
                        // day that has not already been paired.
                        tmpIdx = currentOpp.First().Key;
                        // FirstOrDefault on the list returns null if no item has that Id, which
                        // would throw here. The Ids come from the same list, so a match exists.
                        KeyValuePair<int, List<System.Windows.Point>> loudnessGraphGl =
                            loudnessScalingOppList.FirstOrDefault(a => a.Id.Equals(currentOpp[tmpIdx])).ContourCurves10
                                .FirstOrDefault(a => a.Key.Equals(lsLevel));

                        lsCurveGl = FillTheLoudnessScaling(undefinedValue, loudnessGraphGl);
                        FillTheStatusCurveForLoudnessScaling(loudnessGraphGl, lsFull.Item2);
                    }

                    lsFull.Item4[lsLevel] = lsCurveGl;
                }

                if (tmpIdx != -1)
                {
                    // The opposite-ear measurement used for this entry is recorded under this
                    // index so later entries skip it, which keeps each opposite-ear measurement
                    // paired at most once.
                    addedLSList.Add(i, currentOpp[tmpIdx]);
                    currentOpp.Remove(tmpIdx);
                }

                // Entries with indices at or above loudnessScalingList.Count keep whatever they
                // held before this call.
                tmpLoudnessScaling[i] = lsFull;
            }
        }

        /// <summary>
        /// Finds the loudness data with the same measurement settings.
        /// </summary>
        /// <param name="loudnessdata">The loudnessdata.</param>
        /// <param name="cacheList">The cache list.</param>
        public static void FindLoudnessDataWithTheSameMeasurementSettings(Dictionary<int, Tuple<LoudnessScalingData, ExternalTargetRule.Curve24, Dictionary<int, ExternalTargetRule.Curve24>, Dictionary<int, ExternalTargetRule.Curve24>>> loudnessdata, Dictionary<int, Tuple<DateTime, LsMeasCond>> cacheList)
        {
            // The cache is rebuilt from scratch on every call and holds nothing from earlier runs.
            if (cacheList.Count > 0)
            {
                cacheList.Clear();
            }

            // Keyed by dictionary key, newest first. Seconds are the finest time used, so ties
            // fall back to the key in descending order.
            var measurementList = loudnessdata.Select(d => new { d.Key, d.Value.Item1.Id, d.Value.Item1.LsMeasSettings }).Distinct().OrderByDescending(d => d.Id.Date).ThenByDescending(d => d.Id.Hour).ThenByDescending(d => d.Id.Minute).ThenByDescending(d => d.Id.Second).ThenByDescending(d => d.Key).ToDictionary(d => d.Key);
            // dd is the same dictionary, so the nested loops compare every pair of entries,
            // including each entry with itself.
            var dd = measurementList;

            int re = -1;
            if (measurementList != null)
            {
                foreach (var ids in measurementList)
                {
                    foreach (var pd in dd)
                    {
                        if (ids.Value.LsMeasSettings.SignalType.Equals(pd.Value.LsMeasSettings.SignalType))
                        {
                            if (ids.Value.LsMeasSettings.UclOffet.Equals(pd.Value.LsMeasSettings.UclOffet))
                            {
                                if (ids.Value.LsMeasSettings.Aided.Equals(pd.Value.LsMeasSettings.Aided))
                                {
                                    if (ids.Value.LsMeasSettings.Method.Equals(pd.Value.LsMeasSettings.Method))
                                    {
                                        // need to adjust when this setting is going to be used.
                                        if (ids.Value.LsMeasSettings.SignalOutput.Equals(pd.Value.LsMeasSettings.SignalOutput))
                                        {
                                            // An entry is only cached if some other entry shares
                                            // all five settings. Each member of such a group is
                                            // stored once, with its Id and settings.
                                            if (ids.Key != pd.Key)
                                            {
                                                re = pd.Key;
                                                if (!cacheList.ContainsKey(re))
                                                {
                                                    cacheList.Add(re, Tuple.Create<DateTime, LsMeasCond>(pd.Value.Id, pd.Value.LsMeasSettings));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
