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
    /// Selections for DP/IO overlay plot options
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<DpIoOverlaySelection, ConfigurationId>))]
    [DataContract]
    public class DpIoOverlaySelection : OaeExpandableOption<ConfigurationId>, IOaeOverlaySelection
    {
        // Default values
        private const bool normativeDataDefault = true;
        private const bool noiseFloorDefault = true;
        private const bool oneStandardDeviationDefault = false;
        private const bool twoStandardDeviationDefault = false;
        private const bool internalNoiseLevelDefault = false;

        // Private variables
        private bool normativeData = normativeDataDefault;
        private bool noiseFloor = noiseFloorDefault;
        private bool oneStandardDeviation = oneStandardDeviationDefault;
        private bool twoStandardDeviation = twoStandardDeviationDefault;
        private bool internalNoiseLevel = internalNoiseLevelDefault;

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DpIoOverlaySelection()
            : base(null, ClientType.Client, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoOverlaySelection"/> class.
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
        public DpIoOverlaySelection(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler)
        {
            // The base constructor receives the same values; they are stored again on the fields
            // this class reads.
            this.configuration = configuration;
            this.clientType = clientType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Note: Property location in cfg- and xml-files depends on order of creation.
        /// </summary>
        [DefaultValue(normativeDataDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("NormativeData", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [PropertyId(ConfigurationId.NormativeDataOverlayVisible)]
        [PropertyOrder(0)]
        [DataMember]
        public bool NormativeData
        {
            get
            {
                // The property id is found from the running accessor by reflection, so this call
                // must stay directly inside the getter.
                return this.GetPropertyValue(ref this.normativeData, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                // The setter id is taken from the current method, so it only works while called
                // from this property's own setter.
                this.SetPropertyValue(ref this.normativeData, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Note: Property location in cfg- and xml-files depends on order of creation.
        /// </summary>
        [DefaultValue(noiseFloorDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("NoiseFloor", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [PropertyId(ConfigurationId.NoiseFloorOverlayVisible)]
        [PropertyOrder(1)]
        [DataMember]
        public bool NoiseFloor
        {
            get
            {
                // The noise floor overlay is shown by default, like the normative data overlay.
                return this.GetPropertyValue(ref this.noiseFloor, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.noiseFloor, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Note: Property location in cfg- and xml-files depends on order of creation.
        /// </summary>
        [DefaultValue(oneStandardDeviationDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("OneStandardDeviation", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [PropertyId(ConfigurationId.OneStandardDeviationOverlayVisible)]
        [PropertyOrder(2)]
        [DataMember]
        public bool OneStandardDeviation
        {
            get
            {
                // The standard deviation bands are off by default; each one is switched on by
                // itself.
                return this.GetPropertyValue(ref this.oneStandardDeviation, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.oneStandardDeviation, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Note: Property location in cfg- and xml-files depends on order of creation.
        /// </summary>
        [DefaultValue(twoStandardDeviationDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("TwoStandardDeviation", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [PropertyId(ConfigurationId.TwoStandardDeviationOverlayVisible)]
        [PropertyOrder(3)]
        [DataMember]
        public bool TwoStandardDeviation
        {
            get
            {
                return this.GetPropertyValue(ref this.twoStandardDeviation, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.twoStandardDeviation, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Note: Property location in cfg- and xml-files depends on order of creation.
        /// </summary>
        [DefaultValue(internalNoiseLevelDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("InternalNoiseLevel", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [PropertyId(ConfigurationId.InternalNoiseOverlayVisible)]
        [PropertyOrder(4)]
        [DataMember]
        public bool InternalNoiseLevel
        {
            get
            {
                // The property id is taken from the current accessor, so this call must not be
                // wrapped in a helper.
                return this.GetPropertyValue(ref this.internalNoiseLevel, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.internalNoiseLevel, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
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
            // The copy is made as a DpIoOverlaySelection, keeping the concrete type for callers
            // that cast it.
            return this.Clone<DpIoOverlaySelection>(this);
        }

        #endregion
    }
}
