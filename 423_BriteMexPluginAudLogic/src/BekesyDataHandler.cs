/*
 * Keeps one shared copy of the Bekesy curves and tone audiograms while a measurement runs. Both
 * fields are null outside a measurement, and the getters then read the stored audiogram instead.
 * The first curve lookup copies the stored data, and later point updates and removals edit that
 * copy through GetCurve. StoreBekesyData moves to the main thread, averages fixed-frequency curves
 * into tone audiograms and writes both objects through AudKernelAccess.ChangeData, using
 * AddBekesyDataToDestination to merge them, then resets the fields to null. The clear methods run
 * only when no measurement is active: they reload the stored data, edit it and write it back the
 * same way.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Data.Audiogram.Aud200_8;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// BekesyDataHandler can be used to keep track of the Bekesy Curves while measuring.
    /// </summary>
    public class BekesyDataHandler
    {
        /// <summary>
        /// Guards only the lazy creation of the singleton; the other members read and write the
        /// fields without taking this lock.
        /// </summary>
        private static readonly object dataLock = new object();
        /// <summary>
        /// Null means no measurement is in progress; GetCurve fills it and the store and clear
        /// methods set it back to null.
        /// </summary>
        private BriteMex.Plugin.Aud.BekesyTestData currentBekesyData;
        /// <summary>
        /// Null outside a measurement; filled by ConvertToToneAudiogram or GetBackLastStoredData.
        /// </summary>
        private ToneAudiogramSortedList currentToneAudiograms; // This is needed in case the user has made an edit to the audiogram
        private static BekesyDataHandler instance;
        public event EventHandler DataChanged;

        #region Singleton
        /// <summary>
        /// The constructor is private and reached only through Instance, so the service event is
        /// subscribed once, by the one instance.
        /// </summary>
        private BekesyDataHandler()
        {
            AudService.Instance.AudiogramChanged += new System.EventHandler(Instance_AudiogramChanged);
        }

        /// <summary>
        /// Gets reference to singleton instance of BekesyDataHandler
        /// </summary>
        public static BekesyDataHandler Instance
        {
            get
            {
                lock (dataLock)
                {
                    // The null check and the assignment both run inside the lock, so callers
                    // racing on first access all get the same instance.
                    return instance ?? (instance = new BekesyDataHandler());
                }
            }
        }
        #endregion

        /// <summary>
        /// Passes a change of the service's audiogram on as DataChanged, so listeners refresh the
        /// same way they do after a local edit.
        /// </summary>
        private void Instance_AudiogramChanged(object sender, System.EventArgs e)
        {
            if (DataChanged != null)
                DataChanged(this, new EventArgs());

        }

        /// <summary>
        /// A property that indicates if the Bekesy Data has been uopdated since the test was started.
        /// </summary>
        public bool HasUnsavedData
        {
            // False when no measurement copy exists; otherwise it follows the copy's IsEmpty.
            get { return currentBekesyData == null ? false : !currentBekesyData.IsEmpty; }
        }

        /// <summary>
        /// Returns a clone of the current bekesy data
        /// </summary>
        /// <returns></returns>
        public BekesyTestData GetBekesyTestData()
        {
            // The in-progress copy wins, then the stored audiogram's data, then a new empty
            // object; a clone is returned so callers cannot edit the live data.
            if (currentBekesyData != null)
                return (BekesyTestData)currentBekesyData.Clone();
            if (AudService.Instance.Audiogram != null)
                return (BekesyTestData)AudService.Instance.Audiogram.BekesyTestData.Clone();
            return new BekesyTestData();
        }

        /// <summary>
        /// Returns a clone of the current tone audiograms
        /// </summary>
        /// <returns></returns>
        public IList<IToneAudiogram> GetBekesyToneAudiograms()
        {
            if (currentToneAudiograms != null)
                return (IList<IToneAudiogram>)currentToneAudiograms.Clone();
            // Stored tone audiograms count as Bekesy results only when the audiogram's method is
            // Bekesy; otherwise an empty list is returned.
            if (AudService.Instance.Audiogram != null && AudService.Instance.Audiogram.AudMethod == ToneAudiogramType.Bekesy)
                return (IList<IToneAudiogram>)((ICloneable)AudService.Instance.Audiogram.Tone.Audiograms).Clone();
            return new List<IToneAudiogram>();
        }

        /// <summary>
        /// Searches for a suitable Bekesy curve in the current data. The search is performed using
        /// Output side, left or right and present type, pulsed or steady. If a suitable curve cannot be found
        /// a new curve is created.
        /// </summary>
        /// <param name="iMeasCond">Measurement conditions</param>
        /// <param name="iTonePoint">Current tone data</param>
        /// <param name="frequencyUpdateMethod">How does manual Bekesy update the frequency</param>
        public void UpdateBekesyCurves(IMeasCond iMeasCond, ITonePoint iTonePoint, FrequencyUpdateMethod frequencyUpdateMethod)
        {
            // GetCurve also starts the measurement copy on first use and creates the curve if no
            // curve matches.
            BekesyCurve curve = GetCurve(iMeasCond, frequencyUpdateMethod);

            BekesyPoint bekesyPoint = new BekesyPoint { Freq = iTonePoint.Freq1, Intensity1 = iTonePoint.Intensity1, Intensity2 = iTonePoint.Intensity2 };

            // Except in NewPointEveryFrequencyChange mode, a frequency keeps one point and a new
            // reading replaces it; in that mode repeated readings pile up and are averaged later
            // by ConvertToToneAudiogram.
            if (frequencyUpdateMethod != FrequencyUpdateMethod.NewPointEveryFrequencyChange) // remove the old value
                curve.Curve.RemoveAll(bekesyPoint2 => bekesyPoint2.Freq == iTonePoint.Freq1);

            // Steps back past every point with a higher frequency. Example: frequencies 500, 1000,
            // 2000 and a new 1000 give i = 2, so the list becomes 500, 1000, 1000, 2000; equal
            // frequencies keep arrival order, and an empty list inserts at 0.
            int i = curve.Curve.Count;
            // ensure ordering of frequency
            for (; i > 0 && curve.Curve[i - 1].Freq > iTonePoint.Freq1; i--) ;
            curve.Curve.Insert(i, bekesyPoint);

            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }

        /// <summary>
        /// Ensures that data for a given Output Side, left or right, and Present Type, pulsed or steady,
        /// is available in currentBekesyData.
        /// </summary>
        /// <param name="iMeasCond"></param>
        /// <param name="frequencyUpdateMethod"></param>
        /// <returns></returns>
        private BekesyCurve GetCurve(IMeasCond iMeasCond, FrequencyUpdateMethod frequencyUpdateMethod)
        {
            // The first lookup of a measurement snapshots the stored data; later calls reuse the
            // snapshot until a store or clear sets it back to null.
            if (currentBekesyData == null)
                currentBekesyData = (BekesyTestData)GetBekesyTestData().Clone();
            // Runs at most twice: if no curve matches, one is added and the rescan finds it.
            int index = -1;
            while (index == -1)
            {
                for (int i = 0; i < currentBekesyData.Curves.Count; i++)
                {
                    // A curve matches on ear side, present type and update method; its outputs,
                    // signal types and trans types are then overwritten with the current
                    // conditions, so a change of these on the same side keeps adding to the same
                    // curve.
                    if (MeasCondHelper.GetSide(currentBekesyData.Curves[i].SignalOutput1) == MeasCondHelper.GetSide(iMeasCond.SignalOutput1) &&
                        currentBekesyData.Curves[i].PresentType == iMeasCond.PresentType1 &&
                        currentBekesyData.Curves[i].FrequencyUpdateMethod == frequencyUpdateMethod)
                    {
                        index = i;
                        currentBekesyData.Curves[i].SignalOutput1 = iMeasCond.SignalOutput1;
                        currentBekesyData.Curves[i].SignalOutput2 = iMeasCond.SignalOutput2;
                        currentBekesyData.Curves[i].SignalType1 = iMeasCond.SignalType1;
                        currentBekesyData.Curves[i].SignalType2 = iMeasCond.SignalType2;
                        currentBekesyData.Curves[i].TransType1 = iMeasCond.TransType1;
                        currentBekesyData.Curves[i].TransType2 = iMeasCond.TransType2;
                        break;
                    }
                }
                if (index < 0)
                {
                    currentBekesyData.Curves.Add(new BekesyCurve
                    {
                        Curve = new NorsaVel.BinarySerializer.VarList<BekesyPoint>(),
                        FrequencyUpdateMethod = frequencyUpdateMethod,
                        PresentType = iMeasCond.PresentType1,
                        SignalOutput1 = iMeasCond.SignalOutput1,
                        SignalOutput2 = iMeasCond.SignalOutput2,
                        TransType1 = iMeasCond.TransType1,
                        TransType2 = iMeasCond.TransType2,
                        SignalType1 = iMeasCond.SignalType1,
                        SignalType2 = iMeasCond.SignalType2
                    });
                }
            }
            return currentBekesyData.Curves[index];
        }

        /// <summary>
        /// Loads the stored data into both fields, making them non-null; the clear methods call
        /// this and then store, which resets them. Each stored audiogram must be a
        /// ToneAudiogramData, or the cast throws.
        /// </summary>
        private void GetBackLastStoredData()
        {
            currentBekesyData = GetBekesyTestData();
            IList<IToneAudiogram> curves = GetBekesyToneAudiograms();
            currentToneAudiograms = new ToneAudiogramSortedList();
            foreach (IToneAudiogram iToneAudiogram in curves)
                currentToneAudiograms.Add(iToneAudiogram.MeasCond, (ToneAudiogramData)iToneAudiogram);
        }

        public void ClearBekesyCurve(BekesyCurve curve)
        {
            // The fields are shared with the measuring code, which StoreBekesyData also runs on
            // the main thread.
            if (!Synchronizer.GetInstance(null).IsMainThread)
                throw new Exception("ClearBekesyCurve must be called on the main thread");
            // Reloading stored data would overwrite an in-progress copy, so clearing is allowed
            // only when both fields are null.
            if (currentBekesyData != null || currentToneAudiograms != null)
                throw new Exception("Clear not supported while measuring");
            GetBackLastStoredData();
            // If the curve is not found, Remove returns false and the data is written back
            // unchanged.
            currentBekesyData.Curves.Remove(curve);
            StoreBekesyDataKeepAudiograms();
            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }

        public void ClearAudiogram(IMeasCond measCond)
        {
            if (!Synchronizer.GetInstance(null).IsMainThread)
                throw new Exception("ClearAudiogram must be called on the main thread");
            if (currentBekesyData != null || currentToneAudiograms != null)
                throw new Exception("Clear not supported while measuring");
            GetBackLastStoredData();

            // The curve is emptied rather than removed, because AddBekesyDataToDestination drops
            // the destination's audiogram for this key and re-adds it only when its curve has
            // points.
            currentToneAudiograms[measCond].Curve.Clear();
            StoreBekesyDataKeepAudiograms();
            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }

        public void ClearFrequencyForBekesyCurve(IMeasCond iMeasCond, ITonePoint iTonePoint, FrequencyUpdateMethod frequencyUpdateMethod)
        {
            // GetCurve may start a measurement copy and even add an empty curve; the count check
            // raises DataChanged only when a point was actually removed.
            BekesyCurve curve = GetCurve(iMeasCond, frequencyUpdateMethod);
            int count = curve.Curve.Count;
            curve.Curve.RemoveAll(bekesyPoint => bekesyPoint.Freq == iTonePoint.Freq1);
            if (DataChanged != null && count != curve.Curve.Count)
                DataChanged(this, new EventArgs());
        }

        /// <summary>
        /// For the left side and then the right, takes the first NewPointEveryFrequencyChange curve
        /// with the chosen present type and rebuilds its tone audiogram, averaging each run of
        /// same-frequency points into one measured point. Reads through GetBekesyTestData, so an
        /// in-progress copy is used when one exists.
        /// </summary>
        public void ConvertToToneAudiogram(FixedFrequencySteadyPulsed audiogramSource)
        {
            if (currentToneAudiograms == null)
                currentToneAudiograms = new ToneAudiogramSortedList();
            BekesyTestData bekesyTestData = GetBekesyTestData();
            bool isData = false;
            for (int left = 0; left < 2; left++)
            {
                BekesyCurve curve = null;
                TPresentType present = TPresentType.Steady;
                if (audiogramSource == FixedFrequencySteadyPulsed.Pulsed)
                    present = TPresentType.Pulsed;

                for (int i = 0; i < bekesyTestData.Curves.Count; i++)
                {
                    bool isLeft = MeasCondHelper.IsLeft(bekesyTestData.Curves[i].SignalOutput1);
                    // Pass 0 takes curves whose SignalOutput1 is left and pass 1 takes the others.
                    if (bekesyTestData.Curves[i].FrequencyUpdateMethod == FrequencyUpdateMethod.NewPointEveryFrequencyChange &&
                        ((left == 0) == isLeft) && bekesyTestData.Curves[i].PresentType == present)
                    {
                        curve = bekesyTestData.Curves[i];
                        break;
                    }
                }
                if (curve != null && curve.Curve.Count != 0)
                {
                    isData = true;
                    MeasCond measCond = new MeasCond(AudiometerTestMode.Tone, ToneMeasurementType.Threshold, SpeechMeasurementType.None,
                        curve.SignalOutput1, curve.SignalOutput2, curve.SignalType1, curve.SignalType2, curve.TransType1, curve.TransType2, (short)1, (short)2);
                    measCond.dBWeighting1 = measCond.dBWeighting2 = TdBWeighting.Z;
                    measCond.PresentType1 = measCond.PresentType2 = curve.PresentType;

                    // The old entry for these conditions is removed so that points from an earlier
                    // conversion do not mix with the new ones.
                    if (currentToneAudiograms.IndexOfKey(measCond) >= 0)
                        currentToneAudiograms.Remove(measCond);
                    // The key is measCond itself, while the stored audiogram gets the conditions
                    // returned by MeasCondHelper.CorrectAC2.
                    currentToneAudiograms.Add(measCond, new ToneAudiogramData(MeasCondHelper.CorrectAC2(measCond), new TonePointSortedList()));

                    // Example: points (1000, 40), (1000, 45), (2000, 30) give 1000 Hz with (40 +
                    // 45) / 2 = 42, since integer division truncates, and 2000 Hz with 30.
                    short startFreq = curve.Curve[0].Freq;
                    int intensity1Sum = 0;
                    int intensity2Sum = 0;
                    int count = 0;

                    for (int i = 0, iMax = curve.Curve.Count; i < iMax; i++)
                    {
                        intensity1Sum += curve.Curve[i].Intensity1;
                        // check for undefined.
                        if (curve.Curve[i].Intensity2 == -32767 || intensity2Sum == -32767)
                            intensity2Sum = -32767;
                        else
                            intensity2Sum += curve.Curve[i].Intensity2;
                        count++;

                        // A run ends at the last point or when the next frequency differs, which
                        // depends on the frequency order kept by UpdateBekesyCurves.
                        if (i == iMax - 1 || startFreq != curve.Curve[i + 1].Freq)
                        {
                            TonePoint tonePoint = new TonePoint(
                                startFreq,
                                startFreq,
                                (short)(intensity1Sum / count),
                                intensity2Sum == -32767 ? (short)-32767 : (short)(intensity2Sum / count),
                                TPointStatus.Measured, false);

                            // The indexer sets or replaces the point at this frequency.
                            currentToneAudiograms[measCond].Curve[startFreq] = tonePoint;

                            // Starts the next run; after the last point nothing is reset, because
                            // the loop ends.
                            if (i < iMax - 1)
                            {
                                startFreq = curve.Curve[i + 1].Freq;
                                intensity1Sum = intensity2Sum = count = 0;
                            }
                        }
                    }
                }
            }
            // Raised only when at least one side had points to convert.
            if (isData && DataChanged != null)
                DataChanged(this, new EventArgs());
        }

        /// <summary>
        /// After testing, the bekesy data must be stored in a way that makes it possible to edit the Bekesy Tone Graph.
        /// </summary>
        /// <param name="method"></param>
        /// <param name="audiogramSource"></param>
        public void StoreBekesyData(FrequencyUpdateMethod method, FixedFrequencySteadyPulsed audiogramSource, int pointsPerFixedFrequency)
        {
            if (Synchronizer.GetInstance("BekesyDataHandler.StoreBekesyData (1)") == null) throw new System.NullReferenceException("Synchronizer.Instance is null!");
            // The work is passed to the synchronizer's Invoke so the fields are touched on the
            // main thread, as the clear methods require.
            Synchronizer.GetInstance("BekesyDataHandler.StoreBekesyData (2)").Invoke( // Send to UI/Main thread
                new ThreadStart(delegate
                {
                    StoreBekesyData_ThreadUnsafe(method, audiogramSource, pointsPerFixedFrequency); // Call in correct thread 
                }));
        }

        /// <summary>
        /// Stores like StoreBekesyData_ThreadUnsafe but without ConvertToToneAudiogram, so the
        /// reloaded tone audiograms go back as they were apart from the clear edit. Resetting both
        /// fields afterwards ends the edit.
        /// </summary>
        private void StoreBekesyDataKeepAudiograms()
        {
            AudService.Instance.TryToMakeAudiogramEditable(true); //self fit needs the audiogram "active"
            // The order is fixed: Bekesy data first, tone audiograms second, as
            // AddBekesyDataToDestination checks.
            ICloneable[] data = new ICloneable[] { currentBekesyData, currentToneAudiograms };
            AudKernelAccess.Instance.ChangeData(
                new DataType[] { DataType.BekesyAndToneCurves, DataType.BekesyAndToneCurves },
                data,
                AddBekesyDataToDestination,
                AudStringResources.PerformBekesyTest);
            currentBekesyData = null;
            currentToneAudiograms = null;
        }

        private void StoreBekesyData_ThreadUnsafe(FrequencyUpdateMethod method, FixedFrequencySteadyPulsed audiogramSource, int pointsPerFixedFrequency)
        {
            // No measurement copy means nothing to store.
            if (currentBekesyData == null)
            {
                currentToneAudiograms = null;
                return;
            }
            // An empty measurement is dropped without writing anything.
            if (currentBekesyData.IsEmpty)
            {
                currentBekesyData = null;
                currentToneAudiograms = null;
                return;
            }

            AudService.Instance.TryToMakeAudiogramEditable(true); //self fit needs the audiogram "active"
            // Adds the averaged tone audiograms to currentToneAudiograms before both are handed to
            // ChangeData.
            ConvertToToneAudiogram(audiogramSource);

            ICloneable[] data = new ICloneable[] { currentBekesyData, currentToneAudiograms };
            AudKernelAccess.Instance.ChangeData(
                new DataType[] { DataType.BekesyAndToneCurves, DataType.BekesyAndToneCurves },
                data,
                AddBekesyDataToDestination,
                AudStringResources.PerformBekesyTest);
            // Resetting ends the measurement, so the getters fall back to the stored audiogram.
            currentBekesyData = null;
            currentToneAudiograms = null;
        }

        /// <summary>
        /// Drops the in-progress data without storing it; the getters then return the stored data
        /// again.
        /// </summary>
        public void ClearBekesyData()
        {
            currentBekesyData = null;
            currentToneAudiograms = null;
            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }

        /// <summary>
        /// Merge callback for ChangeData: both arrays must hold two items of the expected types or
        /// an ArgumentException is thrown. Item 0 of the destination is only type-checked; all
        /// writes go to item 1.
        /// </summary>
        private static void AddBekesyDataToDestination(ICloneable[] measurementDataDestination, ICloneable[] measurementDataSource)
        {
            if (measurementDataDestination.Length != 2)
                throw new ArgumentException("BekesyDataHandler.AddBekesyTestDataToDestination says: I expected two measurement destinations. I got this number: " + measurementDataDestination.Length);
            if (!(measurementDataDestination[0] is AudioMeasurement))
                throw new ArgumentException("BekesyDataHandler.AddBekesyTestDataToDestination says: I expected an AudioMeasurement destination (first), but I got this: " + measurementDataDestination[0].GetType());
            AudioMeasurement destination = measurementDataDestination[1] as AudioMeasurement;
            if (destination == null)
                throw new ArgumentException("BekesyDataHandler.AddBekesyTestDataToDestination says: I expected an AudioMeasurement destination (second), but I got this: " + measurementDataDestination[1].GetType());

            if (measurementDataSource.Length != 2)
                throw new ArgumentException("BekesyDataHandler.AddBekesyTestDataToDestination says: I expected two pieces of measurement data. I got this number: " + measurementDataSource.Length);
            BekesyTestData bekesyTestData = measurementDataSource[0] as BekesyTestData;
            if (bekesyTestData == null)
                throw new ArgumentException("BekesyDataHandler.AddBekesyTestDataToDestination says: I expected a BekesyTestData source, but I got this: " + measurementDataSource[0].GetType());
            ToneAudiogramSortedList source = measurementDataSource[1] as ToneAudiogramSortedList;
            if (source == null)
                throw new ArgumentException("BekesyDataHandler.AddBekesyTestDataToDestination says: I expected a ToneAudiogramSortedList source, but I got this: " + measurementDataSource[1].GetType());

            // The Bekesy data object is replaced as a whole.
            destination.BekesyTestData = bekesyTestData;

            foreach (KeyValuePair<IMeasCond, ToneAudiogramData> kvp in source)
            {
                // Each source audiogram first removes the destination entry with the same key, so
                // an empty source curve leaves no entry for that key.
                int i = destination.Tone.Audiograms.IndexOfKey(kvp.Key);
                if (i >= 0)
                    destination.Tone.Audiograms.RemoveAt(i);

                if (kvp.Value.Curve.Count > 0)
                    destination.Tone.Audiograms.Add(kvp.Key, kvp.Value);

                // The method is updated after each entry from whether any audiogram remains; an
                // empty source list leaves AudMethod as it was.
                if (destination.Tone.Audiograms.Count > 0)
                {
                    destination.Tone.Update(new ToneExtraInfo { ManualEntryType = ManualEntryType.NoEntery });
                    destination.AudMethod = ToneAudiogramType.Bekesy;
                }
                else
                    destination.AudMethod = ToneAudiogramType.None;
            }
        }
    }
}
