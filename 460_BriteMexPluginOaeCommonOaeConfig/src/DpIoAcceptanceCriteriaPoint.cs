namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Utility;

    /// <summary>
    /// Class for acceptance criteria points
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(OaeExpandableObjectConverter<DpIoAcceptanceCriteriaPoint, ConfigurationId>))]
    public class DpIoAcceptanceCriteriaPoint : OaeExpandableOption<ConfigurationId>, IIndexable, IAcceptanceCriteriaPoint
    {
        /// <summary>
        /// Position of this point in its owning list. It is set only by the second constructor and
        /// is not serialized.
        /// </summary>
        private int index;

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoAcceptanceCriteriaPoint"/> class.
        /// </summary>
        public DpIoAcceptanceCriteriaPoint()
            : base(null, ClientType.Client, null, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoAcceptanceCriteriaPoint" /> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="clientType">Type of the client.</param>
        /// <param name="parentNotificationHandler">Parent invoker</param>
        public DpIoAcceptanceCriteriaPoint(int index, IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler, 0)
        {
            // The base constructor already receives the configuration and client type. They are
            // assigned again here so the protected fields hold exactly the given arguments.
            this.index = index;
            this.configuration = configuration;
            this.clientType = clientType;
        }
        

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        [Browsable(false)]
        [XmlIgnore]
        public int Index
        {
            get
            {
                // Read-only. Because the property is XmlIgnore, a deserialized or
                // parameterless-built point reports index 0.
                return this.index;
            }
        }

        /// <summary>
        /// Same layout as DpOaeAcceptanceCriteriaPoint, but every PropertyId uses the DpIo ids.
        /// This keeps the two sets of values under separate keys.
        /// </summary>
        private const bool absoluteDpAmplitudeEvaluationDefault = true;
        private bool absoluteDpAmplitudeEvaluation = absoluteDpAmplitudeEvaluationDefault;

        /// <summary>
        /// Gets or sets a value indicating whether [absolute dp amplitude evaluation].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [absolute dp amplitude evaluation]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(absoluteDpAmplitudeEvaluationDefault)]
        [GlobalizedProperty("AbsoluteDpAmplitudeEvaluation", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyId(ConfigurationId.incorporateAbsoluteAmplitudeEvaluationDpIo)]
        public bool AbsoluteDpAmplitudeEvaluation
        {
            get
            {
                return this.GetPropertyValue(ref this.absoluteDpAmplitudeEvaluation, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.absoluteDpAmplitudeEvaluation, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// The default of -5.0 lies inside the -10.0 to 50.0 bounds used by the setter.
        /// </summary>
        private const double absoluteDpAmplitudeDefault = -5.0;
        private double absoluteDpAmplitude = absoluteDpAmplitudeDefault;

        /// <summary>
        /// Gets the absolute dp amplitude.
        /// </summary>
        /// <value>The absolute dp amplitude.</value>
        [DefaultValue(absoluteDpAmplitudeDefault)]
        [GlobalizedProperty("AbsoluteDpAmplitude", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.incorporateAbsoluteAmplitudeDpIo)]
        [TypeConverter(typeof(DecibelConverter))]
        public double AbsoluteDpAmplitude
        {
            get
            {
                return this.GetPropertyValue(ref this.absoluteDpAmplitude, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // -10.0 and 50.0 are the bounds handed to SetPropertyValue for the amplitude
                // limit.
                this.SetPropertyValue(ref this.absoluteDpAmplitude, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), -10.0, 50.0);
            }
        }

        /// <summary>
        /// When on, the point is judged against SNRatio.
        /// </summary>
        private const bool sNRatioEvaluationDefault = true;
        private bool sNRatioEvaluation = sNRatioEvaluationDefault;

        /// <summary>
        /// Gets or sets a value indicating whether [S//N evaluation].
        /// </summary>
        /// <value><c>true</c> if [S//N evaluation]; otherwise, <c>false</c>.</value>
        [DefaultValue(sNRatioEvaluationDefault)]
        [GlobalizedProperty("SNRatioEvaluation", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyId(ConfigurationId.incorporateSNRatioEvaluationDpIo)]
        public bool SNRatioEvaluation
        {
            get
            {
                return this.GetPropertyValue(ref this.sNRatioEvaluation, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.sNRatioEvaluation, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// The default of 6.0 lies within the 0.0 to 50.0 bounds used by the setter.
        /// </summary>
        private const double sNRatioDefault = 6.0;
        private double sNRatio = sNRatioDefault;

        /// <summary>
        /// Gets the S/N ratio.
        /// </summary>
        /// <value>The S//N ratio.</value>
        [DefaultValue(sNRatioDefault)]
        [GlobalizedProperty("SNRatio", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.incorporateSNRatioDpIo)]
        [TypeConverter(typeof(DecibelConverter))]
        public double SNRatio
        {
            get
            {
                return this.GetPropertyValue(ref this.sNRatio, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // A lower bound of 0.0 allows a zero signal-to-noise limit. The upper bound is
                // 50.0.
                this.SetPropertyValue(ref this.sNRatio, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), 0.0, 50.0);
            }
        }

        /// <summary>
        /// Off by default. The standard-deviation check is applied only when this flag is turned
        /// on.
        /// </summary>
        private const bool sNRatioStdDevEvaluationDefault = false;
        private bool sNRatioStdDevEvaluation = sNRatioStdDevEvaluationDefault;

        /// <summary>
        /// Gets or sets a value indicating whether [S//N evaluation with std. dev.].
        /// </summary>
        /// <value>The S//N evaluation with std. dev.</value>
        [DefaultValue(sNRatioStdDevEvaluationDefault)]
        [GlobalizedProperty("SNRatioStdDevEvaluation", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyId(ConfigurationId.incorporateSNRatioStdDevEvaluationDpIo)]
        public bool SNRatioStdDevEvaluation
        {
            get
            {
                return this.GetPropertyValue(ref this.sNRatioStdDevEvaluation, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.sNRatioStdDevEvaluation, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// The default of 1.0 sits on the lower bound of the 1.0 to 5.0 range.
        /// </summary>
        private const double sNRatioStdDevDefault = 1.0;
        private double sNRatioStdDev = sNRatioStdDevDefault;

        /// <summary>
        /// Gets or sets the S/N ratio std dev.
        /// </summary>
        /// <value>The S//N ratio std dev.</value>
        [DefaultValue(sNRatioStdDevDefault)]
        [GlobalizedProperty("SNRatioStdDev", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.incorporateSNRatioStdDevDpIo)]
        public double SNRatioStdDev
        {
            get
            {
                return this.GetPropertyValue(ref this.sNRatioStdDev, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // 1.0 and 5.0 bound the standard-deviation factor. No converter is set, so the
                // grid shows the plain number.
                this.SetPropertyValue(ref this.sNRatioStdDev, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), 1.0, 5.0);
            }
        }

        /// <summary>
        /// Keyed to stopWhenPointAcceptedDpIo, so it is stored apart from the flag of the same name
        /// in the other criteria class.
        /// </summary>
        private const bool stopWhenPointAcceptedDefault = true;
        private bool stopWhenPointAccepted = stopWhenPointAcceptedDefault;

        /// <summary>
        /// Gets or sets a value indicating whether [stop when point accepted].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [stop when point accepted]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(stopWhenPointAcceptedDefault)]
        [GlobalizedProperty("StopWhenPointAccepted", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyId(ConfigurationId.stopWhenPointAcceptedDpIo)]
        public bool StopWhenPointAccepted
        {
            get
            {
                return this.GetPropertyValue(ref this.stopWhenPointAccepted, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.stopWhenPointAccepted, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Does a deep cloning of the object.
        /// </summary>
        /// <returns>
        /// Clone object.
        /// </returns>
        public override object Clone()
        {
            // Delegates to the generic base Clone for this concrete type.
            return Clone<DpIoAcceptanceCriteriaPoint>(this);
        }
    }
}
