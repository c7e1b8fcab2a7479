using System;
using NorsaVel.BinarySerializer;
using System.Xml.Schema;
using System.Xml.Serialization;

using RemPlugin = BriteMex.Plugin.Rem;
using Rem200_1 = BriteMex.Data.RemHit.Rem200_1;
using Rem200_3 = BriteMex.Data.RemHit.Rem200_3;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Plugin.Rem.DataTypes
{   
	/// <summary>
	/// Enum type converter used by the local enums.
	/// </summary>
	public class LocalEnumTypeConverter : EnumTypeConverter
	{ 
		public LocalEnumTypeConverter() : base(typeof(EnumStrings)) { }
	}
    
    /// <summary>
    /// Converter class to hide specified type.
    /// </summary>
    public class CouplerTypeEnumConverter : LocalEnumTypeConverter
    {
        /// <summary>
        /// Initializes this type converter.
        /// </summary>
        public CouplerTypeEnumConverter()
        {
            // Hearing aid type that are not visible in ideal coupler.
            Hide(RemHit200.TCouplerType.ctUnknown);
            // Every coupler type hidden here drops out of the selection list shown by this
            // converter.
            Hide(RemHit200.TCouplerType.ctHA1OR2);
            Hide(RemHit200.TCouplerType.ctHA3);
            Hide(RemHit200.TCouplerType.ctITE);
            Hide(RemHit200.TCouplerType.ctITC);
            Hide(RemHit200.TCouplerType.ctCIC);
            Hide(RemHit200.TCouplerType.ctBTE);
            Hide(RemHit200.TCouplerType.ctBody_Coupler);
            Hide(RemHit200.TCouplerType.ctRITE);
        }
    }

    /// <summary>
    /// Converter class to hide specified type.
    /// </summary>
    public class AppliedUCLEnumConverter : LocalEnumTypeConverter
    {
        /// <summary>
        /// Initializes this type converter.
        /// </summary>
        public AppliedUCLEnumConverter()
        {
            // None stays a legal value, but it is left out of the choices offered to the user.
            Hide(AppliedUcl.None);
        }
    }
}
