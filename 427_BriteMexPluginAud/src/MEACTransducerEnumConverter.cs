using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    // NOTE: There is a Enum2x and an Enumx. In enum2x we only use 3 transducers for ACMasking, however, 
    // we need support all Transducers in some places. Thus, we have 2 enums one with 6 used transducers
    // and one with 3 used transducer for use with the ACMasking.
    public class MEACTransducerEnumConverter : EnumTypeConverter
    {
        /// <summary>
        /// Built on Enum2x, the reduced set, with bone and sound field also hidden.
        /// </summary>
        private MEACTransducerEnumConverter()
            : base(typeof(Enum2x))
        {
            this.Hide(TransducerSelection.BoneConductor);
            this.Hide(TransducerSelection.SoundField);
        }
    }
}
