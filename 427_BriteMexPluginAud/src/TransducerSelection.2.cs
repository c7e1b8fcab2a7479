using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Transducer selected by the user</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum TransducerSelection
    {
        /// <summary>Insert phone</summary>
        InsertPhone,

        /// <summary>Phone</summary>
        Phone,

        /// <summary>High frequency phone</summary>
        HF_Phone,

        /// <summary>Bone conductor</summary>
        BoneConductor,

        /// <summary>Sound field</summary>
        SoundField,
        // names the configuration uses
        NoiseSpeaker,
        // names the configuration defaults use
        Headphone = Phone, TDH39 = Phone, TDH50 = Phone, _Ear_3A = InsertPhone
    }
}
