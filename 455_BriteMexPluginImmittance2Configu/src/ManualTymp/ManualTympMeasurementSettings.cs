/*
 * Holds the three Manual Tymp measurement settings (minimum pressure, maximum pressure and a
 * reset-pressure switch) on an Imm2BaseOptions keyed by ManualTympMeasurementSettingId. Each
 * accessor gets its setting id by handing the running accessor method to PropertyHelper.GetId,
 * then delegates to the base helpers GetPropertyValue and SetPropertyValue. The getters also write
 * the result back into the backing field, so the field holds the last value read. The XmlRoot
 * namespace and the DefaultValue, GlobalizedProperty, TypeConverter and PropertyOrder attributes
 * govern how the settings are serialized, labelled and ordered.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.ManualTymp
{
	[XmlRootAttribute(Namespace = "BriteMex.Plugin.Immittance2.Configuration.ManualTympMeasurementSettings")]
    public class ManualTympMeasurementSettings : Imm2BaseOptions<ManualTympMeasurementSettingId>
    {
        #region Constructors

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one passes a null
        /// configuration and the NULL id, so the settings start from the field defaults below.
        /// </summary>
        public ManualTympMeasurementSettings()
            : base (null, null, ManualTympMeasurementSettingId.NULL) {}

        /// <summary>
        /// Same as the parameterless form, but the given configuration is handed to the base; the
        /// second base argument stays null and the id is still NULL.
        /// </summary>
        public ManualTympMeasurementSettings(IConfigurationBase configuration)
            : base(configuration, null, ManualTympMeasurementSettingId.NULL) {}

        #endregion Constructors

        #region Fields

        /// <summary>
        /// Declared const, not readonly, because the value also feeds the DefaultValue attribute,
        /// and attribute arguments must be compile-time constants.
        /// </summary>
        private const MaximumPressure MaximumPressureDefault = MaximumPressure.Plus200;
        private MaximumPressure _maximumPressure = MaximumPressureDefault;

        private const MinimumPressure MinimumPressureDefault = MinimumPressure.Minus400;
        private MinimumPressure _minimumPressure = MinimumPressureDefault;

        private const bool ResetPressureDefault = true;
        /// <summary>
        /// Despite its name, this field holds the live ResetPressure value; it starts at the
        /// default true and is overwritten by each get and set.
        /// </summary>
        private bool _resetPressureDefault = ResetPressureDefault;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The maximum pressure for manual impedance measurement sequence under the Manual Tymp mode. default is +200daPa.
        ///<para/>
        ///daPa is one of these: cmH2O, hPa, daPa
        /// </summary>
        [DefaultValue (MaximumPressureDefault)]
        [GlobalizedProperty ("MaximumPressure",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "ManualTympMsCategory")]
        [ManualTympMsPropertyId (ManualTympMeasurementSettingId.MaximumPressure)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(2)]
        public MaximumPressure MaximumPressure
        {
            get
            {
                // The id comes from the accessor method itself, so the getter and the setter each
                // resolve it at call time instead of naming it as a literal.
                var id = PropertyHelper.GetId<ManualTympMeasurementSettingId>(System.Reflection.MethodBase.GetCurrentMethod());
                // The resolved value is stored back in _maximumPressure before it is returned, so
                // the field follows what the base helper supplies.
                _maximumPressure = this.GetPropertyValue(_maximumPressure, id);
                return _maximumPressure;
            }
            set
            {
                var id = PropertyHelper.GetId<ManualTympMeasurementSettingId>(System.Reflection.MethodBase.GetCurrentMethod());
                // The field is passed by ref so SetPropertyValue can assign the backing field
                // directly while recording the value under the id.
                this.SetPropertyValue(ref _maximumPressure, value, id);
            }
        }

        /// <summary>
        /// The minimum pressure for manual impedance measurement sequence under the Manual Tymp mode. default is -400daPa.
        ///<para/>
        ///daPa is one of these: cmH2O, hPa, daPa
        /// </summary>
        [DefaultValue (MinimumPressureDefault)]
        [GlobalizedProperty ("MinimumPressure",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "ManualTympMsCategory")]
        [ManualTympMsPropertyId (ManualTympMeasurementSettingId.MinimumPressure)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder (1)]
        public MinimumPressure MinimumPressure
        {
            get
            {
                // Same get pattern as MaximumPressure, with the id lookup written inline instead
                // of held in a local.
                _minimumPressure = this.GetPropertyValue(_minimumPressure, PropertyHelper.GetId<ManualTympMeasurementSettingId>(System.Reflection.MethodBase.GetCurrentMethod()));
                return _minimumPressure;
            }
            set
            {
                this.SetPropertyValue(ref _minimumPressure, value,
                    PropertyHelper.GetId<ManualTympMeasurementSettingId>(System.Reflection.MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// reset the screen pressure
        /// </summary>
        [DefaultValue (ResetPressureDefault)]
        [GlobalizedProperty ("ManualTympResetPressure",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "ManualTympMsCategory")]
        [ManualTympMsPropertyId(ManualTympMeasurementSettingId.ResetPressure)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyVisible(typeof(VisibleWithDiagnosticConnection))]
        [PropertyOrder(3)]
        public bool ResetPressure
        {
            get
            {
                _resetPressureDefault = this.GetPropertyValue(_resetPressureDefault,
                                                              PropertyHelper.GetId<ManualTympMeasurementSettingId>(
                                                                  System.Reflection.MethodBase.GetCurrentMethod()));
                return _resetPressureDefault;
            }
            set
            {
                this.SetPropertyValue(ref _resetPressureDefault, value,
                    PropertyHelper.GetId<ManualTympMeasurementSettingId >(System.Reflection.MethodBase.GetCurrentMethod()));
            }
        }

        #endregion Properties

        #region Methods

        public override object Clone()
        {
            // Delegates to the base generic Clone, passing the concrete
            // ManualTympMeasurementSettings type as the type argument.
            return Clone<ManualTympMeasurementSettings>(this);
        }

        #endregion Methods
    }
}
