/*
 * An Enumx converter for the binary serializer that hides none of its values.
 */
namespace BriteMex.Plugin.Aud
{
    using NorsaVel.BinarySerializer;

    public class WeberSelectionConverter : EnumTypeConverter
    {
        private WeberSelectionConverter()
            : base(typeof(Enumx))
        {
        }
    }
}
