using System;
using System.Collections;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    /// <summary>
    ///  Tinnitus class, it represents three things for the current patient:
    ///  1. Pitch
    ///  2. Loudness
    ///  3. Time of a specific Tinnitus Measurement performed by the HP
    /// </summary>
    public class TinnitusPoint
    {
        public int PitchFrequency{get; private set;}
        public double LoudnessLevel {get; private set;}
        public bool IsBinaural {get; private set;}
        public DateTime SessionTime {get; private set;}
        public TinnitusPoint (int pitchMatching, double loudnessMatching, DateTime sessionTime, bool isBinaural = false)
        {
            PitchFrequency = pitchMatching;
            LoudnessLevel = loudnessMatching;
            IsBinaural = isBinaural;
            SessionTime = sessionTime;
        }
    }


    /// <summary>
    /// Points are kept in a SortedList keyed by frequency, so index order is ascending frequency
    /// and there is at most one point per frequency.
    /// </summary>
    public class ToneAudiogramCurve : IToneAudiogramCurve, IToneAudiogramCurveEx, ICloneable
    {
        public event AudiogramCurveChangedEventHandler AudiogramCurveChanged;

        protected SortedList curve = new SortedList();
        public const int MaxFrequency = 10000;
        public const int MinFrequency = 125;

        private TTransType transducerType;

        private TransducerCategory transducerCategory;
        private ToneAudiogramType audiogramType;
        private GraphType dBWeighting;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="initialPoints">Array of TonePoints</param>
        public ToneAudiogramCurve(TonePoint[] initialPoints)
        {
            InitializeCurve(initialPoints);
        }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ToneAudiogramCurve()
        {
        }

        public TTransType TransducerType
        {
            get { return transducerType; }
            set { transducerType = value; }
        }

        public TransducerCategory TransducerCategory
        {
            get { return transducerCategory; }
            set { transducerCategory = value; }
        }

        public ToneAudiogramType AudiogramType
        {
            get { return audiogramType; }
            set { audiogramType = value; }
        }

        public GraphType DBWeighting
        {
            get { return dBWeighting; }
            set { dBWeighting = value; }
        }

        public bool AnyVisiblePoints
        {
            get
            {
                foreach (DictionaryEntry t in curve)
                {
                    if (((TonePoint)t.Value).Visible) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Initializes the curve by inserting TonePoints to the curve
        /// </summary>
        /// <param name="initialPoints">Array of TonePoints</param>
        private void InitializeCurve(TonePoint[] initialPoints)
        {
            // Points are cloned so later changes to the caller's array do not affect this curve; a
            // duplicate frequency overwrites the earlier point.
            for (int i = 0; i < initialPoints.Length; ++i) curve[initialPoints[i].Frequency] = initialPoints[i].Clone();
        }

        /// <summary>
        /// Subtracts gain[i] from the level of the i-th point. For example, level 500 with gain 200
        /// gives 300. The gain array must have at least Count entries, or the loop throws.
        /// </summary>
        public void InitializePredictedAidedCurve(IToneAudiogramCurve initialCurve, int[] gain)
        {
            curve.Clear();
            for (int i = 0; i < initialCurve.Count; ++i)
            {
                int newValue = initialCurve[i].Level - gain[i];
                // The new points use the default flags from the two-argument constructor, not the
                // source points' flags.
                curve.Add(initialCurve[i].Frequency, new TonePoint(initialCurve[i].Frequency, newValue));
            }
            OnCurveChanged(null, AudiogramCurveOperation.ModifyCurve);
        }


        /// <summary>
        /// Initializes the curve data from a ToneAudiogramCurve
        /// </summary>
        /// <param name="initialCurve"></param>
        public virtual void InitializeCurve(ToneAudiogramCurve initialCurve)
        {
            // Raises a single ModifyCurve event after the whole copy, not one event per point.
            CoreInitialize(initialCurve);
            OnCurveChanged(null, AudiogramCurveOperation.ModifyCurve);
        }

        protected internal void CoreInitialize(ToneAudiogramCurve initialCurve)
        {
            curve.Clear();
            // Clear happens first, so passing this same curve as the source leaves it empty.
            for (int i = 0; i < initialCurve.Count; ++i) curve.Add(initialCurve[i].Frequency, ((TonePoint)initialCurve[i]).Clone());

            audiogramType = initialCurve.audiogramType;
            transducerCategory = initialCurve.transducerCategory;
            transducerType = initialCurve.transducerType;
            DBWeighting = initialCurve.DBWeighting;
        }


        /// <summary>
        /// Returns the TonePoint at a specified index
        /// </summary>
        /// <param name="index"></param>
        public ITonePoint this[int index]
        {
            get
            {
                if (index < curve.Count) return ((ITonePoint)curve.GetByIndex(index));

                // The error is traced before throwing; negative indexes fall through to
                // GetByIndex, which throws ArgumentOutOfRangeException.
                OdsTrace.Instance.WriteError(string.Format("Index out of Range Lenght = {0}, Requested Index = {1}", curve.Count, index));

                throw new IndexOutOfRangeException();
            }
        }

        public ITonePoint GetTonePoint(int Frequency)
        {
            // SortedList returns null for a missing key, so this never throws for an absent
            // frequency.
            return (ITonePoint)curve[Frequency];
        }


        /// <summary>
        /// Updates the level for a specified frequency.
        /// If frequency does not exist a new point will be added to the curve.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="level"></param>
        public virtual void SetPoint(int frequency, int level)
        {
            // An existing point is updated in place and made visible again, keeping its Deletable
            // flag and initial level.
            TonePoint point = (TonePoint)curve[frequency];
            if (point != null)
            {
                point.Level = level;
                point.Visible = true;
            }
            else
            {
                // New points are always created deletable.
                curve[frequency] = new TonePoint(frequency, level, true);
            }
            OnCurveChanged((TonePoint)curve[frequency], AudiogramCurveOperation.SetPoint);
        }

        /// <summary>
        /// Updates the level for a specified frequency.
        /// If frequency does not exist a new point will be added to the curve.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="level"></param>
        /// <param name="noResponse"></param>
        /// <param name="maskingLevel"></param>
        public virtual void SetPoint(int frequency, int level, bool noResponse, int maskingLevel)
        {
            TonePoint point = (TonePoint)curve[frequency];
            if (point != null)
            {
                point.Level = level;
                point.Visible = true;
                point.NoResponse = noResponse;
                point.MaskingLevel = maskingLevel;
            }
            else
            {
                curve[frequency] = new TonePoint(frequency, level, true, true, maskingLevel, noResponse);
            }
            OnCurveChanged((TonePoint)curve[frequency], AudiogramCurveOperation.SetPoint);
        }

        /// <summary>
        /// Deletes the point at the specified frequency
        /// </summary>
        /// <param name="frequency"></param>
        public virtual void DeletePoint(int frequency)
        {
            // Only deletable points may be removed; a fixed point or an absent frequency throws
            // UndeletableException.
            TonePoint point = (TonePoint)curve[frequency];
            if (point != null)
            {
                if (point.Deletable)
                {
                    curve.Remove(frequency);
                    OnCurveChanged(point, AudiogramCurveOperation.DeletePoint);
                }
                else
                {
                    OdsTrace.Instance.WriteWarning(string.Format("The point ({0},{1})  Hz, 1/10 dB, is not deletable", point.Frequency, point.Level));
                    throw new UndeletableException();
                }
            }
            else
            {
                OdsTrace.Instance.WriteWarning(string.Format("Point at {0} Hz cannot be deleted. Point does not exist", frequency));
                throw new UndeletableException(OdsResourceManager.Instance.GetString("strPointDoesNotExist"));
            }
        }

        /// <summary>
        /// Readonly Property which returns the number of points in the curve
        /// </summary>
        public int Count
        {
            get { return (curve.Count); }
        }

        public bool IsEmpty
        {
            get { return (Count == 0); }
        }

        /// <summary>
        /// Clears all the points
        /// </summary>
        public void ClearCurve()
        {
            // Deletable points are removed, and fixed points are reset to their initial level and
            // hidden. The index advances only when nothing was removed.
            int i = 0;
            while (i < curve.Count)
            {
                if (((TonePoint)curve.GetByIndex(i)).Deletable) curve.RemoveAt(i);
                else
                {
                    ((TonePoint)curve.GetByIndex(i)).ReinitalizePoint();
                    ++i;
                }
            }
            OnCurveChanged(null, AudiogramCurveOperation.ClearCurve);
        }

        #region Event Functions

        /// <summary>
        /// Called when a change has been made to the curve. Triggers the CurveChanged event
        /// </summary>
        protected void OnCurveChanged(TonePoint point, AudiogramCurveOperation operation)
        {
            // A null point means the change affects the whole curve rather than one point.
            if (AudiogramCurveChanged != null) AudiogramCurveChanged(this, new AudiogramCurveChangedEventArgs(point, operation));
        }
        #endregion

        #region Iterator


        public System.Collections.Generic.IEnumerator<ITonePoint> GetEnumerator()
        {
            for (int i = 0; i < Count; ++i)
            {
                yield return this[i];
            }
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < Count; ++i)
            {
                yield return this[i];
            }
        }

        #endregion

        /// <summary>
        /// overrideable Clone method to clone ToneAudiogramCurve
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // The clone's InitializeCurve raises an event, but the new curve has no subscribers
            // yet.
            ToneAudiogramCurve newCurve = new ToneAudiogramCurve();
            newCurve.InitializeCurve(this);
            return newCurve;
        }

        /// <summary>
        /// Static function searching for a point in the supplied audiogram, and if not found, search for a point above or below
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="lower"></param>
        /// <param name="audiogram"></param>
        /// <returns></returns>
        public static ITonePoint FindPoint(int frequency, bool lower, IToneAudiogramCurve audiogram)
        {
            // With lower set, this scans from the high end and returns the nearest point at or
            // below the frequency; otherwise it returns the nearest point at or above it. It
            // returns null when none qualifies.
            if (audiogram == null) return null;
            for (int i = 0; i < audiogram.Count; ++i)
            {
                if (lower)
                {
                    if (audiogram[audiogram.Count - 1 - i].Frequency <= frequency) return audiogram[audiogram.Count - 1 - i];
                }
                else
                {
                    if (audiogram[i].Frequency >= frequency) return audiogram[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Static function interpolating a point in the supplied audiogram
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="audiogram"></param>
        /// <returns></returns>
        public static int FindLevel(int frequency, IToneAudiogramCurve audiogram)
        {
            // int.MinValue is the sentinel for no data; DoubleLevel maps it to NaN.
            if (audiogram == null) return int.MinValue;
            ITonePoint foundPoint = audiogram.GetTonePoint(frequency);
            if (foundPoint != null) return foundPoint.Level;
            ITonePoint pA = FindPoint(frequency, true, audiogram);
            // Outside the curve's range the missing neighbour is filled with an end point. For
            // example, 100 Hz below a first point at 250 Hz gets pA = pB = first point, which
            // returns that point's level.
            if ((pA == null) && (audiogram.Count > 0)) pA = audiogram[0];
            ITonePoint pB = FindPoint(frequency, false, audiogram);
            if ((pB == null) && (audiogram.Count > 0)) pB = audiogram[audiogram.Count - 1];
            if ((pB == null) && (pA == null)) return int.MinValue;
            if (pA == null) return pB.Level;
            if (pB == null) return pA.Level;
            if (pB.Level == pA.Level) return pA.Level;
            return InterpolateLevel(frequency, pA, pB);
        }

        /// <summary>
        /// Computes the interpolation point between two points in an audiogram.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public static int InterpolateLevel(int frequency, ITonePoint pointA, ITonePoint pointB)
        {
            // Either point order is accepted, but the frequency must lie between the two points
            // inclusive.
            if (pointB.Frequency > pointA.Frequency)
            {
                if ((frequency > pointB.Frequency) || (frequency < pointA.Frequency)) throw new ArgumentOutOfRangeException(OdsResourceManager.Instance.GetString("strFrequencyOutOfRange"));
            }
            else
            {
                if ((frequency < pointB.Frequency) || (frequency > pointA.Frequency)) throw new ArgumentOutOfRangeException(OdsResourceManager.Instance.GetString("strFrequencyOutOfRange"));
            }

            if (pointA.Frequency == pointB.Frequency) return (pointA.Level + pointB.Level) / 2;

            // Linear in log-frequency. For example, A = (1000 Hz, 200) and B = (4000 Hz, 400) at
            // 2000 Hz give 200 + 200 × log(2)/log(4) = 300.
            return (int)Math.Round((pointB.Level - pointA.Level) *
                Math.Log10((double)frequency / pointA.Frequency) /
                Math.Log10((double)pointB.Frequency / pointA.Frequency) + pointA.Level);
        }


        /// <summary>
        /// Extrapolates a level for the point between two points.
        /// The level is to the 10th of dB - but saturated for extreme values
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public static int ExtrapolateLevel(int frequency, ITonePoint pointA, ITonePoint pointB)
        {
            // Uses the same log-frequency line as InterpolateLevel but accepts frequencies outside
            // the two points.
            if (pointA.Frequency == pointB.Frequency) return (pointA.Level + pointB.Level) / 2;
            int level =  (int)Math.Round((pointB.Level - pointA.Level) *
                                              Math.Log10((double)frequency / pointA.Frequency) /
                                              Math.Log10((double)pointB.Frequency / pointA.Frequency) + pointA.Level);
            // Clamps to -100..1100, that is -10 to 110 dB.
            level = Math.Min(Math.Max(-100, level), 1100);

            return level;
        }


        /// <summary>
        /// Static helper function to find the maximum peak of a portion of an audiogram
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="reverse"></param>
        /// <param name="minimumPeak"></param>
        /// <param name="audiogramCurve"></param>
        /// <returns></returns>
        public static int FindPeak(int frequency, bool reverse, bool minimumPeak, ToneAudiogramCurve audiogramCurve)
        {
            // Starts at the nearest point on the search side and scans toward the curve end in
            // that direction, returning the lowest level when minimumPeak is set and the highest
            // otherwise.
            ITonePoint startPoint = FindPoint(frequency, reverse, audiogramCurve);
            if (startPoint == null)
            {
                // The sentinel is chosen so that a later Max or Min in the caller ignores it.
                return (minimumPeak ? int.MaxValue : int.MinValue);
            }

            int maxMinPeak = startPoint.Level;
            int index = audiogramCurve.curve.IndexOfKey(startPoint.Frequency);
            while (reverse ? index >= 0 : index < audiogramCurve.curve.Count)
            {
                int level = ((TonePoint)audiogramCurve.curve.GetByIndex(index)).Level;
                maxMinPeak = minimumPeak ? Math.Min(level, maxMinPeak) : Math.Max(level, maxMinPeak);
                index += reverse ? -1 : 1;
            }
            return maxMinPeak;
        }

        /// <summary>
        /// Static helper function to create and audiogram from an other audiogram with a specified subset of points
        /// </summary>
        /// <param name="original"></param>
        /// <param name="frequencies"></param>
        /// <returns></returns>
        public static IToneAudiogramCurve CreateCurve(IToneAudiogramCurve original, int[] frequencies)
        {
            // Points keep the order of the frequencies array, and missing data becomes level 0
            // instead of the sentinel.
            UnsortedToneAudiogramCurve newCurve = new UnsortedToneAudiogramCurve();
            for (int i = 0; i < frequencies.Length; ++i)
            {
                int Level = FindLevel(frequencies[i], original);
                newCurve.AddPoint(frequencies[i], Level == int.MinValue ? 0 : Level);
            }
            return newCurve;
        }

        public static IToneAudiogramCurve CreateAudiogramCurve(IToneAudiogramCurve original, int[] frequencies)
        {
            ToneAudiogramCurve newCurve = new ToneAudiogramCurve();
            for (int i = 0; i < frequencies.Length; ++i)
            {
                int Level = FindLevel(frequencies[i], original);
                // A missing source level is returned as int.MinValue, which is below short.MinValue,
                // so no point is set for that frequency.
                if (Level != int.MinValue) newCurve.SetPoint(frequencies[i], Level);
            }
            newCurve.DBWeighting = original.DBWeighting;
            return newCurve;
        }
    }
}
