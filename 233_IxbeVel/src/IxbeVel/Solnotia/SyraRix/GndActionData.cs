using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ExtensionMethods;

namespace IxbeVel.Solnotia.SyraRix
{
    public class GndActionData : IGndActionData
    {
        /// <summary>
        /// The first descendant named ActionId supplies the time and type, and the ActionData
        /// descendant supplies the group; if there is no ActionId, all three fall back to Unknown
        /// and MinValue.
        /// </summary>
        public GndActionData(XElement xmlData)
        {
            GndDataContent = xmlData;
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
                DataType = DataType.Unknown;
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

        public XElement GndDataContent { get; private set; }

        /// <summary>
        /// Set by the handler after all actions are loaded; it stays null if the action never
        /// passes through that step.
        /// </summary>
        public IEnumerable<IGndActionData> GroupedActions { get; internal set; }

        /// <summary>
        /// Set only for top-level actions; referenced actions built from ActionData elements keep
        /// this null.
        /// </summary>
        public IEnumerable<IGndActionData> ReferencedActions { get; internal set; }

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
            var dataType = DataType.Unknown;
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
        /// Names are matched with exact, case-sensitive string equality against the library enum's
        /// names; a name that matches nothing gives the library enum's default value, not
        /// necessarily its Unknown member.
        /// </summary>
        private DataType ParseDataType(string dataTypeString)
        {
            // The cast after the array cast is redundant but harmless; the order of GetValues
            // decides which member wins if two members share a value.
            var dataType = ((NorsaVel.NoahDataTypeCodes.DataType[])Enum.GetValues(typeof(NorsaVel.NoahDataTypeCodes.DataType))).Cast<NorsaVel.NoahDataTypeCodes.DataType>().FirstOrDefault(x => x.ToString() == dataTypeString);
            switch (dataType)
            {
                case NorsaVel.NoahDataTypeCodes.DataType.Anesthetic:
                    return DataType.Anesthetic;
                case NorsaVel.NoahDataTypeCodes.DataType.Bolus:
                    return DataType.Bolus;
                case NorsaVel.NoahDataTypeCodes.DataType.BolusInfusion:
                    return DataType.BolusInfusion;
                case NorsaVel.NoahDataTypeCodes.DataType.Marker:
                    return DataType.Marker;
                case NorsaVel.NoahDataTypeCodes.DataType.Comment:
                    return DataType.Comment;
                case NorsaVel.NoahDataTypeCodes.DataType.CommentProcedure:
                    return DataType.CommentProcedure;
                case NorsaVel.NoahDataTypeCodes.DataType.Cpr:
                    return DataType.Cpr;
                case NorsaVel.NoahDataTypeCodes.DataType.Defibrillation:
                    return DataType.Defibrillation;
                case NorsaVel.NoahDataTypeCodes.DataType.Drug:
                    return DataType.Drug;
                case NorsaVel.NoahDataTypeCodes.DataType.Perfusor:
                    return DataType.Perfusor;
                case NorsaVel.NoahDataTypeCodes.DataType.eCCA:
                    return DataType.eCCA;
                case NorsaVel.NoahDataTypeCodes.DataType.eCCACauf:
                    return DataType.eCCACauf;
                case NorsaVel.NoahDataTypeCodes.DataType.eCCAIntermed:
                    return DataType.eCCAIntermed;
                case NorsaVel.NoahDataTypeCodes.DataType.eCCAMed:
                    return DataType.eCCAMed;
                case NorsaVel.NoahDataTypeCodes.DataType.eCCAMetric:
                    return DataType.eCCAMetric;
                case NorsaVel.NoahDataTypeCodes.DataType.Unknown:
                    return DataType.Unknown;
                case NorsaVel.NoahDataTypeCodes.DataType.EventMarker:
                    return DataType.EventMarker;
                case NorsaVel.NoahDataTypeCodes.DataType.Infusion3Way:
                    return DataType.Infusion3Way;
                case NorsaVel.NoahDataTypeCodes.DataType.Infusion1Way:
                    return DataType.Infusion1Way;
                case NorsaVel.NoahDataTypeCodes.DataType.InfusionRegimen:
                    return DataType.InfusionRegimen;
                case NorsaVel.NoahDataTypeCodes.DataType.Established:
                    return DataType.Established;
                case NorsaVel.NoahDataTypeCodes.DataType.Continuous:
                    return DataType.Continuous;
                case NorsaVel.NoahDataTypeCodes.DataType.Ventilation:
                    return DataType.Ventilation;
                case NorsaVel.NoahDataTypeCodes.DataType.Timezone:
                    return DataType.Timezone;
                case NorsaVel.NoahDataTypeCodes.DataType.Note:
                    return DataType.Note;
                case NorsaVel.NoahDataTypeCodes.DataType.NonInvasiveAnalysisReport:
                    return DataType.NonInvasiveAnalysisReport;
                case NorsaVel.NoahDataTypeCodes.DataType.InvasiveReport:
                    return DataType.InvasiveReport;
                case NorsaVel.NoahDataTypeCodes.DataType.WaterBags:
                    return DataType.WaterBags;
                case NorsaVel.NoahDataTypeCodes.DataType.FluidBags:
                    return DataType.FluidBags;
                case NorsaVel.NoahDataTypeCodes.DataType.SyringeDrugDistribution:
                    return DataType.SyringeDrugDistribution;
                case NorsaVel.NoahDataTypeCodes.DataType.Hemoglobin:
                    return DataType.Hemoglobin;
                case NorsaVel.NoahDataTypeCodes.DataType.Hematocrit:
                    return DataType.Hematocrit;
                case NorsaVel.NoahDataTypeCodes.DataType.PaO2:
                    return DataType.PaO2;
                case NorsaVel.NoahDataTypeCodes.DataType.PCO2:
                    return DataType.PCO2;
                case NorsaVel.NoahDataTypeCodes.DataType.PHA:
                    return DataType.PHA;
                case NorsaVel.NoahDataTypeCodes.DataType.BaseExcess:
                    return DataType.BaseExcess;
                case NorsaVel.NoahDataTypeCodes.DataType.PBE:
                    return DataType.PBE;
                case NorsaVel.NoahDataTypeCodes.DataType.SetValue:
                    return DataType.SetValue;
                case NorsaVel.NoahDataTypeCodes.DataType.SaO2Invasive:
                    return DataType.SaO2Invasive;
                case NorsaVel.NoahDataTypeCodes.DataType.VeO2Invasive:
                    return DataType.VeO2Invasive;
                case NorsaVel.NoahDataTypeCodes.DataType.SvO2:
                    return DataType.SvO2;
                case NorsaVel.NoahDataTypeCodes.DataType.ScvO2:
                    return DataType.ScvO2;
                case NorsaVel.NoahDataTypeCodes.DataType.Episode:
                    return DataType.Episode;
                case NorsaVel.NoahDataTypeCodes.DataType.Phase:
                    return DataType.Phase;
                case NorsaVel.NoahDataTypeCodes.DataType.Session:
                    return DataType.Session;
                case NorsaVel.NoahDataTypeCodes.DataType.StudyDetails:
                    return DataType.StudyDetails;
                case NorsaVel.NoahDataTypeCodes.DataType.CompareFormula:
                    return DataType.CompareFormula;
                case NorsaVel.NoahDataTypeCodes.DataType.Event:
                    return DataType.Event;
                case NorsaVel.NoahDataTypeCodes.DataType.AdministrationSite:
                    return DataType.AdministrationSite;
                case NorsaVel.NoahDataTypeCodes.DataType.AirwayDevice:
                    return DataType.AirwayDevice;
                // BolusSyringe has no local counterpart and deliberately falls through to Unknown
                // together with any unmapped value.
                case NorsaVel.NoahDataTypeCodes.DataType.BolusSyringe:
                default:
                    return DataType.Unknown;
            }
        }
    }
}
