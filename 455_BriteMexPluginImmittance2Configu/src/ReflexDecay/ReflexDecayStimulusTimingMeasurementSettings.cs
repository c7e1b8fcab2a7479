/*
 * Holds three reflex decay stimulus timing values, PreTime, StimTime and PostTime, as
 * property-grid doubles. Each one is backed by a field that starts from a constant: 1.0, 10.0 and
 * 1.0. Each getter refreshes its field from GetPropertyValue and returns it, and each setter
 * passes the new value and the field by ref to SetPropertyValue. In all six accessors the setting
 * id comes from PropertyHelper.GetId at run time, using the method that is executing, rather than
 * being written as a constant.
 */
using System.ComponentModel;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using static BriteMex.Plugin.Immittance2.Configuration.Converters.UnitTypeConverters;
using BriteMex.Utility;
using System.Reflection;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexDecay
{
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<ReflexDecayStimulusTimingMeasurementSettings, ReflexDecayMeasurementSettingId>))]
    public sealed class ReflexDecayStimulusTimingMeasurementSettings : Imm2ExpandableOption<ReflexDecayMeasurementSettingId>
    {
        /// <summary>
        /// These constants are repeated as literals in the DefaultValue attributes below, so
        /// changing one needs the matching change to the other.
        /// </summary>
        private const double PreTimeDefault = 1.0;
        private const double StimTimeDefault = 10.0;
        private const double PostTimeDefault = 1.0;
        /// <summary>
        /// Field initialisers run before the base constructor, so the empty constructors still
        /// leave these defaults in place.
        /// </summary>
        private double _preTime = PreTimeDefault;
        private double _stimTime = StimTimeDefault;
        private double _postTime = PostTimeDefault;

        public ReflexDecayStimulusTimingMeasurementSettings() : base()
        {
        }

        public ReflexDecayStimulusTimingMeasurementSettings(IConfigurationBase configuration) : base(configuration)
        {
        }

        [DefaultValue(1.0)]
        [GlobalizedProperty("PreTime", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [ReflexDecayMsPropertyId(ReflexDecayMeasurementSettingId.PreTime)]
        [PropertyOrder(5)]
        [TypeConverter(typeof(SecondConverter))]
        public double PreTime
        {
            get
            {
                // MethodBase.GetCurrentMethod returns this get accessor, and PropertyHelper.GetId
                // derives the setting id from it.
                _preTime = GetPropertyValue(_preTime, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _preTime;
            }
            set
            {
                // The set accessor is a different method from the get accessor, and the id is
                // resolved from it in the same way.
                SetPropertyValue(ref _preTime, value, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        [DefaultValue(10.0)]
        [GlobalizedProperty("StimTime", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [ReflexDecayMsPropertyId(ReflexDecayMeasurementSettingId.StimTime)]
        [PropertyOrder(6)]
        [TypeConverter(typeof(SecondConverter))]
        public double StimTime
        {
            get
            {
                _stimTime = GetPropertyValue(_stimTime, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _stimTime;
            }
            set
            {
                SetPropertyValue(ref _stimTime, value, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        [DefaultValue(1.0)]
        [GlobalizedProperty("PostTime", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource")]
        [ReflexDecayMsPropertyId(ReflexDecayMeasurementSettingId.PostTime)]
        [PropertyOrder(7)]
        [TypeConverter(typeof(SecondConverter))]
        public double PostTime
        {
            get
            {
                _postTime = GetPropertyValue(_postTime, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
                return _postTime;
            }
            set
            {
                SetPropertyValue(ref _postTime, value, PropertyHelper.GetId<ReflexDecayMeasurementSettingId>(MethodBase.GetCurrentMethod()));
            }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
