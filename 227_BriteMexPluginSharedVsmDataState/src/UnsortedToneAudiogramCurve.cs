/*
 * Keeps tone points in an ArrayList in insertion order, with no sorting and no check for duplicate
 * frequencies; ToneAudiogramCurve.CreateCurve fills one in the order of the requested frequencies.
 * Points added here are never deletable.
 */
using System.Collections;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public class UnsortedToneAudiogramCurve: IToneAudiogramCurve
    {
        public ITonePoint this[int index]
        {
            // Out-of-range indexes throw ArgumentOutOfRangeException from the ArrayList.
            get { return (ITonePoint)curve[index]; }
        }

        public int Count
        {
            get { return curve.Count; }
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IToneAudiogramCurve
        /// reference.
        /// </summary>
        bool IToneAudiogramCurve.AnyVisiblePoints
        {
            get
            {
                foreach (object a in curve)
                {
                    if (((TonePoint)a).Visible) return true;
                }
                return false;
            }
        }

        private GraphType dBWeighting;
        public GraphType DBWeighting
        {
            get { return dBWeighting; }
            set { dBWeighting = value; }
        }

        public ITonePoint GetTonePoint(int frequency)
        {
            // Linear scan returning the first point with that frequency, or null when none
            // matches.
            foreach (TonePoint point in curve)
            {
                if (point.Frequency == frequency) return point;
            }
            return null;
        }

        public void AddPoint(int frequency, int level)
        {
            curve.Add(new TonePoint(frequency,level,false));
        }
        public void AddPoint(int frequency, int level, bool visible)
        {
            // Unlike the overload above, which keeps TonePoint's default of visible, this one sets
            // visibility.
            curve.Add(new TonePoint(frequency, level, false, visible));
        }

        private ArrayList curve= new ArrayList();

        public event AudiogramCurveChangedEventHandler AudiogramCurveChanged;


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
    }
}
