/*
 * An Enumx converter for the binary serializer that hides StepSize.db2.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class SparcStepSizeEnumConverter : EnumTypeConverter
    {
        private SparcStepSizeEnumConverter()
            : base(typeof(Enumx))
        {
            this.Hide(StepSize.db2);
        }
    }
}
