/*
 * Provides an abstract base for measurement settings that starts every derived instance with the
 * Unspecified measurement notification identifier, under the configuration XML namespace.
 */
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Utility;
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public abstract class CommonMeasurement : RemBaseOptions<MeasurementSettingsNotificationID>
    {        
        /// <summary>
        /// Constructor
        /// </summary>
        public CommonMeasurement()
            : base(MeasurementSettingsNotificationID.Unspecified)
        {
        }
    }
}
