#region Using Directives

using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using System.ComponentModel;
using IxbeVel.Immittance.Interface.Tymp;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Utility;
using System.Reflection;
using Jalvetro.Framework.DI.Interface;
using System.Xml.Serialization;

#endregion Using Directives

namespace BriteMex.Plugin.Immittance2.Configuration.ManualTymp
{
    /// <summary>
    /// Class for user preferences stored in the user configuration file.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.ManualTympViewOptions")]
    public sealed class ManualTympViewOptions : Imm2BaseOptions<ManualTympViewOptionId>
    {
        /// <summary>
        /// The constant feeds both the field initializer and the DefaultValue attribute, so the
        /// grid's reset value and the starting value stay the same.
        /// </summary>
        private const TympCurvePresentation TympCurvePresentationDefault = TympCurvePresentation.Sso; 
        private TympCurvePresentation _tympCurvePresentation = TympCurvePresentationDefault;

        private const bool UseBinauralViewDefault = true;
        private bool _useBinauralView = UseBinauralViewDefault;

        /// <summary>
        /// Creates an instance using default ConfigurationBase.
        /// </summary>
        public ManualTympViewOptions() : base() {}

        /// <summary>
        /// Creates an instance using given configuration.
        /// </summary>
        /// <param name="configuration">The configuration to use to get and save options.</param>
        public ManualTympViewOptions(IConfigurationBase configuration) : base(configuration) { }

        /// <summary>
        /// Gets or sets the curve presentation to use in manual tymp (both for view and print).
        /// </summary>
        [GlobalizedProperty("TympCurvePresentation", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "TympVoCategory")]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [DefaultValue(TympCurvePresentationDefault)]
        [ManualTympVoPropertyId(ManualTympViewOptionId.TympCurvePresentation)]
        [PropertyOrder(8)]
        [CategoryOrder(1,2)]
        public TympCurvePresentation TympCurvePresentation
        {
            get
            {
                // The option id is looked up from the attributes on the property running this
                // accessor, so this call must stay inside the property body.
                var id = PropertyHelper.GetId<ManualTympViewOptionId>(MethodBase.GetCurrentMethod());
                // The fetched value is written back to the field, so a read also refreshes the
                // cached copy from the configuration.
                _tympCurvePresentation = GetPropertyValue(_tympCurvePresentation, id);
                return _tympCurvePresentation;
            }
            set
            {
                // Passing the field by reference lets the base class both store the new value and
                // persist it under the same id.
                SetPropertyValue(ref _tympCurvePresentation, value, PropertyHelper.GetId<ManualTympViewOptionId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// True if manual measurement should be binaural, false if monaural.
        /// </summary>
        [GlobalizedProperty("UseBinauralView", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "TympVoCategory")]
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(true)]
        [ManualTympVoPropertyId(ManualTympViewOptionId.UseBinauralView)]
        [PropertyOrder(1)]
        [CategoryOrder(1,2)]
        public bool UseBinauralView
        {
            get
            {
                // Same pattern as TympCurvePresentation: the id comes from this property's
                // attribute and the stored value replaces the cached field on every read.
                var id = PropertyHelper.GetId<ManualTympViewOptionId>(MethodBase.GetCurrentMethod());
                _useBinauralView = GetPropertyValue(_useBinauralView, id);
                return _useBinauralView;
            }
            set
            {
                SetPropertyValue(ref _useBinauralView, value, PropertyHelper.GetId<ManualTympViewOptionId>(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Delegates to the base class clone helper, so each subclass supplies its own concrete
        /// instance.
        /// </summary>
        public override object Clone()
        {
            return Clone(this);
        }
    }
}
