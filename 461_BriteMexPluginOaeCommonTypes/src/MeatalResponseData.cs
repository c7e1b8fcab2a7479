/*
 * Stores MeatalResponse objects in a dictionary keyed by integer and exposes them as plugin
 * measurement data. Clone creates an empty instance and fills it through Initialize, which accepts
 * only a source of exactly the same type and copies with BaseOptions<object>.CopyElements.
 */
using System;
using System.Collections.Generic;

using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.Types
{
    public class MeatalResponseData : IPluginMeasurementData
    {
        #region IPluginMeasurementData Members

        private Dictionary<int, MeatalResponse> data = new Dictionary<int, MeatalResponse>();

        public Dictionary<int, MeatalResponse> AllData
        {
            get
            {
                return data;
            }
        }

        public MeatalResponse this[int ix]
        {
            get
            {
                // A missing key returns null instead of throwing; the setter adds or replaces the
                // entry for ix.
                return data.ContainsKey( ix ) ? data[ix] : null;
            }
            set
            {
                data[ix] = value;
            }
        }

        public int Count
        {
            // This is always 6, however many entries data holds; use AllData.Count or IsEmpty for
            // what is actually stored.
            get { return 6; }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            var clone = new MeatalResponseData();
            clone.Initialize( this, false );
            return clone;
        }

        #endregion

        #region IInitializable Members

        public void Initialize( object src, bool ignoreXmlIgnore )
        {
            // The first check lets this type or a subtype through and the second rejects subtypes,
            // so only an exact match is copied; a null src throws NullReferenceException at
            // src.GetType().
            if (!GetType().IsAssignableFrom(src.GetType()))
            {
                throw new ArgumentException(string.Format("This type is not assignable from the source type. Type of this: {0} Type of src:{1}", GetType().ToString(), src.GetType().ToString()));
            }
            if (GetType() != src.GetType())
            {
                throw new ArgumentException(string.Format("The type of the source must be Identical to this. Type of this: {0} Type of src:{1}", GetType().ToString(), src.GetType().ToString()));
            }
            BaseOptions<object>.CopyElements(this, src, GetType(), ignoreXmlIgnore);
        }

        #endregion

        #region IIsEmpty Members

        public bool IsEmpty
        {
            get { return data.Count==0;}
        }

        #endregion
    }
}
