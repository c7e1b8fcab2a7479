/*
 * Measurement settings for the Reur test: they add a button collection to the shared
 * CommonMeasurement settings and clone through the base's generic Clone helper.
 */
using System;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    [Serializable,
    System.Xml.Serialization.XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class ReurMeasurement : CommonMeasurement, ICloneable
    {
        private ReurButtonCollection reur = new ReurButtonCollection();


        public ReurMeasurement()
        {
            
        }


        [GlobalizedProperty("ReurButtonConfig", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Stimulus")]
        public ReurButtonCollection ReurButtonConfig
        {
            get { return reur; }
            // Replaces the collection reference outright, unlike the Initialize-based setters used
            // for other options, so anyone holding the old collection keeps the old one.
            set { reur = value; }
        }


        /// <summary>
        /// Get an independent deep copy of this object
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return Clone<ReurMeasurement>(this);
        }
    }
}
