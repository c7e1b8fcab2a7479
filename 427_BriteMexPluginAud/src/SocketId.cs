namespace BriteMex.Plugin.Aud
{
    /// <summary>SocketId uniquely identifies a single transducer.</summary>
    /// <seealso cref="IGetSocketTransducerInfoCommand"/>
    /// <seealso cref="ITransducerInfo"/>
    /// <seealso cref="TransducerInfo"/>
    /// <seealso cref="SetSocketXCalibrationDataCommand"/>
    /// <seealso cref="GetXCalibrationDataCommand"/>
    /// <seealso cref="IModifyXCalibrationDataCommand"/>
    public enum SocketId
    {
        /// <summary>
        /// Numbering starts at 1, so default(SocketId), which is 0, is not a named socket. The
        /// Transducers enum repeats these values.
        /// </summary>
        ACHFPhoneLeft   = 1,

        ACLFPhoneLeft   = 2,

        ACInsertLeft    = 3,

        ACHFPhoneRight  = 4,

        ACLFPhoneRight  = 5,

        ACInsertRight   = 6,

        /// <summary>
        /// Values 7 and 8 are the two bone conductor positions; 9 to 13 are the free field
        /// speakers.
        /// </summary>
        BCMastoid       = 7,

        BCForehead      = 8,

        FFSpeaker1      = 9,

        FFSpeaker2      = 10,

        FFSpeaker3      = 11,

        FFSpeaker4      = 12,

        FFSpeaker5      = 13,
        // names the Sparc/Dragonfly driver (420) uses
        NoiseBam = 20480,
        PortableSpeech = 14,
        PortableSpeechNbn = 15,
        ReceptorFreefield = 20483,
        ReceptorMastoid = 20484,
        Stimulus = 20485,
        TalkforwardDm = 20486,
        // names the audio device (421) uses
        Undefined = 0,
        eCalibratedLineOutput = 16,
        eFieldCalibratedSpeakerPhones = 17,
        // socket numbers the Alligator uploader (411) uses
        P1 = ACHFPhoneLeft, P2 = ACLFPhoneLeft, P3 = ACInsertLeft, P4 = ACHFPhoneRight, P5 = ACLFPhoneRight, P6 = ACInsertRight, P7 = BCMastoid, P8 = BCForehead,
    };
}
