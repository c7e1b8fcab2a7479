namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Utility;

    /// <summary>
    /// Options for TE measurements
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration")]
    public class TeMeasurementOptions : OaeBaseOptions<ConfigurationId>, ICloneable
    {
        // Private variables
        private TeButtonCollection teButtonCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="TeMeasurementOptions"/> class. 
        /// This constructor is needed for messaging.
        /// When this constructor is called all properties are 
        /// initialized to their named default values.
        /// </summary>
        public TeMeasurementOptions()
            : this(null, ClientType.Client, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TeMeasurementOptions"/> class.
        /// Constructor used on client side and local server side.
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
        /// <param name="valueEditor">
        /// the value editor object
        /// </param>
        public TeMeasurementOptions(IConfigurationBase configuration, ClientType clientType, Action<System.Collections.Generic.List<ConfigPropertyInfo>> notificationHandler, IValueEditor valueEditor)
            : base(configuration, clientType, notificationHandler)
        {
            // The collection is built once here and keeps the notification handler of this
            // instance, so its changes are reported through these options.
            this.teButtonCollection = new TeButtonCollection(configuration, clientType, this.NotificationHandler, valueEditor);
        }

        /// <summary>
        /// Gets or sets TeButtonCollection
        /// </summary>
        [GlobalizedProperty("TeButtonConfigurations", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        public TeButtonCollection TeButtonCollection
        {
            get
            {
                return this.teButtonCollection;
            }

            set
            {
                // The setter never replaces the collection; it copies the values of the given one
                // into the existing instance, so the handler stays attached. It relies on the
                // field being set by the constructor.
                this.teButtonCollection.Initialize(value);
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
            // The copy is made as a TeMeasurementOptions so callers can cast the result back to
            // this type.
            return this.Clone<TeMeasurementOptions>(this);
        }
    }
}
