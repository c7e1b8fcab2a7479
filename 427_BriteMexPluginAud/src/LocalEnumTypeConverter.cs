/*
 * Unlike its sibling converters, this Enumx converter has a public constructor and hides nothing.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class LocalEnumTypeConverter : EnumTypeConverter
    {
        public LocalEnumTypeConverter()
            : base(typeof(Enumx))
        {
        }
    }
}
