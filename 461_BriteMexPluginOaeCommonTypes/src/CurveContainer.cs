/*
 * Holds curves of one curve type in an integer-keyed dictionary that is serialized through AllData
 * and reached through a generic indexer or an ICurve-typed one. The dictionary may be null. In
 * that case reads return null, IsEmpty reports true, and the first indexed write creates the
 * dictionary. Clone builds a fresh container and fills it through Initialize. Initialize requires
 * an identical runtime type before passing the copy to BaseOptions<object>.CopyElements.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class CurveContainer<TCurve> : IPluginMeasurementData, ICloneable, IIsEmpty, IInitializable, IDataOneTypeOneEar where TCurve : class, new()
    {
        private Dictionary<int, TCurve> curves;
        /// <summary>
        /// Count returns this constant, 6, whatever the dictionary holds, and the indexer does not
        /// limit keys to 0..5.
        /// </summary>
        private const int count = 3 * 2;

        [DataMember]
        public Dictionary<int, TCurve> AllData
        {
            get { return curves; }
            set { curves = value; }
        }

        ICurve IDataOneTypeOneEar.this[int index]
        {
            // The cast throws InvalidCastException when TCurve does not implement ICurve, while a
            // missing key gives null, which casts without error.
            get { return (ICurve)this[index]; }
            set { this[index] = (TCurve)value; }
        }

        public void DeleteAllCurves()
        {
            if (curves != null)
                curves.Clear();
        }

        public int Count
        {
            get { return count; }
        }

        public TCurve this[int ix]
        {
            get
            {
                if (curves != null && curves.ContainsKey(ix))
                {
                    return curves[ix];
                }
                return null;
            }
            set
            {
                if (curves == null)
                    curves = new Dictionary<int, TCurve>();
                // Assigning by key replaces an existing entry rather than throwing on a duplicate
                // key.
                curves[ix] = value;
            }
        }

        public object Clone()
        {
            CurveContainer<TCurve> cloned = new CurveContainer<TCurve>();
            cloned.Initialize(this, false);
            return cloned;
        }

        public void Initialize(object src, bool ignoreXmlIgnore)
        {
            if (!GetType().IsAssignableFrom(src.GetType()))
            {
                throw new ArgumentException(String.Format("This type is not assignable from the source type. Type of this: {0} Type of src:{1}", GetType().ToString(), src.GetType().ToString()));
            }

            if (GetType() != src.GetType())
            {
                throw new ArgumentException(String.Format("The type of the source must be Identical to this. Type of this: {0} Type of src:{1}", GetType().ToString(), src.GetType().ToString()));
            }

            BaseOptions<object>.CopyElements(this, src, GetType(), ignoreXmlIgnore);
        }

        public bool IsEmpty
        {
            get
            {
                if (curves == null || curves.Count == 0)
                    return true;
                return false;
            }
        }
    }
}
