/*
 * Exposes a single monitor view setting, the deflection scale (default 0.15), on an
 * Imm2BaseOptions keyed by MonitorViewOptionId. The getter resolves its id from the running
 * accessor, reads through GetPropertyValue and caches the result in the backing field. The setter
 * writes through SetPropertyValue. MonitorDeflectionTypeConverter handles the value's text form.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using IxbeVel.Immittance.ViewOptions.Interface.Monitor;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.Monitor
{
    [XmlRootAttribute (Namespace = "BriteMex.Plugin.Immittance2.Configuration.MonitorViewOptions")]
    public class MonitorViewOptions : Imm2BaseOptions<MonitorViewOptionId>
    {
        #region Constructors

        /// <summary>
        /// Chains to the configuration constructor with null, so both constructors share one base
        /// call that uses the NULL id.
        /// </summary>
        public MonitorViewOptions() : this(null) {}

        public MonitorViewOptions(IConfigurationBase configuration)
            : base (configuration, null, MonitorViewOptionId.NULL)
        {
        }

        #endregion Constructors

        #region Fields

        #region Deflection Scale

        /// <summary>
        /// Kept const so the same 0.15 can appear in the DefaultValue attribute, which accepts only
        /// constants.
        /// </summary>
        private const double DeflectionScaleDefault = 0.15;
        private double _deflectionScale = DeflectionScaleDefault;

        #endregion Deflection Scale

        #endregion Fields

        #region Properties

        // Deflection Scale
        /// <summary>
        /// Deflection scale
        /// </summary>
        [GlobalizedProperty ("DeflectionScale",
            Table="BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category="MonitorCategory")]
        [TypeConverter(typeof(MonitorDeflectionTypeConverter))]
        [DefaultValue (DeflectionScaleDefault)]
        [MonitorVoPropertyId (MonitorViewOptionId.DeflectionScale)]
        [PropertyOrder (1)]
        public double DeflectionScale
        {
            get
            {
                var id = PropertyHelper.GetId<MonitorViewOptionId> (System.Reflection.MethodBase.GetCurrentMethod());
                this._deflectionScale = this.GetPropertyValue (this._deflectionScale, id);
                return this._deflectionScale;
            }
            set { this.SetPropertyValue (ref _deflectionScale, value, PropertyHelper.GetId<MonitorViewOptionId> (System.Reflection.MethodBase.GetCurrentMethod())); }
        }

        #endregion Properties

        #region Methods

        public override object Clone ()
        {
            // Clones through the base generic helper, typed to MonitorViewOptions.
            return Clone<MonitorViewOptions> (this);
        }

        #endregion Methods
    }
}
