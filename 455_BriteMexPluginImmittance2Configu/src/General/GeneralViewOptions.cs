/*
 * Keeps one view option, the admittance unit, which defaults to Mmho and is read or written
 * through the inherited GetPropertyValue and SetPropertyValue under the GeneralViewOptionId.Unit
 * id. GetAllViewOptions reports it in an id-keyed dictionary, and Clone copies the instance
 * through the base helper.
 */
#region Using Directives

using IxbeVel.Immittance.ViewOptions.Interface.General;
using System.ComponentModel;
using IxbeVel.Immittance.Interface;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Utility;
using System.Reflection;
using Jalvetro.Framework.DI.Interface;
using System.Xml.Serialization;
using System.Collections.Generic;

#endregion Using Directives

namespace BriteMex.Plugin.Immittance2.Configuration.General
{
    /// <summary>
    /// Holds view options.
    /// Settings will be persisted to the user config.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.GeneralViewOptions")]
    public sealed class GeneralViewOptions : Imm2BaseOptions<object>
    {
        private const AdmittanceUnit UnitDefault = AdmittanceUnit.Mmho;
        /// <summary>
        /// The parameterless constructor passes null as the configuration to the other constructor.
        /// </summary>
        public GeneralViewOptions() : this(null) { }        

        /// <summary>
        /// Creates an instance using given ConfigurationBase.
        /// </summary>
        public GeneralViewOptions(IConfigurationBase configuration)
            : base(configuration)
        {
        }

        private AdmittanceUnit _unit = UnitDefault;

        /// <summary>
        /// Reports the unit, keyed by GeneralViewOptionId.Unit.
        /// </summary>
        public Dictionary<object, object> GetAllViewOptions()
        {
            // Goes through the Unit getter, so the reported unit is the freshly looked-up value
            // rather than the cached field.
            return new Dictionary<object, object>
            {
                {GeneralViewOptionId.Unit, Unit}
            };
        }

        /// <summary>
        /// Although the base type argument is object, the id here and in the accessors is a
        /// GeneralViewOptionId.
        /// </summary>
        [GlobalizedProperty("Unit", Table = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource", Category = "MiscCategory")]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [DefaultValue(UnitDefault)]     
        [GeneralVoPropertyId(GeneralViewOptionId.Unit)]
        [PropertyOrder(1)]
        public AdmittanceUnit Unit
        {
            get
            {
                // The stored unit replaces the cached field on every read, as in the other option
                // classes.
                var id = PropertyHelper.GetId<GeneralViewOptionId>(MethodInfo.GetCurrentMethod());
                _unit = GetPropertyValue(_unit, id);
                return _unit;
            }
            set
            {
                // Assigns the field first, then passes it both by ref and as the value, the same
                // order the general measurement setters use.
                _unit = value;
                var id = PropertyHelper.GetId<GeneralViewOptionId>(MethodInfo.GetCurrentMethod());
                SetPropertyValue(ref _unit, _unit, id);
            }
        }

        /// <summary>
        /// Delegates to the inherited Clone overload; the result must be cast back to
        /// GeneralViewOptions.
        /// </summary>
        public override object Clone()
        {
            return Clone(this);
        }
    }
}
