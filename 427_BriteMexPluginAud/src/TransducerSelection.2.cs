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
        TDH39 = Phone, TDH50 = Phone, _Ear_3A = InsertPhone,
        // names of the version 424 uses
        Bone = 12288, ER3A = 12289, HDA_200 = 12290, HDA_300 = 12291, MultiSpeaker = 12292, Sound = 12293, Speaker1 = 12294, Speaker2 = 12295, Speaker3 = 12296, TDH = 12297, Vibration = 12298,
        // names of the version 424 uses
        Headphone = 12299
    }
}
