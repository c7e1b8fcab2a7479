/*
 * Identifies OAE data by data type and ear, and MeasurementId adds a timestamp; only MeasurementId
 * overrides equality, comparing timestamp, data type and ear.
 */
using System;

namespace BriteMex.Plugin.Oae.Common.Types
{
    public class DataTypeId
    {
        public DataTypeId() { }

        public DataTypeId(OaeDataType oaeDataType, Ear ear)
        {
            OaeDataType = oaeDataType;
            Ear = ear;
        }

        public OaeDataType OaeDataType
        {
            get;
            set;
        }

        public Ear Ear
        {
            get;
            set;
        }
    }

    public class MeasurementId : DataTypeId
    {
        public MeasurementId()
        {
        }

        public MeasurementId(OaeDataType oaeDataType, Ear ear, DateTime timestamp) : base(oaeDataType, ear)
        {
            Timestamp = timestamp;
        }

        public DateTime Timestamp
        {
            get;
            set;
        }


        #region overrides of object

        public override bool Equals(object obj)
        {
            // The as-cast makes null, and any object that is not a MeasurementId, compare unequal.
            var mId = obj as MeasurementId;
            if (mId == null)
            {
                return false;
            }
            if(Timestamp!=mId.Timestamp)
            {
                return false;
            }
            if(OaeDataType!=mId.OaeDataType)
            {
                return false;
            }
            if(Ear != mId.Ear)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // OaeDataType is left out of the hash, so ids that differ only in data type collide;
            // this is still consistent with Equals, because equal ids always hash alike.
            return Timestamp.GetHashCode() ^ Ear.GetHashCode();
        }
        #endregion
    }
}
