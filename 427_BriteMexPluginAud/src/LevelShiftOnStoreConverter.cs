/*
 * An Enumx converter for the binary serializer that hides none of its values.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class LevelShiftOnStoreConverter : EnumTypeConverter
    {
        private LevelShiftOnStoreConverter()
            : base(typeof(Enumx))
        {
        }
    }
}
