using System.ComponentModel;
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;
using System.Reflection;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Immittance2.Configuration.ReflexDecay
{
    /// <summary>
    /// The XML namespace is part of the stored form; changing it stops earlier saved view options
    /// from being read.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.ReflexDecayViewOptions")]
    public class ReflexDecayViewOptions : Imm2BaseOptions<ReflexDecayViewOptionId>
    {
        /// <summary>
        /// Negative default scale, so the plot draws reflex deflection downward.
        /// </summary>
        private const double DeflectionScaleDefault = -0.3;

        private ReflexDecayAlwaysShowFrequencies _alwaysShowFrequencies;

        /// <summary>
        /// The blank constructor builds the chain with a null configuration and then replaces the
        /// sub element, so a configuration-less instance still has its visibility flags set.
        /// </summary>
        public ReflexDecayViewOptions() : this((IConfigurationBase)null)
        {
            #region Components

            // Constructor for blank constructor of the base class

            _alwaysShowFrequencies = new ReflexDecayAlwaysShowFrequencies();
            #endregion Components
        }

        private double _deflectionScale = DeflectionScaleDefault;

        /// <summary>
        /// Nothing is assigned through properties here, since each setter would write to the
        /// configuration while the object is still being built.
        /// </summary>
        public ReflexDecayViewOptions(IConfigurationBase configuration) : base(configuration)
        {
            // Constructor for parallel constructor chain. This is used when the object is not null
            // and has some configuration values

            // This calls the parallel constructor of the base classes including the Configuration base

            // DON'T MODIFY ANY PROPERTIES IN THIS CONSTRUCTOR

            // Adding pointers to all sub element constructors
            _alwaysShowFrequencies = new ReflexDecayAlwaysShowFrequencies(configuration);
        }

        #region Properties

        /// <summary>
        /// The default is the constant itself, which keeps the grid's reset value and the field
        /// start value the same.
        /// </summary>
        [DefaultValue(DeflectionScaleDefault)]
        [GlobalizedProperty("DeflectionScale",
             Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "ReflexDecayCategory")]
        [ReflexDecayVoPropertyId(ReflexDecayViewOptionId.DeflectionScale)]
        [PropertyOrder(1)]
        [TypeConverter(typeof (Converters.DeflectionTypeConverter))]
        public double DeflectionScale
        {
            get
            {
                ReflexDecayViewOptionId id = PropertyHelper.GetId<ReflexDecayViewOptionId>(MethodBase.GetCurrentMethod());
                _deflectionScale = GetPropertyValue(_deflectionScale, id);
                return _deflectionScale;
            }
            set
            {
                SetPropertyValue(ref _deflectionScale, value, PropertyHelper.GetId<ReflexDecayViewOptionId>(MethodBase.GetCurrentMethod()));
            }
        }

        [GlobalizedProperty("AlwaysShowFrequencies",
             Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "ReflexDecayCategory")]
        [ReflexDecayVoPropertyId(ReflexDecayViewOptionId.AlwaysShowFrequencies)]
        [PropertyOrder(2)]
        public ReflexDecayAlwaysShowFrequencies AlwaysShowFrequencies
        {
            // For reflexes this property is not in Settings as it already exists as settings in 
            // ReflexAcousticPlotBuilder. But to not get confused we give the property the same
            // name in ViewOptions.
            // For decay the frequency of the stimuli are included in Settings and the ViewOptions 
            // properties are used to indicate if the corresponding decay curve should be 
            // shown in the plot.
            get
            {
                // The id is resolved by reflection from the getter, so it only works while the
                // getter stays a property accessor.
                ReflexDecayViewOptionId id = PropertyHelper.GetId<ReflexDecayViewOptionId>(MethodBase.GetCurrentMethod());
                // Starting from null means a missing stored value leaves the current flags
                // unchanged, because SetAllAlwaysShowFrequencies ignores null.
                bool[] alwaysShowFrequencies = null;
                alwaysShowFrequencies = GetPropertyValue(alwaysShowFrequencies, id);
                // The same sub object is returned on every read, with only its flag array swapped,
                // so grid edits go to one instance.
                _alwaysShowFrequencies.SetAllAlwaysShowFrequencies(alwaysShowFrequencies);
                return _alwaysShowFrequencies;
            }
            set
            {
                SetPropertyValue(ref _alwaysShowFrequencies, value, PropertyHelper.GetId<ReflexDecayViewOptionId>(MethodBase.GetCurrentMethod()));
            }
        }

        public override object Clone()
        {
            return base.Clone(this);
        }
        #endregion Properties

    }
}
