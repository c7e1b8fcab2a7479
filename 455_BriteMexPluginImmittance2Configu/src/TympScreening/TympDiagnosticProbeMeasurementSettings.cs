using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.TympScreening
{
    /// <summary>
    ///     Represents the Tymp Ms measurement settings.
    /// </summary>
    [TypeConverter(typeof(Imm2ExpandableObjectConverter<TympDiagnosticProbeMeasurementSettings, TympMeasurementSettingId>))]
    public sealed class TympDiagnosticProbeMeasurementSettings : Imm2ExpandableOption<TympMeasurementSettingId>
    {
        /// <summary>
        /// These constants give the DefaultValue attributes and the first field values; changing
        /// one changes both what the grid marks as default and the fallback used before the first
        /// read.
        /// </summary>
        private const TympSweepSpeed PumpSpeedDefault = TympSweepSpeed.Fast200;

        private const SweepDirection SweepDirectionDefault = SweepDirection.PositiveToNegative;

        private const MaximumPressure MaximumPressureDefault = MaximumPressure.Plus200;

        private const MinimumPressure MinimumPressureDefault = MinimumPressure.Minus400;

        private const TympMeasurementStopCriteria StopCriteriumDefault = TympMeasurementStopCriteria.AimOrTipOut;

        /// <summary>
        /// This field starts at StopCriteriumDefault until the store supplies a value.
        /// </summary>
        private TympMeasurementStopCriteria _stopCriterium = StopCriteriumDefault;

        private const bool TympTypeCalculationEnabledDefault = true;

        private TympSweepSpeed _pumpSpeed = PumpSpeedDefault;

        private SweepDirection _sweepDirection = SweepDirectionDefault;

        private MaximumPressure _maximumPressure = MaximumPressureDefault;

        private MinimumPressure _minimumPressure = MinimumPressureDefault;

        private bool _tympTypeCalculationEnabledDefault = TympTypeCalculationEnabledDefault;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TympDiagnosticProbeMeasurementSettings" /> class.
        /// </summary>
        public TympDiagnosticProbeMeasurementSettings()
            : base(null, null, TympMeasurementSettingId.None)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TympDiagnosticProbeMeasurementSettings" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public TympDiagnosticProbeMeasurementSettings(IConfigurationBase configuration)
            : base(configuration, null, TympMeasurementSettingId.None)
        {
        }

        /// <summary>
        ///     Gets or sets the pump speed.
        /// </summary>
        /// <value>
        ///     The pump speed.
        /// </value>
        [DefaultValue(PumpSpeedDefault)]
        [GlobalizedProperty("PumpSpeed", Table = ConfigurationResource.BaseName, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.PumpSpeedDiagnostic)]
        [TypeConverter(typeof(TympSweepSpeedConverter))]
        [PropertyOrder(4)]
        public TympSweepSpeed PumpSpeed
        {
            // The setting id is found by reflection from the TympMsPropertyId attribute on this
            // property, and the value read from the store is copied back into the field.
            get
            {
                var id = PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod());

                _pumpSpeed = GetPropertyValue(_pumpSpeed, id);
                return _pumpSpeed;
            }
            // The value is written under the same reflected id that the getter reads.
            set
            {
                var id = PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod());

                SetPropertyValue(ref _pumpSpeed, value, id);
            }
        }

        /// <summary>
        ///     Gets or sets the sweep direction.
        /// </summary>
        /// <value>
        ///     The sweep direction.
        /// </value>
        [DefaultValue(SweepDirectionDefault)]
        [GlobalizedProperty("SweepDirection", Table = ConfigurationResource.BaseName, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.SweepDirection)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(3)]
        public SweepDirection SweepDirection
        {
            get
            {
                _sweepDirection = GetPropertyValue(_sweepDirection,
                    PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
                return _sweepDirection;
            }
            set
            {
                SetPropertyValue(ref _sweepDirection, value,
                    PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        ///     Gets or sets the maximum pressure of the pump sweep function.
        /// </summary>
        /// <value>
        ///     The maximum pressure.
        /// </value>
        [DefaultValue(MaximumPressureDefault)]
        [GlobalizedProperty("MaximumPressure", Table = ConfigurationResource.BaseName, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.MaximumPressure)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(2)]
        public MaximumPressure MaximumPressure
        {
            get
            {
                var id = PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod());

                _maximumPressure = GetPropertyValue(_maximumPressure, id);
                return _maximumPressure;
            }
            set
            {
                var id = PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod());

                SetPropertyValue(ref _maximumPressure, value, id);
            }
        }

        /// <summary>
        ///     Gets or sets the minimum pressure of the pump sweep function.
        /// </summary>
        /// <value>
        ///     The minimum pressure.
        /// </value>
        [DefaultValue(MinimumPressureDefault)]
        [GlobalizedProperty("MinimumPressure", Table = ConfigurationResource.BaseName, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.MinimumPressure)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(1)]
        public MinimumPressure MinimumPressure
        {
            get
            {
                _minimumPressure = GetPropertyValue(_minimumPressure,
                    PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
                return _minimumPressure;
            }
            set
            {
                SetPropertyValue(ref _minimumPressure, value,
                    PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        ///     Gets or sets the stop criterium.
        /// </summary>
        /// <value>
        ///     The stop criterium.
        /// </value>
        [DefaultValue(StopCriteriumDefault)]
        [GlobalizedProperty("TympMeasurementStopCriteria", Table = ConfigurationResource.BaseName,
            Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.TympMeasurementStopCriterium)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(5)]
        public TympMeasurementStopCriteria StopCriterium
        {
            // The getter falls back to the field, which until the first store value or write is
            // the declared default.
            get
            {
                _stopCriterium = GetPropertyValue(_stopCriterium,
                    PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
                return _stopCriterium;
            }
            set
            {
                SetPropertyValue(ref _stopCriterium, value,
                    PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [tymp type calculation enabled].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [tymp type calculation enabled]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(TympTypeCalculationEnabledDefault)]
        [GlobalizedProperty("TympTypeCalculationEnabled", Table = ConfigurationResource.BaseName, Category = "TympSettings")]
        [TympMsPropertyId(TympMeasurementSettingId.TympTypeCalculationEnabled)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyOrder(6)]
        public bool DisableTympTypeCalculation
        {
            // This property, its field and its attribute id are all named for calculation being
            // enabled, and the value goes to and from the store under that id as it stands.
            get
            {
                _tympTypeCalculationEnabledDefault = GetPropertyValue(_tympTypeCalculationEnabledDefault,
                    PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
                return _tympTypeCalculationEnabledDefault;
            }
            set
            {
                // The value is written unchanged under the TympTypeCalculationEnabled id.
                SetPropertyValue(ref _tympTypeCalculationEnabledDefault, value,
                    PropertyHelper.GetId<TympMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        ///     Gets a complete copy of this <see cref="TympDiagnosticProbeMeasurementSettings" /> instance.
        /// </summary>
        /// <returns>A cloned <see cref="TympDiagnosticProbeMeasurementSettings" /> instance.</returns>
        public override object Clone()
        {
            // The shared base Clone helper does the copy, and this override only passes in the
            // concrete instance.
            return Clone(this);
        }
    }
}
