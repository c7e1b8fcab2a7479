/*
 * An Enumx converter that hides BoneConductor, SoundField and HF_Phone, one more transducer than
 * the special-test transducer converter hides.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class T2ACTransducerEnumConverter : EnumTypeConverter
    {
        private T2ACTransducerEnumConverter()
            : base(typeof(Enumx))
        {
            this.Hide(TransducerSelection.BoneConductor);
            this.Hide(TransducerSelection.SoundField);
            this.Hide(TransducerSelection.HF_Phone);
        }
    }
}
