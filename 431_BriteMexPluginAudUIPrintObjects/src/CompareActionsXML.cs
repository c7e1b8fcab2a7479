/*
 * Turns one compared action into a flat record of string attributes for XML serialization. The
 * legend under the tone comparison graph uses these records to list each action's date, position,
 * device serial number, calibration date and color. The static factory stores the caller's strings
 * as given and formats only the date and the index itself.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// XML version of the actions to be printed under the Tone comparison graph
    /// </summary>
    public class CompareActionsXML
    {
        [XmlAttribute]
        public String ActionDate { get; set; }
        [XmlAttribute]
        public String Index { get; set; }
        [XmlAttribute]
        public String SerialNumber { get; set; }
        [XmlAttribute]
        public String CalibrationDate { get; set; }
        [XmlAttribute]
        public String Color { get; set; }

        public static CompareActionsXML GetCompareActionsXML(IAction action, int index,
            String serialNumber, String calibrationDate, String color)
        {
            var compareActionsXml = new CompareActionsXML();
            var actionId = action.ActionData.ActionId;

            // Only the date part is kept, printed with the current culture's short date pattern,
            // so the same action prints differently from one locale to another.
            compareActionsXml.ActionDate = actionId.DateTime.Date.ToString("d", CultureInfo.CurrentCulture);
            compareActionsXml.Index = index.ToString();
            compareActionsXml.SerialNumber = serialNumber;
            compareActionsXml.CalibrationDate = calibrationDate;
            compareActionsXml.Color = color;
            return compareActionsXml;
        }
    }
}
