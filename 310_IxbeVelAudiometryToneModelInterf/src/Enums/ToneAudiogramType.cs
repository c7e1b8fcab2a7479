using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneModel.Interface.Enums
{
    /// <summary>
    /// Each member carries EnumMember, so DataContract serialization writes it by name. Renaming a
    /// member breaks data that was already stored or sent.
    /// </summary>
    [DataContract]
    public enum ToneAudiogramType
    {
        /// <summary>
        /// Undefined comes first, so it is the default value of a field that was never set.
        /// </summary>
        [EnumMember]
        Undefined,
        [EnumMember]
        Standard,
        [EnumMember]
        Screening,
        [EnumMember]
        PlayAudiometry,
        [EnumMember]
        Vra,
        [EnumMember]
        Amtas,
        [EnumMember]
        AbrEhl,
        [EnumMember]
        AssrEhl,
        [EnumMember]
        Bekesy,
        [EnumMember]
        AutoHw,
        [EnumMember]
        AutoScreening,

        // The methods of the audiometer data
        Conventional = Standard,
        Tracking = 100,
        SISI,
        BekesyMLC,
        TEMP,
        SDT,
        ABLB,
        ULInt,
        LFF,
        EHF,

        // The tone audiogram graph (311) filters the Bekesy graph's audiograms by
        // this name
        Self = Bekesy,

        // The eleven names the tone presentation's method element (311) switches
        // over, one per method. Each of its cases returns the text of its own value (the
        // resources are named after the members above), so every method reads as itself.
        Air = Undefined,
        Bone = Standard,
        FreeField = Screening,
        NotMasked = PlayAudiometry,
        AidedHearingThreshold = Vra,
        AidedSoundFieldAudiogram = Amtas,
        AidedMaskingConditionAudiogram = AbrEhl,
        UnknownTransducer = AssrEhl,
        Ampli20Selection = Bekesy,
        Ampli30Selection = AutoHw,
        AidedSoundFieldLoudSpeakerPlacementInteraural = AutoScreening,
        // Names the audiometry external reporting (287) uses (other version): the conventional method, none; the others have
        // no counterpart
        Normal = Standard, Unspecified = Undefined, SisiL = 49152, SisiR = 49153, TwoAttempt = 49154, TwoAttemptRaising = 49155, TwoAttemptLowering = 49156,
        TwoAttemptHigherThreshold = 49157, Ucl = 49158, Lcl = 49159, FixedLevel = 49160
    }
}
