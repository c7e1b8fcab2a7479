using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    // NOTE: There is a Enum2x and an Enumx. In enum2x we only use 3 transducers for ACMasking, however, 
    // we need support all Transducers in some places. Thus, we have 2 enums one with 6 used transducers
    // and one with 3 used transducer for use with the ACMasking.
    public class SFMaskingTransducerEnumConverter : EnumTypeConverter
    {
        /// <summary>
        /// Sound field stays available for masking here; bone and HF phone are hidden.
        /// </summary>
        private SFMaskingTransducerEnumConverter()
            : base(typeof(Enumx))
        {
            this.Hide(TransducerSelection.BoneConductor);
            this.Hide(TransducerSelection.HF_Phone);
        }
    }


    // NOTE: There is a Enum2x and an Enumx. In enum2x we only use 3 transducers for ACMasking, however, 
    // we need support all Transducers in some places. Thus, we have 2 enums one with 6 used transducers
    // and one with 3 used transducer for use with the ACMasking.
    public class ACMaskingTransducerEnumConverter : EnumTypeConverter
    {
        /// <summary>
        /// Hides the SF group entry, so sound-field masking is not offered here.
        /// </summary>
        private ACMaskingTransducerEnumConverter()
            : base(typeof(Enumx))
        {
            this.Hide(TransducerGroup.SF);
        }
    }
}
