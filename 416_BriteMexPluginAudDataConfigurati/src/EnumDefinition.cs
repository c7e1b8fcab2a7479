using System;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Lists the possible symbols used in tone, speech and VRA audiometry.
    /// </summary>
    /// <remarks> Flags are chosen to simplify comparison</remarks>
    [Flags]
    public enum Symbols
    {
        /// <summary>
        /// No symbol is to be used
        /// </summary>
        None = 0,

        /// <summary>
        /// The left ear symbol is to be used
        /// </summary>
        Left = 0x001,

        /// <summary>
        /// The right ear symbol is to be used
        /// </summary>
        Right = 0x002,

        /// <summary>
        /// The binaural ear symbol is to be used
        /// </summary>
        Binaural = Left | Right,
        /// <summary>
        /// The bone conduction symbol is to be used
        /// </summary>
        BoneConduction = 0x0010,

        /// <summary>
        /// The free field symbol is to be used
        /// </summary>
        FreeField = 0x0020,

        /// <summary>
        /// The no response symbol is to be used
        /// </summary>
        NoResponse = 0x0100,

        /// <summary>
        /// The always responses symbol is to be used
        /// </summary>
        AlwaysResponse = 0x0200,

        /// <summary>
        /// The could not test symbol is to be used
        /// </summary>
        CouldNotTest = 0x0400,

        /// <summary>
        /// The aided symbol is to be used
        /// </summary>
        Aided1 = 0x0800,

        /// <summary>
        /// The aided symbol is to be used
        /// </summary>
        Aided2 = 0x1000,

        /// <summary>
        /// The masked symbol is to be used
        /// </summary>
        Masked = 0x2000,

        /// <summary>
        /// The speech symbol is to be used
        /// </summary>
        Speech = 0x4000,

        /// <summary>
        /// The speech in noise symbol is to be used
        /// </summary>
        SNR = 0x8000,

        /// <summary>
        /// The arrow symbol is to be used
        /// </summary>
        Arrow = 0x20000,

        /// <summary>
        /// The ucl symbol is to be used
        /// </summary>
        UCL = 0x100000,

        /// <summary>
        /// The mcl symbol is to be used
        /// </summary>
        MCL = 0x200000,

        /// <summary>
        /// The sdt symbol is to be used
        /// </summary>
        SDT = 0x400000,

        /// <summary>
        /// The srt symbol is to be used
        /// </summary>
        SRT = 0x800000,

        /// <summary>
        /// The bsa symbol is to be used
        /// </summary>
        BSA = 0x100000 << 4,

        /// <summary>
        /// The symbol used to display an ear with both aided and unaided responses is to be used
        /// </summary>
        Secondary = 0x200000 << 4,

        /// <summary>
        /// The symbol used to display the same threshold last vs now
        /// </summary>
        SameLevel = 0x400000 << 4,

        /// <summary>
        /// The symbol used to display that the point was not tested(valid only for reading)
        /// </summary>
        DidNotTest = 0x800000 << 4,

        /// <summary>
        /// The unsupported symbols
        /// </summary>
        Unsupported = Aided1 | Aided2 | UCL | MCL | SDT | SRT,
        // name the symbol set uses
        HashInHashWhiteLeft = 0x1000000 << 4,

        // Names the tone and speech symbol providers (059) use. Their keys are ORed, so
        // each condition keeps its own bit: the names join the flags above, the rest take the free
        // bits; the speech-only conditions carry the Speech bit beside a bit only tone keys use.
        Empty = None,
        // the ABLB test ear symbols (428)
        TestLeft = Left,
        TestRight = Right,
        ToneLeft = Left,
        ToneRight = Right,
        ToneHearingBoneConduction = BoneConduction,
        ToneHearingFreefield = FreeField,
        ToneMaskingOn = Masked,
        ToneNoResponse = NoResponse,
        ToneOnLimit = Arrow,
        ToneCSM = UCL,
        SNQBSAPrompt = BSA,
        ToneManualResponse = 0x0004,
        ToneNotCalculated = 0x0008,
        ToneSISI = 0x0040,
        THIDet = 0x0080,
        THIS = THIDet,
        THISpin = 0x10000,
        BSASNHLPuretoneTest = 0x40000,
        BSAClosedLoop = 0x80000,
        SpeechLeft = Speech | Left,
        SpeechRight = Speech | Right,
        SpeechBone = Speech | BoneConduction,
        SpeechFreeField = Speech | FreeField,
        SpeechOnLimit = Speech | Arrow,
        SpeechMasking = Speech | Masked,
        SpeechMaskingOn = Speech | 0x20000000,
        Speech80 = Speech | SRT,
        SpeechDoERA2NotClearable = Speech | CouldNotTest,
        SpeechDoERA2Suspected = Speech | 0x40000000,
        SpeechWeighted = Speech | ToneSISI,
        SpeechWeightedMid = Speech | ToneNotCalculated,
        SpeechMeasurementFollowsText = Speech | ToneManualResponse,
        // Names 430's masked legend uses (other version): no extra flag, and the unmasked (secondary) threshold of each ear
        Nothing = None, UnmaskedLeft = Left | Secondary, UnmaskedRight = Right | Secondary,

        // Names 433 uses (other version): right ear circle, left ear cross, binaural triangle, the masked speech
        // symbol; "Undefined" is cleared from a symbol (no flag of its own); the auxiliary flag has no counterpart and gets
        // the one free bit (a flag, so no code from a range)
        Circle = Right, Cross = Left, Triangle = Binaural, Speechsymmasking = SpeechMasking, Undefined = None,
        AuxiliaryInterno = unchecked((int)0x80000000),
        // Names 431's print legends use (other version): the ear, bone and sound-field flags; the speech legend's
        // right/left/binaural columns and masker in the opposite ear; the mask/end flags it clears have no counterpart
        NULL = None, LEFTEAR = Left, RIGHTEAR = Right, BCLEFTEAR = BoneConduction | Left, BCRIGHTEAR = BoneConduction | Right, SF = FreeField,
        RightOnly = Right, LeftOnly = Left, Normal = Binaural, MaskerInOpposingEar = Masked, CircleMask = None, SquareMask = None, End_Right_Left = None
    }

    /// <summary>
    /// PortableSpeechState
    /// </summary>
    public enum PortableSpeechState
    {
        /// <summary>
        /// Inactive 
        /// </summary>
        Inactive = 0,

        /// <summary>
        /// Active
        /// </summary>
        Active = 1,

        /// <summary>
        /// Calibration
        /// </summary>
        Calibration = 2,
        // names the configuration uses
        On = Active, NotInService = Inactive,
        // Names the audio device (421) uses: portable speech switched off (not in service)
        Off = Inactive,
        // Names 432 uses (other version): calibration known, and not known and not to be stored; no counterpart
        Known = 28672, Unknown_Will_Not_Be_Stored = 28673
    }

    /// <summary>
    /// TransducerSelectionWithAided
    /// </summary>
    public enum TransducerSelectionWithAided
    {
        /// <summary>
        /// Insert Phone
        /// </summary>
        InsertPhone = 0,

        /// <summary>
        /// Head Phone
        /// </summary>
        Phone = 1,

        /// <summary>
        /// High Frequency Phone
        /// </summary>
        HF_Phone = 2,

        /// <summary>
        /// Bone Conductor
        /// </summary>
        BoneConductor = 3,

        /// <summary>
        /// Sound Field
        /// </summary>
        SoundField = 4,

        /// <summary>
        /// Sound Field, aided 1
        /// </summary>
        SoundFieldAided1 = 5,

        /// <summary>
        /// Sound Field, aided 2
        /// </summary>
        SoundFieldAided2 = 6,

        // Names 433's easy/Dragonfly panels and stimulus transducer calculator use (other version): the
        // transducers, the unaided speaker (source 0) and the two aided ones; "InvalidAided" = aiding does not apply.
        // The left/right air choices of the calculator's cycle have no counterpart.
        Insert = InsertPhone, insert = InsertPhone, phone = Phone, PhoneInvalidAided = Phone, hfPhone = HF_Phone, HfPhoneInvalidAided = HF_Phone,
        Bone = BoneConductor, bone = BoneConductor, Speaker = SoundField, freeField = SoundField, SpeakerSrc0Air = SoundField,
        SpeakerAided1 = SoundFieldAided1, freeFieldAided1 = SoundFieldAided1, SpeakerSrc1Air = SoundFieldAided1,
        SpeakerAided2 = SoundFieldAided2, freeFieldAided2 = SoundFieldAided2, SpeakerSrc2Air = SoundFieldAided2,
        AirLeftInvalidAided = 22685, AirRightInvalidAided = 22686
    }
}
