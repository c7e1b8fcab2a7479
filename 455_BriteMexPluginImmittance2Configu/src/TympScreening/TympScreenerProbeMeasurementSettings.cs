/*
 * Holds the six probe measurement settings for a screener connection (pressure range, sweep
 * direction, pump speed, stop criterion and tymp type calculation) as an expandable option keyed
 * by TympMeasurementSettingId. Each getter calls the base GetPropertyValue with its cached backing
 * field and the setting id, stores the result back into that field and returns it. Each setter
 * passes the field by ref to SetPropertyValue with the same id. No accessor body names its id:
 * each accessor passes its own MethodBase to PropertyHelper.GetId instead.
 */
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using BriteMex.Utility;
using System.ComponentModel;
using SystemBaseMethod = System.Reflection.MethodBase;

namespace BriteMex.Plugin.Immittance2.Configuration.TympScreening
{
    /// <summary>
    /// property order between 1-6
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<TympScreenerProbeMeasurementSettings, TympMeasurementSettingId>))]
    public sealed class TympScreenerProbeMeasurementSettings : Imm2ExpandableOption<TympMeasurementSettingId>
    {
        #region Default values
        /// <summary>
        /// These constants set the starting values of the fields below and are also the
        /// DefaultValue attribute arguments, which must be constants, so changing one changes both
        /// the initial value and the reported default.
        /// </summary>
        private const TympSweepSpeed PumpSpeedDefault = TympSweepSpeed.V032;
        private const SweepDirection SweepDirectionDefault = SweepDirection.UpwardDown;
        private const MaximumPressure MaximumPressureDefault = MaximumPressure.Plus200;
        private const MinimumPressure MinimumPressureDefault = MinimumPressure.Minus200;
        private const TympMeasurementStopCriteria StopCriteriumDefault = TympMeasurementStopCriteria.AutoStop;
        private const bool TympTypeCalculationEnabledDefault = true;
        #endregion
        #region Private fields

        /// <summary>
        /// Each backing field is the first argument to GetPropertyValue in its getter, and after
        /// any getter call it holds whatever that call returned.
        /// </summary>
        private TympSweepSpeed _pumpSpeed = PumpSpeedDefault;
        private SweepDirection _sweepDirection = SweepDirectionDefault;
        private MaximumPressure _maximumPressure = MaximumPressureDefault;
        private MinimumPressure _minimumPressure = MinimumPressureDefault;
        private TympMeasurementStopCriteria _stopCriterium = StopCriteriumDefault;
        private bool _tympTypeCalculationEnabledDefault = TympTypeCalculationEnabledDefault;

        #endregion
        #region Constructor

        /// <summary>
        /// Both constructors only forward the configuration, which is null here, to the base; no
        /// field is touched, so the defaults above hold until an accessor goes through the base.
        /// </summary>
        public TympScreenerProbeMeasurementSettings()
            : base(null)
        {
        }

        public TympScreenerProbeMeasurementSettings(IConfigurationBase configuration)
            : base(configuration)
        {
        }

        #endregion
        #region Public properties

        /// <summary>
        /// PropertyOrder runs from 1 for MinimumPressure to 6 for DisableTympTypeCalculation, and
        /// each TympMsPropertyId pairs a property with its setting id, PumpSpeedScreener for this
        /// one.
        /// </summary>
        [DefaultValue(PumpSpeedDefault)]
        [GlobalizedProperty("PumpSpeed", Table = TableName.ConfigurationResource, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.PumpSpeedScreener)]
        [TypeConverter(typeof(TympSweepSpeedConverter))]
        [PropertyOrder(4)]
        public TympSweepSpeed PumpSpeed
        {
            get
            {
                // GetCurrentMethod returns the executing get accessor, so the lookup works from
                // that accessor's MethodBase; moving this call into a shared helper method would
                // hand GetId the helper's MethodBase instead.
                TympMeasurementSettingId id = PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod());
                // Writing the result back keeps the cached field equal to the value callers last
                // received from the getter.
                _pumpSpeed = GetPropertyValue(_pumpSpeed, id);
                return _pumpSpeed;
            }
            set
            {
                TympMeasurementSettingId id = PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod());
                // The field goes by ref so SetPropertyValue can change it together with the
                // setting stored under the id.
                this.SetPropertyValue(ref _pumpSpeed, value, id);
            }
        }

        [DefaultValue(SweepDirectionDefault)]
        [GlobalizedProperty("SweepDirection", Table = TableName.ConfigurationResource, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.SweepDir)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(3)]
        public SweepDirection SweepDirection
        {
            get
            {
                // Same read-and-cache pattern as PumpSpeed, with the id lookup folded into the
                // call; it must still run inside this accessor for GetCurrentMethod to return it.
                _sweepDirection = GetPropertyValue(_sweepDirection, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
                return _sweepDirection;
            }
            set
            {
                SetPropertyValue(ref _sweepDirection, value, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Maximum and minimum pressure are separate properties with their own ids, Plus and Minus,
        /// and their own converters; nothing in this class checks the two against each other.
        /// </summary>
        [DefaultValue(MaximumPressureDefault)]
        [GlobalizedProperty("MaximumPressure", Table = TableName.ConfigurationResource, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.Plus)]
        [TypeConverter(typeof(LimitedMaximumPressureConverter))]
        [PropertyOrder(2)]
        public MaximumPressure MaximumPressure
        {
            get
            {
                _maximumPressure = GetPropertyValue(_maximumPressure, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
                return _maximumPressure;
            }
            set
            {
                SetPropertyValue(ref _maximumPressure, value, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
            }
        }

        [DefaultValue(MinimumPressureDefault)]
        [GlobalizedProperty("MinimumPressure", Table = TableName.ConfigurationResource, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.Minus)]
        [TypeConverter(typeof(LimitedMinimumPressureConverter))]
        [PropertyOrder(1)]
        public MinimumPressure MinimumPressure
        {
            get
            {
                _minimumPressure = GetPropertyValue(_minimumPressure, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
                return _minimumPressure;
            }
            set
            {
                SetPropertyValue(ref _minimumPressure, value, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Order 5
        /// </summary>
        [DefaultValue(StopCriteriumDefault)]
        [GlobalizedProperty("TympMeasurementStopCriteria", Table = TableName.ConfigurationResource, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.TympStopCriterion)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(5)]
        public TympMeasurementStopCriteria StopCriterium
        {
            get
            {
                _stopCriterium = GetPropertyValue(_stopCriterium, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
                return _stopCriterium;
            }
            set
            {
                SetPropertyValue(ref _stopCriterium, value, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Order 6
        /// </summary>
        [DefaultValue(TympTypeCalculationEnabledDefault)]
        [GlobalizedProperty("TympTypeCalculationEnabled", Table = TableName.ConfigurationResource, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.DisableTympTypeCalculation)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyOrder(6)]
        public bool DisableTympTypeCalculation
        {
            // The property, its backing field and its default constant carry different names but
            // are one value: both accessors use _tympTypeCalculationEnabledDefault, which starts
            // true, under the DisableTympTypeCalculation id.
            get
            {
                _tympTypeCalculationEnabledDefault = GetPropertyValue(_tympTypeCalculationEnabledDefault, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
                return _tympTypeCalculationEnabledDefault;
            }
            set
            {
                SetPropertyValue(ref _tympTypeCalculationEnabledDefault, value, PropertyHelper.GetId<TympMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod()));
            }
        }

        #endregion
        #region Clone
        public override object Clone()
        {
            return base.Clone<TympScreenerProbeMeasurementSettings>(this);
        }
        #endregion
    }
}
