using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ExtensionMethods;

namespace IxbeVel.Solnotia.SyraRix
{
    public class GndActionData : ISolnotiaActionData
    {
        /// <summary>
        /// The first descendant named ActionId supplies the time and type, and the ActionData
        /// descendant supplies the group; if there is no ActionId, all three fall back to Illegal
        /// and MinValue.
        /// </summary>
        public GndActionData(XElement xmlData)
        {
            SolnotiaDataContent = xmlData;
            var actionElement = GetActionElement(xmlData);
            if (actionElement != null)
            {
                ActionTime = GetActionSessionStartTime(actionElement);
                DataType = GetDataType(actionElement);
                // The group id is read from the whole action element, not from ActionId, because
                // the ActionGroup attribute sits on ActionData.
                GroupId = GetActionGroupId(xmlData);
            }
            else
            {
                DataType = DataType.Illegal;
                ActionTime = DateTime.MinValue;
                GroupId = DateTime.MinValue;
            }
        }

        public DataType DataType { get; private set; }

        public DateTime ActionTime { get; private set; }

        /// <summary>
        /// The action time doubles as the supplied-data id, so two actions with the same timestamp
        /// share an id.
        /// </summary>
        DateTime ISuppliedData<DateTime>.DataId { get { return ActionTime; } }

        public XElement SolnotiaDataContent { get; private set; }

        /// <summary>
        /// Set by the handler after all actions are loaded; it stays null if the action never
        /// passes through that step.
        /// </summary>
        public IEnumerable<ISolnotiaActionData> GroupedActions { get; internal set; }

        /// <summary>
        /// Set only for top-level actions; referenced actions built from ActionData elements keep
        /// this null.
        /// </summary>
        public IEnumerable<ISolnotiaActionData> ReferencedActions { get; internal set; }

        public DateTime GroupId { get; private set; }

        private XElement GetActionElement(XElement action)
        {
            // Matched by local name, so any namespace prefix on the export is accepted, and only
            // the first match counts.
            return action.Descendants().Where(p => p.Name.LocalName == "ActionId").FirstOrDefault();
        }

        private DateTime GetActionSessionStartTime(XElement actionElement)
        {
            var actionTime = DateTime.MinValue;
            if (actionElement != null)
            {
                var dateTimeAttribute = actionElement.Attribute("DateTime");
                if (dateTimeAttribute != null)
                {
                    // A missing or unparsable attribute gives MinValue, the same as no ActionId.
                    actionTime = DateTimeExtension.TryParseIgnoreCultureAndTimeZones(dateTimeAttribute.Value);
                }
            }

            return actionTime;
        }

        private DateTime GetActionGroupId(XElement action)
        {
            var actionGroup = DateTime.MinValue;
            if (action != null)
            {
                // Descendants() also walks into ReferencedActions, so if the action has no
                // ActionData of its own, the group can come from a referenced action.
                var actionElement = action.Descendants().Where(p => p.Name.LocalName == "ActionData").FirstOrDefault();
                if (actionElement != null)
                {
                    var actionGroupAttribute = actionElement.Attribute("ActionGroup");
                    if (actionGroupAttribute != null)
                    {
                        actionGroup = DateTimeExtension.TryParseIgnoreCultureAndTimeZones(actionGroupAttribute.Value);
                    }
                }
            }

            return actionGroup;
        }


        private DataType GetDataType(XElement actionElement)
        {
            var dataType = DataType.Illegal;
            if (actionElement != null)
            {
                var dataTypeAttribute = actionElement.Attribute("DataType");
                if (dataTypeAttribute != null)
                {
                    dataType = ParseDataType(dataTypeAttribute.Value);
                }
            }

            return dataType;
        }

        /// <summary>
        /// Names are matched with exact, case-sensitive string equality against the Noah data type
        /// codes; the code found is given under the same name in the session's DataType, and a name
        /// that matches nothing, or a code the session DataType lacks, gives Illegal.
        /// </summary>
        private DataType ParseDataType(string dataTypeString)
        {
            DataType result;
            return Enum.IsDefined(typeof(NorsaVel.NoahDataTypeCodes.DataType), dataTypeString) && Enum.TryParse(dataTypeString, out result)
                ? result : DataType.Illegal;
        }
    }
}
