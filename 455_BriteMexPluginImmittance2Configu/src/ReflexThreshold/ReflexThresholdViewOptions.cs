/*
 * Holds the reflex threshold view options: a deflection scale and a set of always-show frequency
 * flags, both kept in the Imm2BaseOptions id-based store. The scale is cached in a field the way
 * the measurement settings are. The frequency flags are read back as a bool array and pushed into
 * one long-lived object, which the getter returns.
 */
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold
{
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.ReflexThresholdViewOptions")]
    public class ReflexThresholdViewOptions : Imm2BaseOptions<ReflexThresholdViewOptionId>
    {
        /// <summary>
        /// The field can start from DeflectionScaleDefault even though the constant is declared
        /// below it, because constants are resolved at compile time; the default is -0.15.
        /// </summary>
        private double _deflectionScale = DeflectionScaleDefault;
        private const double DeflectionScaleDefault = -0.15;
        private ReflexThresholdAlwaysShowFrequencies _alwaysShowFrequencies;

        /// <summary>
        /// Chains to the configuration constructor with null, so a frequencies object is first
        /// built from null and then replaced by the parameterless one in this body.
        /// </summary>
        public ReflexThresholdViewOptions() : this(null)
        {
            // Defaults
            _alwaysShowFrequencies = new ReflexThresholdAlwaysShowFrequencies();
        }

        public ReflexThresholdViewOptions(IConfigurationBase configuration) : base(configuration)
        {
            _alwaysShowFrequencies = new ReflexThresholdAlwaysShowFrequencies(configuration);
        }

        /// <summary>
        /// DeflectionScale
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: ReflexThresholdCategory</remarks>
        [GlobalizedProperty("DeflectionScale",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "ReflexThresholdCategory")]
        [TypeConverter(typeof(DeflectionTypeConverter))]
        [DefaultValue(DeflectionScaleDefault)]
        [ReflexThresholdVoPropertyId(ReflexThresholdViewOptionId.DeflectionScale)]
        [PropertyOrder(1)]
        public double DeflectionScale
        {
            get
            {
                var id = PropertyHelper.GetId<ReflexThresholdViewOptionId>(MethodBase.GetCurrentMethod());
                _deflectionScale = GetPropertyValue(_deflectionScale, id);
                return _deflectionScale;
            }
            set
            {
                SetPropertyValue(ref _deflectionScale, value, PropertyHelper.GetId<ReflexThresholdViewOptionId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// AlwaysShowFrequencies
        /// </summary>
        /// <remarks>Localized in configuration resource file. Category: ReflexThresholdCategory</remarks>
        [GlobalizedProperty("AlwaysShowFrequencies",
            Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource",
            Category = "ReflexThresholdCategory")]
        [ReflexThresholdVoPropertyId(ReflexThresholdViewOptionId.AlwaysShowFrequencies)]
        [PropertyOrder(2)]
        public ReflexThresholdAlwaysShowFrequencies AlwaysShowFrequencies
        {
            get
            {
                var id = PropertyHelper.GetId<ReflexThresholdViewOptionId>(MethodBase.GetCurrentMethod());
                bool[] alwaysShowFrequencies = null;
                // The array starts null and is filled from the store; the cached object is updated
                // from it on every read, and the same instance is always returned.
                alwaysShowFrequencies = GetPropertyValue(alwaysShowFrequencies, id);
                _alwaysShowFrequencies.SetAllAlwaysShowFrequencies(alwaysShowFrequencies);
                return _alwaysShowFrequencies;
            }
            set
            {
                // The setter stores the object itself under this id, while the getter reads a bool
                // array for the same id.
                SetPropertyValue(ref _alwaysShowFrequencies, value, PropertyHelper.GetId<ReflexThresholdViewOptionId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Cloning is handed to the base with this instance as the source.
            return base.Clone(this);
        }
    }
}
