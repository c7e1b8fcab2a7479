/*
 * Records one timestamped action status with a description, module id and device type for one ear,
 * marked by IsLeft. The side and SubType together yield the DataType key, and Clone returns an
 * independent shallow copy.
 */
using NorsaVel.NoahDataTypeCodes;
using BriteMex.LowLevelUtility;
using System;

namespace BriteMex.LoudnessScaling.DataUtil
{
    public class ActionStatus : ICloneable
    {
        #region Initialization / Construction

        public ActionStatus(DateTime dateTime, string description, int moduleId, short deviceType)
        {
            DateTime = dateTime;
            Description = description;
            ModuleId = moduleId;
            DeviceType = deviceType;
            IsEditing = false;
            IsLeft = false; 

            // SubType starts at 0 and can only be changed afterwards through SetSubType, because
            // its setter is private.
            SetSubType(0);
        }

        #endregion
        #region Public Properties

        public DateTime DateTime { get; set; }
        public string Description { get; set; }
        public int ModuleId { get; set; }
        public short DeviceType { get; set; }
        public bool IsEditing { get; set; }

        public bool IsLeft{ get; set; }

        public int SubType { get; private set; }

        public void SetSubType(int value)
        {
            SubType = value;
        }

        #endregion
        #region public methods
        
        public DataType DataType
        {
            // Picks the left or right status code from IsLeft and lets the helper combine it with
            // SubType, so changing either property changes the key.
            get { return DataTypeHelper.DataTypeWithInstance( IsLeft ? DataType.LoudnessScalingActionStatusLeft : DataType.LoudnessScalingActionStatusRight, SubType); }

        }

        public RightLeft Side

        {
            get
            {
                return IsLeft ? RightLeft.Left : RightLeft.Right;
            }
        }


        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // A shallow field-by-field copy is enough here, since every field is a value type or a
            // string.
            return MemberwiseClone();
        }

        #endregion

    }
}
