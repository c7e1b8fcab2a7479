/*
 * Holds the three stimulus timing values for a reflex threshold measurement (pre, stimulus and
 * post time), each shown in the "StimulusTimingCategory" group through SecondConverter. Each
 * getter asks the base class for the current value with GetPropertyValue and caches the result in
 * its backing field. Each setter hands the new value to SetPropertyValue. In both cases the
 * setting id comes from the running accessor through GetId instead of being written inline.
 */
using System.ComponentModel;
using System.Reflection;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using static BriteMex.Plugin.Immittance2.Configuration.Converters.UnitTypeConverters;
using BriteMex.Utility;
using GlobalizedPropertyAttribute = BriteMex.Utility.GlobalizedPropertyAttribute;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold
{
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<ReflexThresholdStimulusTimingMeasurementSettings, ReflexThresholdMeasurementSettingId>))]
    public sealed class ReflexThresholdStimulusTimingMeasurementSettings : Imm2ExpandableOption<ReflexThresholdMeasurementSettingId>
    {
        /// <summary>
        /// Each constant serves both as the field initializer and as the DefaultValue attribute, so
        /// the value a new instance starts with and the default the grid reports always agree.
        /// </summary>
        private const double PreTimeDefault = 0.48d;
        private const double StimTimeDefault = 1.32d;
        private const double PostTimeDefault = 0.72d;

        /// <summary>
        /// These are only the starting values; the getters overwrite the fields with whatever
        /// GetPropertyValue returns.
        /// </summary>
        private double _preTime = PreTimeDefault;
        private double _stimTime = StimTimeDefault;
        private double _postTime = PostTimeDefault;

        public ReflexThresholdStimulusTimingMeasurementSettings()
            : base()
        {
        }

        public ReflexThresholdStimulusTimingMeasurementSettings(IConfigurationBase configuration)
            : base(configuration)
        {
        }

        [DefaultValue(PreTimeDefault)]
        [GlobalizedProperty("PreTime", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "StimulusTimingCategory")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.PreTime)]
        [PropertyOrder(5)]
        [TypeConverter(typeof(SecondConverter))]
        public double PreTime
        {
            get
            {
                // The cached field is passed as the fallback, and the result is written back, so
                // the field always holds the last value read.
                _preTime = GetPropertyValue(_preTime, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>());
                return _preTime;
            }

            set
            {
                // The id is resolved from this set accessor the same way the getter resolves it;
                // renaming or moving the accessor must keep GetId resolving to PreTime.
                SetPropertyValue(ref _preTime, value, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>());
            }
        }

        [DefaultValue(StimTimeDefault)]
        [GlobalizedProperty("StimTime", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "StimulusTimingCategory")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.StimTime)]
        [PropertyOrder(6)]
        [TypeConverter(typeof(SecondConverter))]
        public double StimTime
        {
            get
            {
                // Same read-and-cache pattern as PreTime, resolving to StimTime.
                _stimTime = GetPropertyValue(_stimTime, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>());
                return _stimTime;
            }

            set
            {
                SetPropertyValue(ref _stimTime, value, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>());
            }
        }

        [DefaultValue(PostTimeDefault)]
        [GlobalizedProperty("PostTime", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "StimulusTimingCategory")]
        [ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId.PostTime)]
        [PropertyOrder(7)]
        [TypeConverter(typeof(SecondConverter))]
        public double PostTime
        {
            get
            {
                // Same read-and-cache pattern as PreTime, resolving to PostTime.
                _postTime = GetPropertyValue(_postTime, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>());
                return _postTime;
            }

            set
            {
                SetPropertyValue(ref _postTime, value, MethodBase.GetCurrentMethod().GetId<ReflexThresholdMeasurementSettingId>());
            }
        }

        /// <summary>
        /// Uses the base Clone helper, typed to this sealed class.
        /// </summary>
        public override object Clone()
        {
            return Clone<ReflexThresholdStimulusTimingMeasurementSettings>(this);
        }
    }
}
