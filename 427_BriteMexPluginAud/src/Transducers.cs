using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Transducers uniquely identifies a single transducer.
    /// Its values are identical to those in <see cref="SocketId"/> since the mapping is 1:1.
    /// </summary>
    /// <seealso cref="IGetSocketTransducerInfoCommand"/>
    /// <seealso cref="ITransducerInfo"/>
    /// <seealso cref="TransducerInfo"/>
    /// <seealso cref="SetSocketXCalibrationDataCommand"/>
    /// <seealso cref="GetXCalibrationDataCommand"/>
    /// <seealso cref="IModifyXCalibrationDataCommand"/>
    public enum Transducers
    {
        /// <summary>
        /// Each member is defined from SocketId, so a cast between the two enums keeps the same
        /// transducer.
        /// </summary>
        ACHFPhoneLeft = (int)SocketId.ACHFPhoneLeft,

        ACLFPhoneLeft = (int)SocketId.ACLFPhoneLeft,

        ACInsertLeft = (int)SocketId.ACInsertLeft,

        ACHFPhoneRight = (int)SocketId.ACHFPhoneRight,

        ACLFPhoneRight = (int)SocketId.ACLFPhoneRight,

        ACInsertRight = (int)SocketId.ACInsertRight,

        /// <summary>
        /// A socket added to SocketId needs a matching member here, or casting its value gives an
        /// unnamed Transducers value.
        /// </summary>
        BCMastoid = (int)SocketId.BCMastoid,

        BCForehead = (int)SocketId.BCForehead,

        FFSpeaker1 = (int)SocketId.FFSpeaker1,

        FFSpeaker2 = (int)SocketId.FFSpeaker2,

        FFSpeaker3 = (int)SocketId.FFSpeaker3,

        FFSpeaker4 = (int)SocketId.FFSpeaker4,

        FFSpeaker5 = (int)SocketId.FFSpeaker5,

        /// <summary>No transducer</summary>
        None = 0,

        // names the validator and corrector use for the members above
        Unknown = None,
        HeadphonesLeft = ACLFPhoneLeft, HeadphonesRight = ACLFPhoneRight,
        ACPhone2Left = ACHFPhoneLeft, ACPhone2Right = ACHFPhoneRight,
        InsertLeft = ACInsertLeft, InsertRight = ACInsertRight,
        SpeakerLeft = FFSpeaker1, SpeakerRight = FFSpeaker2,
        // names the configuration uses
        Button = 100, ButtonOn_Dig = 101, ButtonOn_Tim = 102, ButtonCon_Dig = 103,
        ButtonCon_Tim = 104,
        // names the demo and manual devices use
        Tdh39Left = ACLFPhoneLeft, Tdh39Right = ACLFPhoneRight, Hda200Left = ACHFPhoneLeft, Hda200Right = ACHFPhoneRight,
        BoneLeft = BCMastoid, BoneRight = BCForehead, Speaker1 = FFSpeaker1, Speaker2 = FFSpeaker2,
        Speaker3 = FFSpeaker3, Speaker4 = FFSpeaker4, Speaker5 = FFSpeaker5, Speaker_1 = FFSpeaker1,
        Speaker_2 = FFSpeaker2, Insert_1 = ACInsertLeft, Insert_2 = ACInsertRight, Headphone_1 = ACLFPhoneLeft,
        Headphone_2 = ACLFPhoneRight, BoneTransducer_1 = BCMastoid, BoneTransducer_2 = BCForehead,
        // names of the version 424 uses: its first and second bone conductor, its phones and its two sound-field
        // speakers are the mastoid and forehead conductors, the phones and the first two speakers here
        BoneConductor100 = BCMastoid, BoneConductor200 = BCForehead, HpLt = 12290, HpRt = 12291, PhnLt = ACLFPhoneLeft, PhnRt = ACLFPhoneRight, SfSpeaker1 = FFSpeaker1, SfSpeaker1Right = 12295, SfSpeaker2 = FFSpeaker2, SfSpeaker2Right = 12297,
        // names the audiometer driver (413) uses
        Speaker500 = FFSpeaker1,
        Speaker4000 = FFSpeaker2,
        Speaker6000 = FFSpeaker3,
        Speaker10000 = FFSpeaker4,
        Speaker14000 = FFSpeaker5,
        TransducerId0 = FFSpeaker1,
        TransducerId4 = FFSpeaker5,
        // names the Sparc/Dragonfly driver (420) uses
        S2 = FFSpeaker2,
        // names the Itera/Xeta driver (418) uses
        AirPhone = ACLFPhoneLeft,
        RightInsert = ACInsertRight,
        // names the audio device (421) uses
        CalibratedLineOutput = (int)SocketId.eCalibratedLineOutput,
        FieldCalibratedSpeakerPhones = (int)SocketId.eFieldCalibratedSpeakerPhones,
        // the extended speaker options 433's transducer settings ask for; no socket here
        EXTENDED_SPEAKER_ARRAY = 22616, EXTENDED_CLOSE_FAR_SPEAKERS = 22617, EXTENDED_CLOSE_SPEAKER_ARRAY = 22618, EXTENDED_CLOSE_SPEAKER_OPTION = 22619, EXTENDED_SPEAKER_OPTION = 22620,
        // names the remote audiometer (402) uses: phones, HF phones and inserts per ear, bone conductors 1 (mastoid) and 2 (forehead), the sound-field lines
        Left = ACLFPhoneLeft, Right = ACLFPhoneRight, LeftHF = ACHFPhoneLeft, RightHF = ACHFPhoneRight, LeftInsert = ACInsertLeft, BC1 = BCMastoid, BC2 = BCForehead, Ff_Line_1 = FFSpeaker1, Ff_Line_2 = FFSpeaker2
    }
}
