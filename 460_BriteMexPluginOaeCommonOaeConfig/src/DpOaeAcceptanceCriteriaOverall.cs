/*
 * Holds the DP-gram overall acceptance options as configuration properties: two percentage
 * thresholds, each with its own enable switch, and two stop conditions. Every accessor goes
 * through the base class's GetPropertyValue or SetPropertyValue, passing the id of the property
 * being accessed. Each backing field starts from a constant that also feeds the DefaultValue
 * attribute. With the defaults, only the per-octave switch is on, at 65 percent, and neither stop
 * condition is set.
 */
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
    /// Acceptance criteria applied to the overall result of a DP-gram sweep: the share of passed
    /// points over all frequencies and in each octave, and when the sweep stops. The values go to
    /// the DpGramMeasurementSetup fields of the same names.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(OaeExpandableObjectConverter<DpOaeAcceptanceCriteriaOverall, ConfigurationId>))]
    public class DpOaeAcceptanceCriteriaOverall : OaeExpandableOption<ConfigurationId>, IIndexable
    {
        /// <summary>
        /// Position of the owning button; set only by the second constructor and not serialized.
        /// </summary>
        private int index;

        /// <summary>
        /// Initializes a new instance of the <see cref="DpOaeAcceptanceCriteriaOverall"/> class.
        /// </summary>
        public DpOaeAcceptanceCriteriaOverall()
            : base(null, ClientType.Client, null, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DpOaeAcceptanceCriteriaOverall"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="clientType">Type of the client.</param>
        /// <param name="parentNotificationHandler">Parent invoker</param>
        public DpOaeAcceptanceCriteriaOverall(int index, IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler, 0)
        {
            // The parameterless constructor leaves index at 0, which is also what a deserialized
            // object has, since Index has no setter and is marked XmlIgnore.
            this.index = index;
            this.configuration = configuration;
            this.clientType = clientType;
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public int Index
        {
            get { return this.index; }
        }

        /// <summary>
        /// One constant serves as both the field's starting value and the DefaultValue below, so
        /// the two cannot drift apart.
        /// </summary>
        private const bool percentPassedAllFrequenciesEnabledDefault = false;
        private bool percentPassedAllFrequenciesEnabled = percentPassedAllFrequenciesEnabledDefault;

        /// <summary>
        /// With DefaultValue, the property grid shows a differing value in bold and Reset restores
        /// the default; XmlSerializer also leaves the element out while the value equals it.
        /// </summary>
        [DefaultValue(percentPassedAllFrequenciesEnabledDefault)]
        [GlobalizedProperty("PercentPassedAllFrequenciesEnabled", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_PercentPassedAllFrequenciesEnabled)]
        public bool PercentPassedAllFrequenciesEnabled
        {
            get
            {
                // GetCurrentMethod returns the accessor that is running, and the id is taken from
                // it, so the call must be made directly here and not from a helper method, where
                // it would return the helper.
                return this.GetPropertyValue(ref this.percentPassedAllFrequenciesEnabled, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // The setter passes the id in the same way; the boolean setters pass no range.
                this.SetPropertyValue(ref this.percentPassedAllFrequenciesEnabled, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// The all-frequencies threshold defaults to 70, but its enable switch above defaults to
        /// false.
        /// </summary>
        private const int percentPassedAllFrequenciesDefault = 70;
        private int percentPassedAllFrequencies = percentPassedAllFrequenciesDefault;

        [DefaultValue(percentPassedAllFrequenciesDefault)]
        [GlobalizedProperty("PercentPassedAllFrequencies", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_PercentPassedAllFrequencies)]
        public int PercentPassedAllFrequencies
        {
            get
            {
                return this.GetPropertyValue(ref this.percentPassedAllFrequencies, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // The trailing 0 and 100 are the range handed to SetPropertyValue for this
                // percentage.
                this.SetPropertyValue(ref this.percentPassedAllFrequencies, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), 0, 100);
            }
        }

        /// <summary>
        /// Unlike the all-frequencies switch, the per-octave switch defaults to on.
        /// </summary>
        private const bool percentPassedEachOctaveEnabledDefault = true;
        private bool percentPassedEachOctaveEnabled = percentPassedEachOctaveEnabledDefault;

        [DefaultValue(percentPassedEachOctaveEnabledDefault)]
        [GlobalizedProperty("PercentPassedEachOctaveEnabled", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_PercentPassedEachOctaveEnabled)]
        public bool PercentPassedEachOctaveEnabled
        {
            get
            {
                return this.GetPropertyValue(ref this.percentPassedEachOctaveEnabled, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.percentPassedEachOctaveEnabled, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// At 65, with its switch on by default, this is the only threshold enabled in a new
        /// instance.
        /// </summary>
        private const int percentPassedEachOctaveDefault = 65;
        private int percentPassedEachOctave = percentPassedEachOctaveDefault;

        [DefaultValue(percentPassedEachOctaveDefault)]
        [GlobalizedProperty("PercentPassedEachOctave", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_PercentPassedEachOctave)]
        public int PercentPassedEachOctave
        {
            get
            {
                return this.GetPropertyValue(ref this.percentPassedEachOctave, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                // Same 0 to 100 range as the all-frequencies percentage.
                this.SetPropertyValue(ref this.percentPassedEachOctave, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()), 0, 100);
            }
        }

        /// <summary>
        /// Both stop options default to false and are shown through YesNoConverter rather than
        /// OnOffConverter.
        /// </summary>
        private const bool stopWhenPassedDefault = false;
        private bool stopWhenPassed = stopWhenPassedDefault;

        [DefaultValue(stopWhenPassedDefault)]
        [GlobalizedProperty("StopWhenPassed", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_StopWhenPassed)]
        public bool StopWhenPassed
        {
            get
            {
                return this.GetPropertyValue(ref this.stopWhenPassed, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.stopWhenPassed, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        private const bool stopWhenNoChanceToPassDefault = false;
        private bool stopWhenNoChanceToPass = stopWhenNoChanceToPassDefault;

        [DefaultValue(stopWhenNoChanceToPassDefault)]
        [GlobalizedProperty("StopWhenNoChanceToPass", Table = TableName.OaeConf.MeasurementOptions, Category = TableName.OaeConf.ButtonConfiguration)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_StopWhenNoChanceToPass)]
        public bool StopWhenNoChanceToPass
        {
            get
            {
                return this.GetPropertyValue(ref this.stopWhenNoChanceToPass, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.stopWhenNoChanceToPass, value, PropertyHelper.GetId<ConfigurationId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Calls the base generic Clone with this type as the type argument, so the result is typed
        /// as DpOaeAcceptanceCriteriaOverall.
        /// </summary>
        public override object Clone()
        {
            return Clone<DpOaeAcceptanceCriteriaOverall>(this);
        }
    }
}
