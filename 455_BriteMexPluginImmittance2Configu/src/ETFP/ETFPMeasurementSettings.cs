/*
 * Holds four ETFP measurement options as enum properties backed by private fields that start at
 * constant defaults: sweep speed, sweep direction, positive pressure and negative pressure. Each
 * getter resolves its setting id from the running accessor and passes the cached field and that id
 * to the inherited GetPropertyValue. It stores the result back in the field before returning it.
 * Each setter hands the field by ref, the new value and the id to SetPropertyValue. Attributes on
 * each property supply the default, the localized label, the ETFP id, the display order and, for
 * three of them, the enum converter.
 */
#region Using Directives

using System.ComponentModel;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;
using System.Reflection;
using System.Xml.Serialization;

#endregion Using Directives

namespace BriteMex.Plugin.Immittance2.Configuration.ETFP
{
    /// <summary>
    /// Class for user preferences in the user configuration file.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.ETFPMeasurementSettings")]
    [ClassVisible(typeof(VisibleWithEtfpConnection))]
    public class ETFPMeasurementSettings : Imm2BaseOptions<ETFPMeasurementSettingId>
    {
        /// <summary>
        /// The same constant feeds both the field initializer and the DefaultValue attribute, so
        /// changing it moves the starting value and the declared default together.
        /// </summary>
        private const EtfpSweepSpeed SweepSpeedDefault = EtfpSweepSpeed.Speed50;
        private EtfpSweepSpeed _sweepSpeed = SweepSpeedDefault;
		
        /// <summary>
        /// SweepDirection starts at None rather than a real direction.
        /// </summary>
        private const SweepDirection SweepDirectionDefault = SweepDirection.None;
        private SweepDirection _sweepDirection = SweepDirectionDefault;        

        /// <summary>
        /// Positive and negative pressure are separate enum types with their own defaults, so each
        /// property is typed to its own enum and a value of one cannot be assigned to the other.
        /// </summary>
        private const EtfpPositivePressure PositivePressureDefault = EtfpPositivePressure.Plus300;  
        private const EtfpNegativePressure NegativePressureDefault = EtfpNegativePressure.Minus300;  

        private EtfpPositivePressure _positivePressure = PositivePressureDefault;  
        private EtfpNegativePressure _negativePressure = NegativePressureDefault;  

        /// <summary>
        /// Creates an instance using default config handler.
        /// </summary>
        public ETFPMeasurementSettings()
            : base()
        {

        }
        /// <summary>
        /// Creates an instance using given ConfigurationBase.
        /// </summary>
        public ETFPMeasurementSettings(IConfigurationBase configuration)
            : base(configuration)
        {
        }     

        /// <summary>
        /// Speed setting for ETFP.
        /// </summary>
        [DefaultValue(SweepSpeedDefault)]
        [GlobalizedProperty("SweepSpeed", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [ETFPPropertyId(ETFPMeasurementSettingId.SweepSpeed)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(1)]
        public EtfpSweepSpeed SweepSpeed
        {
            get
            {
                // GetCurrentMethod returns this get accessor, and PropertyHelper derives the
                // setting id from it; if this line were moved into a shared helper method, the
                // reflected method would be the helper instead.
                var id = PropertyHelper.GetId<ETFPMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                // The cached field is passed in and then overwritten with whatever
                // GetPropertyValue returns, so after any read the field holds the value last
                // returned.
                _sweepSpeed = GetPropertyValue(_sweepSpeed, id);
                return _sweepSpeed;
            }
            set
            {
                // Same id lookup from the set accessor; the field is passed by ref, so
                // SetPropertyValue may write it directly while storing the value under the id.
                var id = PropertyHelper.GetId<ETFPMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                SetPropertyValue(ref _sweepSpeed, value, id);
            }
        }

        /// <summary>
        /// Direction setting for ETFP.
        /// </summary>
        [DefaultValue(SweepDirectionDefault)]
        [GlobalizedProperty("SweepDirection", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [ETFPPropertyId(ETFPMeasurementSettingId.SweepDirection)]
        [PropertyOrder(2)]
        public SweepDirection SweepDirection
        {
            get
            {
                var id = PropertyHelper.GetId<ETFPMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                _sweepDirection = GetPropertyValue(_sweepDirection, id);
                return _sweepDirection;
            }
            set
            {
                // The id lookup is written inline here, but it still runs inside the set accessor,
                // so GetCurrentMethod resolves to this property.
                SetPropertyValue(ref _sweepDirection, value, PropertyHelper.GetId<ETFPMeasurementSettingId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Positive pressure setting for ETFP.
        /// </summary>
        [DefaultValue(PositivePressureDefault)]
        [GlobalizedProperty("PositivePressure", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [ETFPPropertyId(ETFPMeasurementSettingId.PositivePressure)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(3)]
        public EtfpPositivePressure PositivePressure
        {
            get
            {
                // Same read pattern as SweepSpeed: reflect the id, read through GetPropertyValue
                // with the field as input, cache and return.
                var id = PropertyHelper.GetId<ETFPMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                _positivePressure = GetPropertyValue(_positivePressure, id);
                return _positivePressure;
            }
            set
            {
                var id = PropertyHelper.GetId<ETFPMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                SetPropertyValue(ref _positivePressure, value, id);
            }
        }

        /// <summary>
        /// Negative pressure setting for ETFP.
        /// </summary>
        [DefaultValue(NegativePressureDefault)]
        [GlobalizedProperty("NegativePressure", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [ETFPPropertyId(ETFPMeasurementSettingId.NegativePressure)]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [PropertyOrder(4)]
        public EtfpNegativePressure NegativePressure
        {
            get
            {
                var id = PropertyHelper.GetId<ETFPMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                _negativePressure = GetPropertyValue(_negativePressure, id);
                return _negativePressure;
            }
            set
            {
                var id = PropertyHelper.GetId<ETFPMeasurementSettingId>(MethodInfo.GetCurrentMethod());
                SetPropertyValue(ref _negativePressure, value, id);
            }
        }

        /// <summary>
        /// Delegates to the inherited Clone overload with this instance; the result is typed object
        /// and must be cast back to use it as ETFPMeasurementSettings.
        /// </summary>
        public override object Clone()
        {
            return Clone(this);
        }
    }
}
