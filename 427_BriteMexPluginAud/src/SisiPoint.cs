/*
 * Holds one SISI point as six nullable shorts: frequency, two intensities, modulation size, hits
 * and increments. The value -32767 marks a field as unset, and null marks a field as absent from a
 * delta. Points convert both ways to TSiSiPoint, hash and sort by frequency alone, and are equal
 * when frequency and first intensity match. MergeDeltaSisiPoint and ExtractDeltaSisiPoint walk the
 * public read-write properties by reflection. Extracting keeps the changed values and nulls the
 * rest; merging lays each non-null delta value over the original.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Xml.Serialization;

using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public class SisiPoint : ISisiPoint, IComparable<ISisiPoint>, IDeltaSisiPoint, ICloneable
    {
        /// <summary>
        /// -32767 is the sentinel for every field: Initialize writes it, IsUndefined tests it on
        /// freq1, and IsDefined tests it on Intensity1.
        /// </summary>
        private const short freq1Default = -32767;
        private const short intensity1Default = -32767;
        private const short intensity2Default = -32767;
        private const short modSizeDefault = -32767;
        private const short noOfHitsDefault = -32767;
        private const short noOfIncrementsDefault = -32767;
        /// <summary>
        /// Built by the private short constructor with every field at -32767, so IsUndefined is
        /// true for it.
        /// </summary>
        public static readonly SisiPoint Undefined = new SisiPoint((short)-32767);

        /// <summary>
        /// Null means "no value"; a delta point uses it for unchanged fields.
        /// </summary>
        private short? freq1 = null;
        private short? intensity1 = null;
        private short? intensity2 = null;
        private short? modSize = null;
        private short? noOfHits = null;
        private short? noOfIncrements = null;

        /// <summary>
        /// Every field starts at the sentinel, so IsUndefined stays true until Freq1 is set.
        /// </summary>
        public SisiPoint()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the SisiPoint class.
        /// </summary>
        /// <param name="initialize">instance is empty or has default values</param>
        public SisiPoint(bool initialize)
        {
            // When false, all fields stay null, which is the blank starting state
            // CreateDeltaSisiPoint relies on.
            if (initialize)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Reads through the interface's non-nullable getters, so a SisiPoint source with any null
        /// field throws InvalidOperationException here.
        /// </summary>
        public SisiPoint(ISisiPoint sisiPoint)
        {
            freq1 = sisiPoint.Freq1;
            intensity1 = sisiPoint.Intensity1;
            intensity2 = sisiPoint.Intensity2;
            modSize = sisiPoint.ModSize;
            noOfHits = sisiPoint.NoOfHits;
            noOfIncrements = sisiPoint.NoOfIncrements;
        }

        /// <summary>
        /// In this five-argument form, Intensity2 is set to the sentinel.
        /// </summary>
        public SisiPoint(short freq1, short intensity1, short modSize, short noOfHits, short noOfIncrements)
        {
            this.freq1 = freq1;
            this.intensity1 = intensity1;
            this.intensity2 = intensity2Default;
            this.modSize = modSize;
            this.noOfHits = noOfHits;
            this.noOfIncrements = noOfIncrements;
        }

        public SisiPoint(short freq1, short intensity1, short intensity2, short modSize, short noOfHits, short noOfIncrements)
        {
            this.freq1 = freq1;
            this.intensity1 = intensity1;
            this.intensity2 = intensity2;
            this.modSize = modSize;
            this.noOfHits = noOfHits;
            this.noOfIncrements = noOfIncrements;
        }

        private void Initialize()
        {
            this.freq1 = freq1Default;
            this.intensity1 = intensity1Default;
            this.intensity2 = intensity2Default;
            this.modSize = modSizeDefault;
            this.noOfHits = noOfHitsDefault;
            this.noOfIncrements = noOfIncrementsDefault;
        }

        /// <summary>
        /// MemberwiseClone gives a full copy, because every field is a nullable short, which is a
        /// value type.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The six nullable properties are the only public instance properties with both a getter
        /// and a setter, so they are exactly what the delta methods copy by reflection.
        /// </summary>
        public short? Freq1
        {
            [DebuggerStepThrough]
            get { return freq1; }
            [DebuggerStepThrough]
            set { freq1 = value; }
        }

        public short? Intensity1
        {
            [DebuggerStepThrough]
            get { return intensity1; }
            [DebuggerStepThrough]
            set { intensity1 = value; }
        }

        public short? Intensity2
        {
            [DebuggerStepThrough]
            get { return intensity2; }
            [DebuggerStepThrough]
            set { intensity2 = value; }
        }

        public short? ModSize
        {
            [DebuggerStepThrough]
            get { return modSize; }
            [DebuggerStepThrough]
            set { modSize = value; }
        }

        public short? NoOfHits
        {
            [DebuggerStepThrough]
            get { return noOfHits; }
            [DebuggerStepThrough]
            set { noOfHits = value; }
        }

        public short? NoOfIncrements
        {
            [DebuggerStepThrough]
            get { return noOfIncrements; }
            [DebuggerStepThrough]
            set { noOfIncrements = value; }
        }

        // Explicit interface implementation (public fields can't be implemented in C#).
        // Used to conserve ISisiPoint interface compatibility.
        short ISisiPoint.Freq1
        {
            // .Value throws InvalidOperationException when the field is null, as it is for
            // unchanged fields in a delta point.
            [DebuggerStepThrough]
            get { return freq1.Value; }
        }

        // Explicit interface implementation (public fields can't be implemented in C#).
        // Used to conserve ISisiPoint interface compatibility.
        short ISisiPoint.Intensity1
        {
            [DebuggerStepThrough]
            get { return intensity1.Value; }
        }

        // Explicit interface implementation (public fields can't be implemented in C#).
        // Used to conserve ISisiPoint interface compatibility.
        short ISisiPoint.Intensity2
        {
            [DebuggerStepThrough]
            get { return intensity2.Value; }
        }

        // Explicit interface implementation (public fields can't be implemented in C#).
        // Used to conserve ISisiPoint interface compatibility.
        short ISisiPoint.ModSize
        {
            [DebuggerStepThrough]
            get { return modSize.Value; }
        }

        // Explicit interface implementation (public fields can't be implemented in C#).
        // Used to conserve ISisiPoint interface compatibility.
        short ISisiPoint.NoOfHits
        {
            [DebuggerStepThrough]
            get { return noOfHits.Value; }
        }

        // Explicit interface implementation (public fields can't be implemented in C#).
        // Used to conserve ISisiPoint interface compatibility.
        short ISisiPoint.NoOfIncrements
        {
            [DebuggerStepThrough]
            get { return noOfIncrements.Value; }
        }

        public bool IsUndefined
        {
            // A null or sentinel frequency counts as undefined; the other fields are not checked.
            get { return !freq1.HasValue || freq1.Value == SisiPoint.freq1Default; }
        }

        public override bool Equals(object obj)
        {
            // Defers to operator ==, so only freq1 and intensity1 take part.
            return obj is SisiPoint && this == (SisiPoint)obj;
        }

        public static bool operator ==(SisiPoint x, SisiPoint y)
        {
            if (object.ReferenceEquals(x, y)) { return true; }
            if ((object)x == null || (object)y == null) { return false; }
            // Other fields are ignored: two points with freq1 1000 and intensity1 400 are equal
            // even if their hit counts differ. Two nulls compare equal under the lifted ==.
            if (x.freq1 == y.freq1 && x.intensity1 == y.intensity1)
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(SisiPoint x, SisiPoint y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            // The frequency itself is the hash, which fits == because equal points share freq1.
            // This throws when freq1 is null.
            return freq1.Value;
        }

        public static bool IsDefined(TSiSiPoint point)
        {
            // Only Intensity1 decides: a point whose Intensity1 is the sentinel is undefined
            // whatever its frequency.
            if (point.Intensity1 == SisiPoint.intensity1Default) { return false; }
            return true;
        }

        public static bool IsDefined(ISisiPoint point)
        {
            // For a SisiPoint, a null Intensity1 is caught here first, because the interface
            // getter used below would throw on it.
            if (point is IDeltaSisiPoint)
            {
                if (!((IDeltaSisiPoint)point).Intensity1.HasValue) { return false; }
            }
            if (point.Intensity1 == SisiPoint.intensity1Default) { return false; }
            return true;
        }

        /// <summary>
        /// Sets all six fields to the one value given; Undefined is built with it.
        /// </summary>
        private SisiPoint(short value)
        {
            this.freq1 = value;
            this.intensity1 = value;
            this.intensity2 = value;
            this.modSize = value;
            this.noOfHits = value;
            this.noOfIncrements = value;
        }

        public static explicit operator TSiSiPoint(SisiPoint point)
        {
            TSiSiPoint p = new TSiSiPoint();
            p.Freq1 = point.Freq1.Value;
            // Freq2 has no SisiPoint field, so it is filled with Freq1. Any .Value here throws if
            // that field is null.
            p.Freq2 = point.Freq1.Value;
            p.Intensity1 = point.Intensity1.Value;
            p.Intensity2 = point.Intensity2.Value;
            p.ModSize = point.ModSize.Value;
            p.NOFHits = point.NoOfHits.Value;
            p.NOFIncrements = point.NoOfIncrements.Value;
            return p;
        }

        /// <summary>
        /// The source's Freq2 is not kept, so a round trip through TSiSiPoint ends with Freq2 equal
        /// to Freq1.
        /// </summary>
        public static explicit operator SisiPoint(TSiSiPoint point)
        {
            // Intensity2 is carried over from the source point.
            return new SisiPoint(point.Freq1, point.Intensity1, point.Intensity2, point.ModSize, point.NOFHits, point.NOFIncrements);
        }

        public int CompareTo(ISisiPoint other)
        {
            // For a SisiPoint the hash is freq1, so a point at 500 sorts before one at 1000.
            int thisHashCode = this.GetHashCode();
            int otherHashCode = other.GetHashCode();
            if (thisHashCode < otherHashCode) { return -1; }
            else if (thisHashCode > otherHashCode) { return 1; }
            return 0;
        }

        public override string ToString()
        {
            // Intensity is divided by 10, and the score is hits * 100 / increments in integer
            // arithmetic. Example: intensity1 450, freq1 1000 and 4 hits out of 5 increments gives
            // "45dB@1000Hz, score: 80%". Increments of 0 throws DivideByZeroException.
            return string.Format(CultureInfo.InvariantCulture, "{0}dB@{1}Hz, score: {2}%", intensity1 / 10, freq1, (noOfHits * 100) / noOfIncrements);
        }

        private static SisiPoint CreateMergedSisiPoint(SisiPoint orgSisiPoint, SisiPoint deltaSisiPoint)
        {
            // The point starts at the sentinels, but the merge then overwrites all six properties.
            SisiPoint newSisiPoint = new SisiPoint();
            MergeDeltaSisiPoint(newSisiPoint, orgSisiPoint, deltaSisiPoint);
            return newSisiPoint;
        }

        /// <summary>
        /// For each property, a non-null delta value wins and otherwise the original's value is
        /// used, so a null delta point yields a copy of the original. Example: original Intensity1
        /// 300 and a delta holding only Intensity1 350 gives the original's values with Intensity1
        /// 350.
        /// </summary>
        public static void MergeDeltaSisiPoint(SisiPoint newSisiPoint, SisiPoint orgSisiPoint, SisiPoint deltaSisiPoint)
        {
            foreach (PropertyInfo prop in typeof(SisiPoint).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.CanRead && prop.CanWrite)
                {
                    object newValue;
                    object deltaValue = null;
                    // The cast selects the custom != overload, which handles null by reference
                    // checks before reading any fields.
                    if (deltaSisiPoint != (SisiPoint)null)
                    {
                        deltaValue = prop.GetValue(deltaSisiPoint, null);
                    }
                    if (deltaValue != null)
                    {
                        newValue = deltaValue;
                    }
                    else
                    {
                        newValue = prop.GetValue(orgSisiPoint, null);
                    }
                    prop.SetValue(newSisiPoint, newValue, null);
                }
            }
        }

        private static SisiPoint CreateDeltaSisiPoint(SisiPoint newSisiPoint, SisiPoint oldSisiPoint)
        {
            // The delta starts with every field null, so properties that did not change remain
            // null.
            SisiPoint deltaSisiPoint = new SisiPoint(false);
            ExtractDeltaSisiPoint(deltaSisiPoint, newSisiPoint, oldSisiPoint);
            return deltaSisiPoint;
        }

        /// <summary>
        /// Writes the new value where it differs from the old one and null where they are equal,
        /// giving a delta that MergeDeltaSisiPoint can lay back over the old point.
        /// </summary>
        public static void ExtractDeltaSisiPoint(SisiPoint deltaSisiPoint, SisiPoint newSisiPoint, SisiPoint oldSisiPoint)
        {
            foreach (PropertyInfo prop in typeof(SisiPoint).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (prop.CanRead && prop.CanWrite)
                {
                    object newValue = prop.GetValue(newSisiPoint, null);
                    object orgValue = prop.GetValue(oldSisiPoint, null);
                    object deltaValue;

                    // A null field boxes to null, so newValue.Equals throws
                    // NullReferenceException; every property of newSisiPoint must hold a value.
                    if (!newValue.Equals(orgValue))
                    {
                        deltaValue = newValue;
                    }
                    else
                    {
                        deltaValue = null;
                    }
                    prop.SetValue(deltaSisiPoint, deltaValue, null);
                }
            }
        }
    }
}
