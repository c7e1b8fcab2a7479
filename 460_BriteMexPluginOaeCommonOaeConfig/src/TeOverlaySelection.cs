namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using BriteMex.Utility;
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// Selections for TE overlay plot options
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<TeOverlaySelection, ConfigurationId>))]
    [DataContract]
    public class TeOverlaySelection : OaeExpandableOption<ConfigurationId>
    {
        // Default values
        private const bool shadedSpectralResponseCurvesDefault = false;

        // Private variables
        private bool shadedSpectralResponseCurves = shadedSpectralResponseCurvesDefault;

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TeOverlaySelection()
            : base(null, ClientType.Client, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TeOverlaySelection"/> class.
        /// Constructor used on client side and local server side.
        /// </summary>
        /// <param name="configuration">
        /// the configuration
        /// </param>
        /// <param name="clientType">
        /// the client type
        /// </param>
        /// <param name="parentNotificationHandler">
        /// the notification handler
        /// </param>
        public TeOverlaySelection(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler)
        {
            // The base constructor receives the same configuration and client type; they are
            // stored again here on the fields this class reads.
            this.configuration = configuration;
            this.clientType = clientType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Note: Property location in cfg- and xml-files depends on order of creation.
        /// </summary>
        [DefaultValue(shadedSpectralResponseCurvesDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("ShadedSpectralResponseCurves", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [PropertyId(ConfigurationId.OaeOverlayShadedSpectralResponseCurves)]
        [PropertyOrder(0)]
        [DataMember]
        public bool ShadedSpectralResponseCurves
        {
            get
            {
                // The property id is looked up from the accessor that is running, so the getter
                // must stay inside this property to resolve the right id.
                return this.GetPropertyValue(ref this.shadedSpectralResponseCurves, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                // The id comes from the current setter by reflection, so moving this call into a
                // helper method would give the helper's id instead.
                this.SetPropertyValue(ref this.shadedSpectralResponseCurves, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a copy of the current instance.
        /// </summary>
        /// <returns>
        /// Copy of the current instance.
        /// </returns>
        public override object Clone()
        {
            // The generic Clone on the base does the copying; this override only fixes the
            // concrete type so the copy is a TeOverlaySelection.
            return this.Clone<TeOverlaySelection>(this);
        }

        #endregion
    }
}
