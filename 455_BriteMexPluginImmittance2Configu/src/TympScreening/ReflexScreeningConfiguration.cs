/*
 * Holds the reflex screening options that appear as expandable entries in a property grid. There
 * are five always-show flags, five start levels and five signal-type switches, one of each for
 * 500, 1000, 2000 and 4000 Hz and for noise. Start levels and signal types each keep their own
 * field. They are read back through GetPropertyValue, with the field as fallback, and written
 * through SetPropertyValue, using the measurement setting id taken from the running accessor. The
 * always-show flags instead share one five-element bool array. Every setter copies that array,
 * edits the copy, swaps it in, and then reports the whole array under one view option id.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using System.ComponentModel;
using System.Reflection;
using BriteMex.LowLevelUtility;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using BriteMex.Utility;
using IxbeVel.Immittance.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.TympScreening
{
    /// <summary>
    /// Keeps the five flags in one array. Indices 0 to 4 map to 500, 1000, 2000 and 4000 Hz and
    /// noise, as the properties below read them.
    /// </summary>
    [TypeConverter(typeof (Imm2ExpandableObjectConverter<ReflexScreeningAlwaysShowFrequencies,
        TympScreeningViewOptionId>))]
    public sealed class ReflexScreeningAlwaysShowFrequencies : Imm2ExpandableOption<TympScreeningViewOptionId>
    {
        /// <summary>
        /// Every array stored in _alwaysShowFrequencies must have this length, because
        /// SetAllAlwaysShowFrequencies ignores arrays of any other length.
        /// </summary>
        private const int FrequenceCount = 5;

        private const bool DefaultAlwaysShow = false;

        /// <summary>
        /// Shared by all five flag properties. This class never writes into a stored array; every
        /// update swaps in a new one.
        /// </summary>
        private bool[] _alwaysShowFrequencies = new bool[FrequenceCount];

        public ReflexScreeningAlwaysShowFrequencies() : base()
        {
            // Both constructors reset all flags to DefaultAlwaysShow, replacing the array created
            // by the field initializer.
            SetDefaultValues();
        }

        public ReflexScreeningAlwaysShowFrequencies(IConfigurationBase configuration)
            : base(configuration)
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Builds a fresh array of five DefaultAlwaysShow values and stores it with setDefault
        /// true. That skips the equality check, so the array is swapped in even when it already
        /// matches.
        /// </summary>
        private void SetDefaultValues()
        {
            var values = new bool[FrequenceCount];

            for (var i = 0; i < values.Length; i++)
            {
                values[i] = DefaultAlwaysShow;
            }

            SetAllAlwaysShowFrequencies(values, true);
        }

        private void SetAlwaysShowFrequency(int index, bool alwaysShow)
        {
            // Cloning leaves the stored array untouched, so the old and new values stay separate
            // for the comparison in SetAllAlwaysShowFrequencies.
            var array = (bool[])_alwaysShowFrequencies.Clone();

            // Example: with all flags false and index 2 set to true, the copy becomes [false,
            // false, true, false, false]. Setting index 2 to true again produces an equal copy,
            // and the field is kept. An index outside 0 to 4 throws IndexOutOfRangeException.
            array[index] = alwaysShow;

            SetAllAlwaysShowFrequencies(array);

        }

        /// <summary>
        /// Replaces the whole flag array. Null, or any length other than FrequenceCount, is dropped
        /// without error. Unless setDefault is true, an array that AreEqual reports equal to the
        /// current one is also dropped.
        /// </summary>
        internal void SetAllAlwaysShowFrequencies(bool[] alwaysShowFrequencies, bool setDefault = false)
        {
            if (alwaysShowFrequencies == null || alwaysShowFrequencies.Length != FrequenceCount)
            {
                return;
            }
            if (!setDefault && _alwaysShowFrequencies.AreEqual(alwaysShowFrequencies))
            {
                return;
            }

            // The caller's array is stored by reference, not copied. From here on it is the live
            // state, so changing it later changes every flag property below.
            _alwaysShowFrequencies = alwaysShowFrequencies;
        }

        /// <summary>
        /// Each flag property reads its slot straight from the array, with no GetPropertyValue
        /// call. On set it first updates the array, then hands the updated array to
        /// SetPropertyValue under the shared TympScreeningVoAlwaysShowFrequencies id, so all five
        /// flags go through one view option.
        /// </summary>
        [GlobalizedProperty("AlwaysShow500Hz", Table = ConfigurationResource.TableName)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(1)]
        [DefaultValue(DefaultAlwaysShow)]
        public bool AlwaysShow500Hz
        {
            get
            {
                return _alwaysShowFrequencies[0];
            }
            set
            {
                // Must run before SetPropertyValue, because that call is given the field itself as
                // the new value.
                SetAlwaysShowFrequency(0, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies,
                    TympScreeningViewOptionId.TympScreeningVoAlwaysShowFrequencies);
            }
        }

        [GlobalizedProperty("AlwaysShow1000Hz", Table = ConfigurationResource.TableName)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(2)]
        [DefaultValue(DefaultAlwaysShow)]
        public bool AlwaysShow1000Hz
        {
            get
            {
                return _alwaysShowFrequencies[1];
            }
            set
            {
                SetAlwaysShowFrequency(1, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies,
                    TympScreeningViewOptionId.TympScreeningVoAlwaysShowFrequencies);
            }
        }

        [GlobalizedProperty("AlwaysShow2000Hz", Table = ConfigurationResource.TableName)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(3)]
        [DefaultValue(DefaultAlwaysShow)]
        public bool AlwaysShow2000Hz
        {
            get
            {
                return _alwaysShowFrequencies[2];
            }
            set
            {
                SetAlwaysShowFrequency(2, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies,
                    TympScreeningViewOptionId.TympScreeningVoAlwaysShowFrequencies);
            }
        }

        [GlobalizedProperty("AlwaysShow4000Hz", Table = ConfigurationResource.TableName)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(4)]
        [DefaultValue(DefaultAlwaysShow)]
        public bool AlwaysShow4000Hz
        {
            get
            {
                return _alwaysShowFrequencies[3];
            }
            set
            {
                SetAlwaysShowFrequency(3, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies,
                    TympScreeningViewOptionId.TympScreeningVoAlwaysShowFrequencies);
            }
        }

        [GlobalizedProperty("AlwaysShowNoise", Table = ConfigurationResource.TableName)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(5)]
        [DefaultValue(DefaultAlwaysShow)]
        public bool AlwaysShowNoise
        {
            get
            {
                // Slot 4, the last of FrequenceCount, holds the noise flag.
                return _alwaysShowFrequencies[4];
            }
            set
            {
                SetAlwaysShowFrequency(4, value);
                SetPropertyValue(ref _alwaysShowFrequencies, _alwaysShowFrequencies,
                    TympScreeningViewOptionId.TympScreeningVoAlwaysShowFrequencies);
            }
        }

        /// <summary>
        /// Hands this instance to the base Clone helper.
        /// </summary>
        public override object Clone() { return Clone(this); }
    }

    /// <summary>
    /// Five start levels, one per stimulus. Defaults are 80, 85, 85 and 80 for 500 to 4000 Hz, and
    /// 70 for noise.
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<ReflexScreeningStartLevels,
        ReflexScreeningMeasurementSettingId>))]
    public class ReflexScreeningStartLevels : Imm2ExpandableOption<ReflexScreeningMeasurementSettingId>
    {
        private const double StartLevel500HzDefault = 80d;
        private double _startLevel500Hz = StartLevel500HzDefault;

        private const double StartLevel1000HzDefault = 85d;
        private double _startLevel1000Hz = StartLevel1000HzDefault;

        private const double StartLevel2000HzDefault = 85d;
        private double _startLevel2000Hz = StartLevel2000HzDefault;

        private const double StartLevel4000HzDefault = 80d;
        private double _startLevel4000Hz = StartLevel4000HzDefault;

        private const double StartLevelNoiseDefault = 70d;
        private double _startLevelNoise = StartLevelNoiseDefault;

        public ReflexScreeningStartLevels() : base() { }

        public ReflexScreeningStartLevels(IConfigurationBase configuration)
            : base(configuration) { }

        /// <summary>
        /// The ReflexScreeningMsPropertyId attribute names the measurement setting this property
        /// maps to. DefaultValue repeats the matching const, so the grid can tell when the value
        /// differs from its default.
        /// </summary>
        [DefaultValue(StartLevel500HzDefault)]
        [GlobalizedProperty("StartLevel500Hz", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsStartLevel500Hz)]
        [PropertyOrder(1)]
        [TypeConverter(typeof(ScreeningStartLevelTypeConverter))]
        public double StartLevel500Hz
        {
            get
            {
                // GetPropertyValue receives the cached field as fallback and the id from GetId on
                // the running accessor. Its result is written back into the field, so the field
                // always holds the value last read or written.
                _startLevel500Hz = GetPropertyValue<double>(_startLevel500Hz, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _startLevel500Hz;
            }
            // The id comes from MethodBase.GetCurrentMethod(), so the lookup depends on this call
            // staying inside this setter rather than moving into a shared helper.
            set { SetPropertyValue(ref _startLevel500Hz, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        [DefaultValue(StartLevel1000HzDefault)]
        [GlobalizedProperty("StartLevel1000Hz", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsStartLevel1000Hz)]
        [PropertyOrder(2)]
        [TypeConverter(typeof(ScreeningStartLevelTypeConverter))]
        public double StartLevel1000Hz
        {
            get
            {
                _startLevel1000Hz = GetPropertyValue<double>(_startLevel1000Hz, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _startLevel1000Hz;
            }
            set { SetPropertyValue(ref _startLevel1000Hz, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        [DefaultValue(StartLevel2000HzDefault)]
        [GlobalizedProperty("StartLevel2000Hz", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsStartLevel2000Hz)]
        [PropertyOrder(3)]
        [TypeConverter(typeof(ScreeningStartLevelTypeConverter))]
        public double StartLevel2000Hz
        {
            get
            {
                _startLevel2000Hz = GetPropertyValue<double>(_startLevel2000Hz, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _startLevel2000Hz;
            }
            set { SetPropertyValue(ref _startLevel2000Hz, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        [DefaultValue(StartLevel4000HzDefault)]
        [GlobalizedProperty("StartLevel4000Hz", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsStartLevel4000Hz)]
        [PropertyOrder(4)]
        [TypeConverter(typeof(ScreeningStartLevelTypeConverter))]
        public double StartLevel4000Hz
        {
            get
            {
                _startLevel4000Hz = GetPropertyValue<double>(_startLevel4000Hz, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _startLevel4000Hz;
            }
            set { SetPropertyValue(ref _startLevel4000Hz, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        [DefaultValue(StartLevelNoiseDefault)]
        [GlobalizedProperty("StartLevelNoise", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsStartLevelNoise)]
        [PropertyOrder(5)]
        [TypeConverter(typeof(StartLevelNoiseTypeConverter))]
        public double StartLevelNoise
        {
            get
            {
                _startLevelNoise = GetPropertyValue<double>(_startLevelNoise, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _startLevelNoise;
            }
            set { SetPropertyValue(ref _startLevelNoise, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        /// <summary>
        /// Returns an empty string in place of a title for this expandable option.
        /// </summary>
        public override string TitleString
        {
            get { return string.Empty; }
        }

        public override object Clone() { return Clone(this); }
    }

    /// <summary>
    /// Switches for which stimuli reflex screening uses. All four tones are on by default and noise
    /// is off.
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<ReflexScreeningSignalTypes,
        ReflexScreeningMeasurementSettingId>))]
    public sealed class ReflexScreeningSignalTypes : Imm2ExpandableOption<ReflexScreeningMeasurementSettingId>
    {
        private const bool Use500HzDefault = true;
        private bool _use500Hz = Use500HzDefault;

        private const bool Use1000HzDefault = true;
        private bool _use1000Hz = Use1000HzDefault;

        private const bool Use2000HzDefault = true;
        private bool _use2000Hz = Use2000HzDefault;

        private const bool Use4000HzDefault = true;
        private bool _use4000Hz = Use4000HzDefault;

        private const bool UseNoiseDefault = false;
        private bool _useNoise = UseNoiseDefault;

        public ReflexScreeningSignalTypes() : base() { }

        public ReflexScreeningSignalTypes(IConfigurationBase configuration)
            : base(configuration) { }

        [DefaultValue(Use500HzDefault)]
        [GlobalizedProperty("Use500Hz", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsUse500Hz)]
        [PropertyOrder(1)]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Use500Hz
        {
            get
            {
                // Follows the same read-through pattern as the start levels: the cached field is
                // the fallback, and the result is stored back into it.
                _use500Hz = GetPropertyValue<bool>(_use500Hz, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _use500Hz;
            }
            set { SetPropertyValue(ref _use500Hz, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        [DefaultValue(Use1000HzDefault)]
        [GlobalizedProperty("Use1000Hz", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsUse1000Hz)]
        [PropertyOrder(2)]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Use1000Hz
        {
            get
            {
                _use1000Hz = GetPropertyValue<bool>(_use1000Hz, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _use1000Hz;
            }
            set { SetPropertyValue(ref _use1000Hz, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        [DefaultValue(Use2000HzDefault)]
        [GlobalizedProperty("Use2000Hz", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsUse2000Hz)]
        [PropertyOrder(3)]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Use2000Hz
        {
            get
            {
                _use2000Hz = GetPropertyValue<bool>(_use2000Hz, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _use2000Hz;
            }
            set { SetPropertyValue(ref _use2000Hz, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        [DefaultValue(Use4000HzDefault)]
        [GlobalizedProperty("Use4000Hz", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsUse4000Hz)]
        [PropertyOrder(4)]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Use4000Hz
        {
            get
            {
                _use4000Hz = GetPropertyValue<bool>(_use4000Hz, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _use4000Hz;
            }
            set { SetPropertyValue(ref _use4000Hz, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        /// <summary>
        /// Noise is the only signal type that defaults to false.
        /// </summary>
        [DefaultValue(UseNoiseDefault)]
        [GlobalizedProperty("UseNoise", Table = ConfigurationResource.TableName)]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.TympScreeningMsUseNoise)]
        [PropertyOrder(5)]
        [TypeConverter(typeof(YesNoConverter))]
        public bool UseNoise
        {
            get
            {
                _useNoise = GetPropertyValue<bool>(_useNoise, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>());
                return _useNoise;
            }
            set { SetPropertyValue(ref _useNoise, value, MethodBase.GetCurrentMethod().GetId<ReflexScreeningMeasurementSettingId>()); }
        }

        public override string TitleString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Hands this instance to the base Clone helper.
        /// </summary>
        public override object Clone() { return Clone(this); }
    }
}
