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
        Headphone = 12299,
        // names 423 uses (other version)
        AIR_HDA = 12300, AIR_SONY = 12301, B71 = 12302, B81 = 12303, C77 = 12304, Ear = 12305, EarReference = 12306, Extended = 12307, Freefield = 12308, HDA3001 = 12309, InsertEarphone = 12310, Ipsilateral = 12311, None = 12312, SPK_Insert = 12313, SPK_Supra_Aural = 12314, SoundFieldLeft = 12315, SoundFieldRight = 12316, T1 = 12317, T2 = 12318, T2C77 = 12319, T3 = 12320, T4 = 12321,
        // name the Alligator uploader (411) uses
        Bone_B71 = BoneConductor,
        // name 432 uses for the sound-field transducer
        Loudspeaker = SoundField,
        // names 433's transducer settings use (the upper phone slot holds the insert phones)
        TransducerPhone = Phone, TransducerUpperPhone = InsertPhone, TransducerHighFrequencyPhone = HF_Phone, TransducerBoneConductor = BoneConductor, TransducerSoundField = SoundField,
        // receivers and phone models 433's transducer settings name (their labels are InsertPhone, Phone, HF_Phone;
        // the DD45/DD450 models are the air-conduction phone); the first sound-field speaker
        ReceiverInCanal = InsertPhone, Receiver = Phone, ReceiverHighFrequency = HF_Phone,
        DD45HDA582 = Phone, DD450TDH39 = Phone, DD450 = Phone, SoundField1 = SoundField,
        // other spellings of the transducers 433's panels and calculators use (the loudspeaker is
        // the sound field, as Loudspeaker = SoundField)
        Insert = InsertPhone, insert = InsertPhone, InsertPhones = InsertPhone, phone = Phone, EarPhone = Phone,
        hfPhone = HF_Phone, HfPhone = HF_Phone, HFPhone = HF_Phone, HighFrequencyPhone = HF_Phone, EarPhoneHigh = HF_Phone, PhoneHigh = HF_Phone,
        bone = BoneConductor, freeField = SoundField, FreeField = SoundField, Soundfield = SoundField, Speaker = SoundField,
        // names 433's easy panels and masking calculator use (other version): no counterpart
        Undefined = 22707, Reference = 22708, Desenit = 22709, Ta = 22710, TaRb = 22711, TaRbPh = 22712, TdhEu = 22713, TdhUs = 22714, UserSelectable = 22716,
        // the masking panel shows its phone button for Telephone
        Telephone = Phone,
        // names the audiometry external reporting (287) uses (other version): the audiometer receiver (phone), bone vibrator,
        // loudspeaker; the sided headphones have no counterpart
        tsAudiometerReceiver = Phone, tsBoneVibrator = BoneConductor, tsLoudspeaker = SoundField, tsHeadphoneLeft = 45056, tsHeadphoneRight = 45057
    }
}
