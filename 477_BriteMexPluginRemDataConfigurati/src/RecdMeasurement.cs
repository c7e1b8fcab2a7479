/*
 * Measurement options for RECD. It adds a both-ears flag, whose changes go through SetAndNotify
 * with their own notification id, and a RECD button collection. XML serialization uses the
 * namespace given in XmlRoot. Clone hands the object to the base Clone helper.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// RECD Specific MeasurementOptions
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class RecdMeasurement : CommonMeasurement
    {
        /// <summary>
        /// Used by the DefaultValue attribute below, so the grid and XmlSerializer see false as the
        /// default. XmlSerializer omits the element when the value equals that default.
        /// </summary>
        private const bool applyRecdToBothEarsDefault = false;
        private bool applyRecdToBothEars;
        private RecdButtonCollection recd = new RecdButtonCollection();

        public RecdMeasurement()
        {
        }

        [TypeConverter(typeof(YesNoConverter))]
        [DefaultValue(applyRecdToBothEarsDefault)]
        [GlobalizedPropertyAttribute("ApplyRECDToBothEars", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Stimulus")]
        public bool ApplyRecdToBothEars
        {
            get { return this.applyRecdToBothEars; }
            // Uses SetAndNotify with the ApplyRecdToBothEars id instead of a plain field write, so
            // changes are routed through the base notification path.
            set { this.SetAndNotify(ref this.applyRecdToBothEars, value, MeasurementSettingsNotificationID.ApplyRecdToBothEars); }
        }   

        [GlobalizedPropertyAttribute("RecdButtonConfig", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Stimulus")]
        public RecdButtonCollection RecdButtonConfig
        {
            get { return this.recd; }
            // Replaces the whole collection reference. No notification id is used here.
            set { this.recd = value; }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
