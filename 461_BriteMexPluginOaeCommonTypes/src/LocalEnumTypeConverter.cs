/*
 * Base enum converter bound to EnumStrings; subclasses pass members to Hide in their constructors.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Oae.Common.Types
{
    public class LocalEnumTypeConverter : EnumTypeConverter
    {
        public LocalEnumTypeConverter()
            : base(typeof(EnumStrings))
        {
        }
    }
}
