/*
 * Holds the DP-OAE measurement options, which consist of one button collection. The collection is
 * built from the same configuration, client type and value editor as this object. Its change
 * notifications are routed through this object's NotificationHandler. Assigning the property
 * copies the incoming values into the existing collection instead of replacing it, and Clone uses
 * the base generic Clone.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Schema;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    [Serializable]
    [XmlRoot(Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration")]
    public class DpOaeMeasurementOptions : OaeBaseOptions<ConfigurationId>, ICloneable
    {
        private DpOaeButtonCollection dpOaeButtonCollection;

        public DpOaeMeasurementOptions()
            : this(null, ClientType.Client, null, null)
        {
        }

        public DpOaeMeasurementOptions(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> notificationHandler, IValueEditor valueEditor)
            : base(configuration, clientType, notificationHandler, ConfigurationId.NoConfigurationId)
        {
            // The collection gets this instance's NotificationHandler rather than the caller's
            // handler, so its changes are reported through this options object.
            this.dpOaeButtonCollection = new DpOaeButtonCollection(configuration, clientType, new Action<List<ConfigPropertyInfo>>(this.NotificationHandler), valueEditor);
        }

        #region Properties

        [GlobalizedProperty("DpOaeButtonConfigurations", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        public DpOaeButtonCollection DpOaeButtonCollection
        {
            get { return dpOaeButtonCollection; }
            // The getter always returns the instance created in the constructor. The setter calls
            // Initialize on that instance with the assigned value, so the reference never changes.
            set { this.dpOaeButtonCollection.Initialize(value); }
        }

        #endregion

        public override object Clone()
        {
            return Clone<DpOaeMeasurementOptions>(this);
        }
    }
}
