using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using NorsaVel.NoahDataTypeCodes;

namespace IxbeVel.MeasurementMetaData.Interface
{
    /// <summary>
    /// The header of a measurement (a Noah action): its id, session group, data format, module and
    /// device, last change, description and the actions it refers to.
    /// </summary>
    [Serializable]
    public class ActionData : ICloneable
    {
        private DateTime lastModifiedDate;

        public ActionData()
        {
        }

        public ActionData(ActionId actionId, DateTime actionGroup, short format, short formatExt, int moduleId, short deviceType,
            DateTime lastModifiedDate, string description, Actions referencedActions = null)
        {
            ActionId = actionId;
            ActionGroup = actionGroup;
            Format = format;
            FormatExt = formatExt;
            ModuleId = moduleId;
            DeviceType = deviceType;
            LastModifiedDate = lastModifiedDate;
            Description = description;
            ReferencedActions = referencedActions;
        }

        public ActionId ActionId { get; set; }

        /// <summary>The session the action belongs to.</summary>
        [XmlAttribute]
        public DateTime ActionGroup { get; set; }

        public short Format { get; set; }

        public short FormatExt { get; set; }

        /// <summary>The module (program) that made the action.</summary>
        public int ModuleId { get; set; }

        public short DeviceType { get; set; }

        public DateTime LastModifiedDate
        {
            get { return lastModifiedDate; }
            set
            {
                lastModifiedDate = value;
                HasLastModifiedDateBeenSet = true;
            }
        }

        /// <summary>
        /// LastModifiedDate was given (older session files have none).
        /// </summary>
        [XmlIgnore]
        public bool HasLastModifiedDateBeenSet { get; private set; }

        public string Description { get; set; }

        /// <summary>Actions this one is based on (e.g. the audiogram of a fitting); may be null.</summary>
        public Actions ReferencedActions { get; set; }

        /// <summary>The action may not be changed (e.g. it was saved in an earlier session).</summary>
        public bool WriteProtected { get; set; }

        /// <summary>The time the action was created (its id's time).</summary>
        [XmlIgnore]
        public DateTime CreateDate
        {
            get { return ActionId.DateTime; }
        }

        /// <summary>
        /// A plain ActionData with the same values, its data type without the instance part, as
        /// it is stored.
        /// </summary>
        public ActionData WithoutInstance()
        {
            var plainId = new ActionId(DataTypeHelper.DataTypeWithoutInstance(ActionId.DataType), ActionId.DateTime);
            var plain = new ActionData(plainId, ActionGroup, Format, FormatExt, ModuleId, DeviceType, LastModifiedDate, Description, ReferencedActions);
            plain.WriteProtected = WriteProtected;
            return plain;
        }

        /// <summary>
        /// A copy; the referenced actions are copied as well.
        /// </summary>
        public object Clone()
        {
            var copy = (ActionData)MemberwiseClone();
            if (ReferencedActions != null)
            {
                copy.ReferencedActions = new Actions();
                foreach (ActionData referenced in ReferencedActions)
                    copy.ReferencedActions.Add(referenced == null ? null : (ActionData)referenced.Clone());
            }
            return copy;
        }

        /// <summary>
        /// The action was made on an earlier day, in an earlier session (the video otoscopy
        /// plug-in, 436, warns before such data is changed).
        /// </summary>
        [XmlIgnore]
        public bool IsOld
        {
            get { return CreateDate.Date < DateTime.Today; }
        }

        public override string ToString()
        {
            return ActionId + " " + Description;
        }
    }

    /// <summary>
    /// A list of action headers (e.g. the referenced actions of an action).
    /// </summary>
    [Serializable]
    public class Actions : List<ActionData>
    {
    }
}
