/*
 * Builds an Enumx converter for the binary serializer that hides FrequencyResolution.LowStandard.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class FrequencyResolutionEnumConverter : EnumTypeConverter
    {
        private FrequencyResolutionEnumConverter()
            : base(typeof(Enumx))
        {
            this.Hide(FrequencyResolution.LowStandard);
        }
    }
}
