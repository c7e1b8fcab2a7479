/*
 * Holds one Weber point as a nullable frequency and a nullable result, so the same type can also
 * act as a delta in which null means "unchanged". The value short.MinValue + 1 marks an undefined
 * frequency, and IsUndefined and both IsDefined overloads test for it. Equality compares both
 * fields, while the hash code and CompareTo use the frequency alone. ExtractDeltaWeberPoint and
 * MergeDeltaWeberPoint use reflection to walk the public read-write properties. The first keeps
 * only the values that changed, and the second lays a delta over an original point.
 */
using System;
using System.Reflection;

using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_5;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Contains all informations about a single weber point.
    /// </summary>
    public class WeberPoint : IWeberPoint, IComparable<IWeberPoint>, IDeltaWeberPoint, ICloneable
    {
        /// <summary>
        /// Equals -32767, the sentinel this type treats as an undefined frequency.
        /// </summary>
        private const short freqDefault = short.MinValue + 1;
        private const WeberResult weberResultDefault = 0;

        public WeberPoint()
        {
            this.Initialize();
        }

        /// <summary>
        /// Passing false leaves both fields null, which gives the empty delta that
        /// CreateDeltaWeberPoint starts from.
        /// </summary>
        public WeberPoint(bool initialize)
        {
            if (initialize)
            {
                this.Initialize();
            }
        }

        /// <summary>
        /// Reads through the non-nullable IWeberPoint view. For a WeberPoint argument, that view
        /// casts the fields, so a null field throws here.
        /// </summary>
        public WeberPoint(IWeberPoint weberPoint)
        {
            this.freq = weberPoint.Freq;
            this.weberResult = weberPoint.Result;
        }

        public WeberPoint(short freq, WeberResult weberResult)
        {
            this.freq = freq;
            this.Result = weberResult;
        }

        /// <summary>
        /// Built by the private constructor, so its frequency is the sentinel and its result stays
        /// null.
        /// </summary>
        public static readonly WeberPoint Undefined = new WeberPoint(freqDefault);
        private short? freq;
        private WeberResult? weberResult;

        private void Initialize()
        {
            this.freq = freqDefault;
            this.weberResult = weberResultDefault;
        }

        #region ICloneable Members

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

        #region IWeberPoint Members

        public short? Freq
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.freq;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this.freq = value;
            }
        }

        public WeberResult? Result
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.weberResult;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this.weberResult = value;
            }
        }

        /// <summary>
        /// The explicit interface views cast the nullable fields, so reading them on a delta with a
        /// null field throws InvalidOperationException.
        /// </summary>
        short IWeberPoint.Freq
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return (short)this.freq;
            }
        }

        WeberResult IWeberPoint.Result
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return (WeberResult)this.weberResult;
            }
        }

        #endregion

        /// <summary>
        /// Counts both a missing frequency and the sentinel as undefined.
        /// </summary>
        public bool IsUndefined
        {
            get
            {
                return this.freq == null || this.freq == freqDefault;
            }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is WeberPoint && this == (WeberPoint)obj;
        }

        /// <summary>
        /// Checks reference identity first, so two nulls are equal, and one null is unequal to any
        /// point.
        /// </summary>
        public static bool operator ==(WeberPoint x, WeberPoint y)
        {
            if ((object)x == (object)y)
            {
                return true;
            }

            if ((object)x == null || (object)y == null)
            {
                return false;
            }

            // Two null frequencies compare as equal, and so do two null results, so two empty
            // deltas are equal.
            if ((int?)x.freq == (int?)y.freq
                && x.weberResult == y.weberResult)
            {
                return true;
            }

            return false;
        }

        public static bool operator !=(WeberPoint x, WeberPoint y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses the frequency alone, which keeps equal points on equal hash codes. A null
            // frequency makes the cast throw.
            return (int)this.freq;
        }

        public static bool IsDefined(TWeberPoint point)
        {
            if (point.Freq == freqDefault)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A delta view with a null frequency returns false before the later non-nullable Freq read
        /// is reached.
        /// </summary>
        public static bool IsDefined(IWeberPoint point)
        {
            if (point is IDeltaWeberPoint)
            {
                IDeltaWeberPoint deltaWeberPoint = (IDeltaWeberPoint)point;
                if (deltaWeberPoint.Freq == null)
                {
                    return false;
                }
            }

            if (point.Freq == freqDefault)
            {
                return false;
            }

            return true;
        }

        private WeberPoint(short value)
        {
            this.freq = value;
        }

        public static explicit operator TWeberPoint(WeberPoint point)
        {
            TWeberPoint target = new TWeberPoint()
            {
                Freq = (short)point.Freq,
                Result = (WeberResult)point.Result,
            };
            return target;
        }

        public static explicit operator WeberPoint(TWeberPoint point)
        {
            return new WeberPoint(point.Freq, point.Result);
        }

        /// <summary>
        /// For another WeberPoint, the hash codes are the frequencies, so this orders by frequency.
        /// For example, 500 sorts before 1000, and equal frequencies give 0 regardless of result.
        /// </summary>
        public int CompareTo(IWeberPoint other)
        {
            int thisHashCode = this.GetHashCode();
            int otherHashCode = other.GetHashCode();
            int result;
            if (thisHashCode < otherHashCode)
            {
                result = -1;
            }
            else if (thisHashCode == otherHashCode)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }

            return result;
        }

        public static WeberPoint CreateMergedWeberPoint(WeberPoint orgWeberPoint, WeberPoint deltaWeberPoint)
        {
            WeberPoint result = new WeberPoint();
            MergeDeltaWeberPoint(result, orgWeberPoint, deltaWeberPoint);
            return result;
        }

        /// <summary>
        /// Only Freq and Result are public properties that are both readable and writable, so only
        /// they are merged; IsUndefined is skipped. For example, an original of 1000 with result A,
        /// merged with a delta of null frequency and result B, gives 1000 with result B.
        /// </summary>
        public static void MergeDeltaWeberPoint(WeberPoint newWeberPoint, WeberPoint orgWeberPoint, WeberPoint deltaWeberPoint)
        {
            PropertyInfo[] infoArray = typeof(WeberPoint).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo info in infoArray)
            {
                if (info.CanRead && info.CanWrite)
                {
                    object obj = null;
                    // A null delta copies the original unchanged.
                    if (deltaWeberPoint != null)
                    {
                        obj = info.GetValue(deltaWeberPoint, null);
                    }

                    if (obj != null)
                    {
                        info.SetValue(newWeberPoint, obj, null);
                    }
                    else
                    {
                        info.SetValue(newWeberPoint, info.GetValue(orgWeberPoint, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from an all-null point, so every property that matches stays null in the delta.
        /// </summary>
        private static WeberPoint CreateDeltaWeberPoint(WeberPoint newWeberPoint, WeberPoint oldWeberPoint)
        {
            WeberPoint deltaWeberPoint = new WeberPoint(false);
            ExtractDeltaWeberPoint(deltaWeberPoint, newWeberPoint, oldWeberPoint);
            return deltaWeberPoint;
        }

        public static void ExtractDeltaWeberPoint(WeberPoint deltaWeberPoint, WeberPoint newWeberPoint, WeberPoint oldWeberPoint)
        {
            PropertyInfo[] infoArray = typeof(WeberPoint).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo info in infoArray)
            {
                if (info.CanRead && info.CanWrite)
                {
                    object newInfoValue = info.GetValue(newWeberPoint, null);
                    object oldInfoValue = info.GetValue(oldWeberPoint, null);
                    object obj;
                    // Each property holding the same value in both points is written as null.
                    // Calling Equals on the new value means a null there throws instead of
                    // comparing.
                    if (!newInfoValue.Equals(oldInfoValue))
                    {
                        obj = newInfoValue;
                    }
                    else
                    {
                        obj = null;
                    }

                    info.SetValue(deltaWeberPoint, obj, null);
                }
            }
        }
    }
}
