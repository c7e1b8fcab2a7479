/*
 * An Enumx converter that hides the BoneConductor and SoundField transducer selections and leaves
 * the other TransducerSelection values visible.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    public class SpecialTestTransducerEnumConverter : EnumTypeConverter
    {
        private SpecialTestTransducerEnumConverter()
            : base(typeof(Enumx))
        {
            this.Hide(TransducerSelection.BoneConductor);
            this.Hide(TransducerSelection.SoundField);
        }
    }
}
