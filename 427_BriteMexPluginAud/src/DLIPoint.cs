using System;
using System.Linq;
using System.Reflection;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// One intensity-discrimination point. Each field is nullable, so the same type can serve as a
    /// full point or as a delta in which null means "unchanged".
    /// </summary>
    public class DLIPoint : IDLIPoint, IComparable<IDLIPoint>, IDeltaDLIPoint, ICloneable
    {


        #region Fields

        /// <summary>
        /// The shared undefined marker has every field set to the sentinel -32767.
        /// </summary>
        public static readonly DLIPoint Undefined = new DLIPoint(freq1Default);

        private DLIPoint(Int16 value)
        {
            this.freq1 = value;
            this.intensity1 = value;
            this.intensity2 = value;
            this.modSize = value;
        }

        private const Int16 freq1Default = -32767;


        private const Int16 intensity1Default = -32767;
        private const Int16 intensity2Default = -32767;
        private const Int16 modSizeDefault = -32767;
        private Nullable<Int16> freq1;
        private Nullable<Int16> intensity1;
        private Nullable<Int16> intensity2;
        private Nullable<Int16> modSize;

        #endregion Fields

        #region Properties


        public Nullable<Int16> Freq1
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return freq1; }
            [System.Diagnostics.DebuggerStepThrough]
            set { freq1 = value; }
        }



        public Nullable<Int16> Intensity1
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return intensity1; }
            [System.Diagnostics.DebuggerStepThrough]
            set { intensity1 = value; }
        }

        public Nullable<Int16> Intensity2
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return intensity2; }
            [System.Diagnostics.DebuggerStepThrough]
            set { intensity2 = value; }
        }

        public Nullable<Int16> ModSize
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return modSize; }
            [System.Diagnostics.DebuggerStepThrough]
            set { modSize = value; }
        }

        /// <summary>
        /// The explicit interface getters unwrap with .Value, which throws when the field is null.
        /// This can happen on a delta point or one built with initialize false.
        /// </summary>
        Int16 IDLIPoint.Freq1
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return freq1.Value; }
        }

        Int16 IDLIPoint.Intensity1
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return intensity1.Value; }

        }

        Int16 IDLIPoint.Intensity2
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return intensity2.Value; }
        }

        Int16 IDLIPoint.ModSize
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return modSize.Value; }
        }

        /// <summary>
        /// Only Freq1 decides this: a null value or the -32767 sentinel both count as undefined.
        /// </summary>
        public bool IsUndefined
        {
            // freq, not intensity, is used as the first element, both in the DLAudiogram and the slideshow speech list
            get { return (!freq1.HasValue || freq1.Value == freq1Default); }
        }

        #endregion Properties

        #region Constructors



        public DLIPoint()
        {
            Initialize();
        }

        /// <summary>
        /// Passing false leaves all four fields null. This is the empty starting state a delta
        /// point needs.
        /// </summary>
        public DLIPoint(Boolean initialize)
        {
            if (initialize)
                Initialize();
        }

        public DLIPoint(IDLIPoint dliPoint)
        {
            this.freq1 = dliPoint.Freq1;
            this.intensity1 = dliPoint.Intensity1;
            this.intensity2 = dliPoint.Intensity2;
            this.modSize = dliPoint.ModSize;
        }

        /// <summary>
        /// With no second intensity given, Intensity2 is set to the -32767 sentinel.
        /// </summary>
        public DLIPoint(Int16 freq1, Int16 intensity1, Int16 modSize)
        {
            this.freq1 = freq1;
            this.intensity1 = intensity1;
            this.intensity2 = intensity2Default;
            this.modSize = modSize;
        }

        public DLIPoint(Int16 freq1, Int16 intensity1, Int16 intensity2, Int16 modSize)
        {
            this.freq1 = freq1;
            this.intensity1 = intensity1;
            this.intensity2 = intensity2;
            this.modSize = modSize;
        }

        #endregion Constructors

        #region Methods

        private void Initialize()
        {
            this.freq1 = freq1Default;
            this.intensity1 = intensity1Default;
            this.intensity2 = intensity2Default;
            this.modSize = modSizeDefault;
        }

        #endregion Methods


        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #region Overriding equal from Object class

        public override bool Equals(System.Object obj)
        {
            // Equality looks only at Freq1 and Intensity1. Two points that differ only in
            // Intensity2 or ModSize compare equal.
            return obj is DLIPoint && this == (DLIPoint)obj;
        }

        public static bool operator ==(DLIPoint x, DLIPoint y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if ((object)x == null || (object)y == null)
            {
                return false;
            }

            return x.freq1 == y.freq1 && x.intensity1 == y.intensity1;
        }

        public static bool operator !=(DLIPoint x, DLIPoint y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            // The hash is the frequency itself. For example, a point at 1000 hashes to 1000. Freq1
            // must have a value, or .Value throws.
            return freq1.Value;
        }

        #endregion Overriding equal from Object class

        public static bool IsDefined(TDLIPoint point)
        {
            // The stored point counts as defined once Intensity1 differs from the -32767 sentinel.
            if (point.Intensity1 == intensity1Default) return false;
            return true;
        }

        // Validates whatever type that is sent in to this method if it has property Intensity1
        public static bool IsDefined(IDLIPoint point)
        {

            if (point is IDeltaDLIPoint)
            {
                var deltaPoint = (IDeltaDLIPoint)point;
                // A nullable Intensity1 that is null is undefined. The sentinel check below can
                // then read the value.
                if (!(deltaPoint).Intensity1.HasValue) return false;
            }
            if (point.Intensity1 == intensity1Default) return false;
            return true;
        }

        public static explicit operator TDLIPoint(DLIPoint point)
        {
            TDLIPoint noahPoint = new TDLIPoint();
            // Every field must have a value here, because each .Value throws when its field is
            // null.
            noahPoint.Freq1 = point.Freq1.Value;
            noahPoint.Intensity1 = point.Intensity1.Value;
            noahPoint.Intensity2 = point.Intensity2.Value;
            noahPoint.ModSize = point.ModSize.Value;
            return noahPoint;
        }

        public static explicit operator DLIPoint(TDLIPoint point)
        {
            // All four fields are copied from the stored point.
            return new DLIPoint
            {
                Freq1 = point.Freq1,
                Intensity1 = point.Intensity1,
                Intensity2 = point.Intensity2,
                ModSize = point.ModSize
            };
        }

        public int CompareTo(IDLIPoint other)
        {
            // Points are ordered by hash, which is Freq1. This gives ascending frequency, and the
            // same frequency compares as 0.
            int val = GetHashCode();
            int otherVal = other.GetHashCode();

            if (val > otherVal) { return 1; }
            if (val < otherVal) { return -1; }
            return 0;
        }

        /// <summary>
        /// Create a new DLIPoint from an original DLIPoint and a delta DLIPoint point
        /// </summary>
        /// <param name="orgDLIPoint">the original DLIPoint point</param>
        /// <param name="deltaDLIPoint">the delta DLIPoint point</param>
        /// <returns>a merged form of the two DLIPoints</returns>
        public static DLIPoint CreateMergedDLIPoint(DLIPoint orgDLIPoint, DLIPoint deltaDLIPoint)
        {
            DLIPoint newDLIPoint = new DLIPoint();
            MergeDeltaDLIPoint(newDLIPoint, orgDLIPoint, deltaDLIPoint);
            return newDLIPoint;
        }

        /// <summary>
        /// Create a new DLIPoint from an original DLIPoint and a delta DLIPoint point
        /// </summary>
        /// <param name="newDLIPoint">the final DLIPoint point</param>
        /// <param name="orgDLIPoint">the original DLIPoint point</param>
        /// <param name="deltaDLIPoint">the delta DLIPoint point</param>
        public static void MergeDeltaDLIPoint(DLIPoint newDLIPoint, DLIPoint orgDLIPoint, DLIPoint deltaDLIPoint)
        {
            // Reflection covers every public read/write property, so a new settable property is
            // merged automatically. The interface properties are read-only and are skipped.
            foreach (PropertyInfo propertyInfo in typeof(DLIPoint).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (propertyInfo.CanRead && propertyInfo.CanWrite)
                {
                    object val;

                    object deltaVal = null;
                    if (deltaDLIPoint != null) deltaVal = propertyInfo.GetValue(deltaDLIPoint, null);
                    // A non-null delta value replaces the original. A null delta field, or a null
                    // delta point, keeps the original value. For example, a delta with only
                    // Intensity1 = 40 on an original (1000, 30, ...) gives (1000, 40, ...).
                    if (deltaVal != null)
                    {
                        val = deltaVal;
                    }
                    else
                    {
                        val = propertyInfo.GetValue(orgDLIPoint, null);
                    }
                    propertyInfo.SetValue(newDLIPoint, val, null);
                }
            }

        }

        /// <summary>
        /// create a DLIPoint instance which contains the properties values that have changed from oldDLIPoint to newDLIPoint.
        /// </summary>
        /// <param name="newDLIPoint">the new DLIPoint</param>
        /// <param name="oldDLIPoint">the old DLIPoint</param>
        /// <returns>a DLIPoint instance which contains the properties values that have changed from oldDLIPoint to newDLIPoint, all other properties are null</returns>
        private static DLIPoint CreateDeltaDLIPoint(DLIPoint newDLIPoint, DLIPoint oldDLIPoint)
        {
            // Starting from all-null fields means only the properties that changed end up holding
            // values.
            DLIPoint deltaDLIPoint = new DLIPoint(false);
            ExtractDeltaDLIPoint(deltaDLIPoint, newDLIPoint, oldDLIPoint);
            return deltaDLIPoint;
        }

        /// <summary>
        /// fill deltaDLIPoint with the properties values that have changed from oldDLIPoint to newDLIPoint, all other properties are set to null.
        /// </summary>
        /// <param name="deltaDLIPoint">the delta DLIPoint</param>
        /// <param name="newDLIPoint">the new DLIPoint</param>
        /// <param name="oldDLIPoint">the old DLIPoint</param>
        public static void ExtractDeltaDLIPoint(DLIPoint deltaDLIPoint, DLIPoint newDLIPoint, DLIPoint oldDLIPoint)
        {
            foreach (PropertyInfo propertyInfo in typeof(DLIPoint).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (propertyInfo.CanRead && propertyInfo.CanWrite)
                {
                    // Every read/write property of newDLIPoint must be non-null, because Equals is
                    // called on its value.
                    object newValue = propertyInfo.GetValue(newDLIPoint, null);
                    object oldValue = propertyInfo.GetValue(oldDLIPoint, null);
                    object val;
                    // Equal values are stored as null. This is what lets the merge step above
                    // recover the original.
                    if (!newValue.Equals(oldValue))
                    {
                        val = newValue;
                    }
                    else
                    {
                        val = null;
                    }
                    propertyInfo.SetValue(deltaDLIPoint, val, null);
                }
            }
        }
    }
}
