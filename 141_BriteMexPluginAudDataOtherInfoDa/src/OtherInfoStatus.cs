/*
 * Holds what the handler knows about one OtherInfo action apart from its sub-actions: its index in
 * the kernel action list or -1 for a new action, date, description, module, device type and
 * whether it can be edited. Setters are internal, so code outside the assembly can only read them.
 * SubActionsRead tells QuerySubActions whether this action's sub-actions are already cached.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Data.OtherInfoDataHandler
{
    public class OtherInfoStatus
    {
        private int actionNumber;

        private DateTime dateTime;

        private string description;

        private int moduleId;

        private short deviceType;

        private bool canEdit;

        private bool subActionsRead;

        [Obsolete]
        public OtherInfoStatus()
        {
        }

        /// <summary>
        /// Always starts with SubActionsRead false; the handler sets it afterwards for new actions
        /// that have nothing to read.
        /// </summary>
        internal OtherInfoStatus(
            int actionNumber, DateTime dateTime,
            string description, int moduleId, short deviceType, bool canEdit)
        {
            this.actionNumber = actionNumber;
            this.dateTime = dateTime;
            this.description = description;
            this.moduleId = moduleId;
            this.deviceType = deviceType;
            this.canEdit = canEdit;
            this.subActionsRead = false;
        }

        /// <summary>
        /// Index into the handler's kernel action array, or -1 for an action the kernel does not
        /// hold yet.
        /// </summary>
        [XmlIgnore]
        public int ActionNumber
        {
            get { return actionNumber; }
            internal set { actionNumber = value; }
        }

        [XmlIgnore]
        public DateTime DateTime
        {
            get { return dateTime; }
            internal set { dateTime = value; }
        }

        [XmlIgnore]
        public string Description
        {
            get { return description; }
            internal set { description = value; }
        }

        [XmlIgnore]
        public int ModuleId
        {
            get { return moduleId; }
            internal set { moduleId = value; }
        }

        [XmlIgnore]
        public short DeviceType
        {
            get { return deviceType; }
            internal set { deviceType = value; }
        }

        [XmlIgnore]
        public bool CanEdit
        {
            get { return canEdit; }
            internal set { canEdit = value; }
        }

        [XmlIgnore]
        internal bool SubActionsRead
        {
            get { return subActionsRead; }
            set { subActionsRead = value; }
        }
    }
}
