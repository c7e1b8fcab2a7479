/*
 * Holds action metadata in plain serializable classes for transfer across the remote boundary. The
 * metadata covers write protection, an identifier made of a data type and a timestamp, and format
 * and module fields. A RemoteActionData can hold child actions in a RemoteActions collection,
 * which forms a tree.
 */
using System;
using System.Collections.ObjectModel;

namespace BriteMex.Kernel.RemoteKernel
{
    [Serializable]
    public class RemoteActionData
    {
        public RemoteActionData(Boolean writeProtected, RemoteActionId actionId, DateTime ActionGroup, Int16 Format, Int16 FormatExt, Int32 ModuleId, Int16 DeviceType, DateTime LastModifiedDate, string Description, RemoteActions ReferencedActions)
        {
            WriteProtected = writeProtected;
            ActionId = actionId;
            this.ActionGroup = ActionGroup;
            this.Format = Format;
            this.FormatExt = FormatExt;
            this.ModuleId = ModuleId;
            this.DeviceType = DeviceType;
            this.LastModifiedDate = LastModifiedDate;
            this.Description = Description;
            this.ReferencedActions = ReferencedActions;
        }

        public Boolean WriteProtected { get; set; }

        public RemoteActionId ActionId { get; set; }

        public DateTime ActionGroup { get; set; }

        public Int16 Format { get; set; }

        public Int16 FormatExt { get; set; }

        public Int32 ModuleId { get; set; }

        public Int16 DeviceType { get; set; }

        public DateTime LastModifiedDate { get; set; }

        public string Description { get; set; }

        public RemoteActions ReferencedActions { get; set; }
    }

    [Serializable]
    public struct RemoteActionId
    {
        /// <summary>
        /// Chaining to this() first sets the struct to its default. Only then may the constructor
        /// assign the auto-properties.
        /// </summary>
        public RemoteActionId(RemoteDataType dataType, DateTime dateTime)
#pragma warning disable 0028
            :
            this()
#pragma warning restore 0028
        {
            DataType = dataType;
            DateTime = dateTime;
        }

        public RemoteDataType DataType { get; set; }

        public DateTime DateTime { get; set; }

        public override string ToString()
        {
            // The text is the enum name, then "@", then the timestamp in XML format with no
            // time-zone conversion.
            return DataType.ToString() + "@" + System.Xml.XmlConvert.ToString(DateTime, System.Xml.XmlDateTimeSerializationMode.Unspecified);
        }
    }

    [Serializable]
    public class RemoteActions : Collection<RemoteActionData>
    {
        /// <summary>
        /// The collection stores its items in an explicit generic List.
        /// </summary>
        public RemoteActions() : base(new System.Collections.Generic.List<RemoteActionData>()) { }
    }
}
