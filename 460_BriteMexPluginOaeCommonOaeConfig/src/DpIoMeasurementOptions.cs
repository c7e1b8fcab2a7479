namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Utility;

    /// <summary>
    /// Options for automatic otoacoustic emission measurements
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration")]
    public class DpIoMeasurementOptions : OaeBaseOptions<ConfigurationId>, ICloneable
    {
        // Private variables
        private DpIoButtonCollection dpIoButtonCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoMeasurementOptions"/> class.
        /// </summary>
        public DpIoMeasurementOptions()
            : this(null, ClientType.Client, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoMeasurementOptions"/> class.
        /// </summary>
        /// <param name="configuration">
        /// the configuration
        /// </param>
        /// <param name="clientType">
        /// the client type
        /// </param>
        /// <param name="notificationHandler">
        /// the notification handler
        /// </param>
        public DpIoMeasurementOptions(IConfigurationBase configuration, ClientType clientType, System.Action<System.Collections.Generic.List<ConfigPropertyInfo>> notificationHandler)
            : base(configuration, clientType, notificationHandler)
        {
            // The button collection is created once with this instance's handler and is never
            // replaced afterwards.
            this.dpIoButtonCollection = new DpIoButtonCollection(configuration, clientType, this.NotificationHandler);
        }

        /// <summary>
        /// Gets or sets DpIoButtonCollection
        /// </summary>
        [GlobalizedProperty("DpIoButtonConfigurations", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        public DpIoButtonCollection DpIoButtonCollection
        {
            get
            {
                return this.dpIoButtonCollection;
            }

            set
            {
                // Values are copied into the existing collection rather than swapping the
                // reference, so the handler link survives XML loading.
                this.dpIoButtonCollection.Initialize(value);
            }
        }

        /// <summary>
        /// Returns a copy of the current instance.
        /// </summary>
        /// <returns>
        /// Copy of the current instance.
        /// </returns>
        public override object Clone()
        {
            // The copy is made as a DpIoMeasurementOptions so callers can cast it back to this
            // type.
            return this.Clone<DpIoMeasurementOptions>(this);
        }
    }
}
