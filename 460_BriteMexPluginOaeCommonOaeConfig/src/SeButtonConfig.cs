namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Utility;

    /// <summary>
    /// Class for spontaneous emission button configuration.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(OaeExpandableObjectConverter<SeButtonConfig, ConfigurationId>))]
    public class SeButtonConfig : ButtonConfig, ISeButtonConfig, IValueEditor
    {
        /// <summary>
        /// Held only by the second constructor. An instance built with the parameterless
        /// constructor keeps this null, so EditValue then returns null.
        /// </summary>
        private IValueEditor valueEditor;

        /// <summary>
        /// Initializes a new instance of the <see cref="SeButtonConfig"/> class.
        /// </summary>
        public SeButtonConfig()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeButtonConfig"/> class.
        /// </summary>
        /// <param name="mainTitle">The main title.</param>
        /// <param name="index">The index.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="clientType">Type of the client.</param>
        /// <param name="parentNotificationHandler">Parent invoker</param>
        /// <param name="valueEditor">The value editor.</param>
        public SeButtonConfig(
            string mainTitle,
            int index,
            IConfigurationBase configuration,
            ClientType clientType,
            Action<List<ConfigPropertyInfo>> parentNotificationHandler,
            IValueEditor valueEditor)
            : base(mainTitle, index, configuration, clientType, parentNotificationHandler)
        {
            // The editor is stored as given. A null argument is accepted here, and EditValue
            // handles it by returning null.
            this.valueEditor = valueEditor;
        }

        /// <summary>
        /// Gets or sets the Title.
        /// </summary>
        /// <value>The title.</value>
        [GlobalizedProperty("Title", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.SeButtonTitle)]
        [PropertyOrder(1)]
        public override string Title
        {
            get
            {
                // The ConfigurationId is looked up from the attributes on this accessor through
                // reflection. Renaming the property or moving its PropertyId attribute changes
                // which id is read.
                return this.GetPropertyValue(ref this.localtitle, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // MaxTitleLength is passed as the limit for the title. The base class applies it,
                // so the length rule lives there and not in this override.
                this.SetPropertyValue(ref this.localtitle, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), MaxTitleLength);
            }
        }
        
        /// <summary>
        /// Declared const so the DefaultValue attribute can use it. Attribute arguments must be
        /// compile-time constants.
        /// </summary>
        private const bool activeInSequenceDefault = false;
        private bool activeInSequence = activeInSequenceDefault;

        /// <summary>
        /// Gets or sets a value indicating whether this this button is active in sequence.
        /// </summary>
        [DefaultValue(activeInSequenceDefault)]
        [GlobalizedProperty("ActiveInSequence", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyId(ConfigurationId.SeActiveInSequence)]
        [PropertyOrder(OaeConfigurationConstraints.OrderForDisplayInPropertyGrid.Zero)]
        public override bool ActiveInSequence
        {
            get
            {
                // Reads through the base helper with the id from this accessor, so the value stays
                // keyed to ConfigurationId.SeActiveInSequence.
                return this.GetPropertyValue(ref this.activeInSequence, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.activeInSequence, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }
        
        /// <summary>
        /// The default comes from OaeConfigurationConstraints, not a literal. Changing it there
        /// changes both the field's starting value and the DefaultValue attribute.
        /// </summary>
        private const SpontaneousMeasurementMode measurementModeDefault = OaeConfigurationConstraints.MeasurementModeDefault;
        private SpontaneousMeasurementMode measurementMode = measurementModeDefault;

        /// <summary>
        /// Gets or sets the mode of the measurement.
        /// </summary>
        /// <value>The measurement mode.</value>
        [DefaultValue(measurementModeDefault)]
        [GlobalizedProperty("MeasurementMode", Table = TableName.OaeConf.MeasurementOptions)]
        [PropertyId(ConfigurationId.MeasurementMode)]
        [Browsable(false)]
        public SpontaneousMeasurementMode MeasurementMode
        {
            get
            {
                return this.GetPropertyValue(ref this.measurementMode, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.measurementMode, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// The default of 60 lies inside the 40 to 70 bounds given to the setter, so a fresh
        /// instance starts in range.
        /// </summary>
        private const int levelDefault = 60;
        private int level = levelDefault;

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        [DefaultValue(levelDefault)]
        [GlobalizedProperty("Level", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.SeLevelButton)]
        [PropertyOrder(OaeConfigurationConstraints.OrderForDisplayInPropertyGrid.Two)]
        [TypeConverter(typeof(DecibelConverter))]
        public int Level
        {
            get
            {
                return this.GetPropertyValue(ref this.level, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // 40 and 70 are the lower and upper bounds handed to SetPropertyValue. How an
                // out-of-range value is treated is decided there.
                this.SetPropertyValue(ref this.level, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), 40, 70);
            }
        }

        /// <summary>
        /// The default of 9.3 lies within the 1.0 to 10.0 bounds used by the setter.
        /// </summary>
        private const double sampleRateDefault = 9.3;
        private double sampleRate = sampleRateDefault;

        /// <summary>
        /// Gets or sets the sample rate.
        /// </summary>
        /// <value>The sample rate.</value>
        [DefaultValue(sampleRateDefault)]
        [GlobalizedProperty("SampleRate", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.SeSampleRateButton)]
        [PropertyOrder(OaeConfigurationConstraints.OrderForDisplayInPropertyGrid.Two)]
        [TypeConverter(typeof(PerSecondConverter))]
        public double SampleRate
        {
            get
            {
                return this.GetPropertyValue(ref this.sampleRate, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // Double bounds 1.0 and 10.0. The overload taking doubles is chosen, so the
                // integer literals must stay written as doubles.
                this.SetPropertyValue(ref this.sampleRate, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), 1.0, 10.0);
            }
        }

        /// <summary>
        /// The default of 1024 lies within the 128 to 4096 bounds used by the setter.
        /// </summary>
        private const int acceptedSweepsDefault = 1024;
        private int acceptedSweeps = acceptedSweepsDefault;

        /// <summary>
        /// Gets or sets the accepted sweeps.
        /// </summary>
        /// <value>The accepted spontaneous emission sweeps.</value>
        [DefaultValue(acceptedSweepsDefault)]
        [GlobalizedProperty("AcceptedSweeps", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.SeAcceptedSweepsButton)]
        [PropertyOrder(OaeConfigurationConstraints.OrderForDisplayInPropertyGrid.Three)]
        public int AcceptedSweeps
        {
            get
            {
                return this.GetPropertyValue(ref this.acceptedSweeps, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // 128 and 4096 bound the sweep count. The default of 1024 is 8 times the minimum
                // and a quarter of the maximum.
                this.SetPropertyValue(ref this.acceptedSweeps, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), 128, 4096);
            }
        }

        /// <summary>
        /// The default of 100 lies within the 30 to 300 bounds used by the setter. The unit shown
        /// in the grid comes from SecondConverter.
        /// </summary>
        private const int timeOutDefault = 100;
        private int timeout = timeOutDefault;

        /// <summary>
        /// Gets or sets the time out.
        /// </summary>
        /// <value>The time out.</value>
        [DefaultValue(timeOutDefault)]
        [GlobalizedProperty("Timeout", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.SeTimeoutButton)]
        [PropertyOrder(OaeConfigurationConstraints.OrderForDisplayInPropertyGrid.Four)]
        [TypeConverter(typeof(SecondConverter))]
        public int Timeout
        {
            get
            {
                return this.GetPropertyValue(ref this.timeout, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // 30 and 300 bound the timeout. The value is kept even while TimeoutEnabled is
                // false.
                this.SetPropertyValue(ref this.timeout, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), 30, 300);
            }
        }

        private const bool timeoutEnabledDefault = false;
        /// <summary>
        /// No initializer is given, so the field starts at the language default of false. This
        /// matches timeoutEnabledDefault only because that constant is false.
        /// </summary>
        private bool timeoutEnabled;
        /// <summary>
        /// Gets or sets a value indicating whether [timeout enabled].
        /// </summary>
        /// <value><c>true</c> if [timeout enabled]; otherwise, <c>false</c>.</value>
        [DefaultValue(timeoutEnabledDefault)]
        [GlobalizedProperty("TimeoutEnabled", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyId(ConfigurationId.SeTimeoutEnableButton)]
        [PropertyOrder(OaeConfigurationConstraints.OrderForDisplayInPropertyGrid.Five)]
        public bool TimeoutEnabled
        {
            get
            {
                return this.GetPropertyValue(ref this.timeoutEnabled, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.timeoutEnabled, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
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
            // Delegates to the generic base Clone for the concrete type, so the copy is a
            // SeButtonConfig and not the base type.
            return Clone<SeButtonConfig>(this);
        }
        
        /// <summary>
        /// Edit value.
        /// </summary>
        /// <param name="id">Id of the configuration.</param>
        /// <param name="value">Value to edit.</param>
        /// <param name="index">Index in List.</param>
        /// <returns>Edited value.</returns>
        object IValueEditor.EditValue(ConfigurationId id, object value, int? index)
        {
            // Explicit interface member, so it is reachable only through an IValueEditor
            // reference. It forwards to the injected editor when one is present.
            if (this.valueEditor != null)
            {
                return this.valueEditor.EditValue(id, value, index);
            }

            // With no editor, null is the result. Callers must handle null rather than expect the
            // input value back.
            return null;
        }
    }
}
