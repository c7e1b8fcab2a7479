/*
 * Enumerations for driver parameters: calibration state, filter ids, transducer sockets,
 * attenuator steps and ids, level step sizes, patient button event selection and a driver error
 * code. Some members are second names for existing values.
 */
namespace BriteMex.Plugin.Aud.Data
{
    public enum CalibState
    {
        CalibrationInvalid   = 0,
        CalibrationValid     = 1,
    }

    /// <summary>
    /// Filter ids come in blocks: low-pass 0 to 3 and high-pass 4 to 7, one per channel, then the
    /// two CD inputs' frequency response and sensitivity at 8 to 11.
    /// </summary>
    public enum FilterIds
    {
        LowPassCh1              = 0,
        LowPassCh2              = 1,
        LowPassCh3              = 2,
        LowPassCh4              = 3,
        
        HighPassCh1             = 4,
        HighPassCh2             = 5,
        HighPassCh3             = 6,
        HighPassCh4             = 7,

        CdInput1FreqResponse    = 8,
        CdInput2FreqResponse    = 9,
        CdInput1Sensitivity     = 10,
        CdInput2Sensitivity     = 11,
    }

    /// <summary>
    /// NoTransducer is -1, so a default ChannelTransducer is ACHighFreq (0), not NoTransducer;
    /// Left, Right and Transducer3 are second names for 0, 1 and 2.
    /// </summary>
    public enum ChannelTransducer
    {
        NoTransducer            = -1,
        ACHighFreq              = 0,
        ACLowFreq               = 1,
        Insert                  = 2,
        BoneMastiod             = 3,
        FreeField               = 4,
        FreeFieldMulti          = 5,
        BoneForehead            = 6,
        // names the Sparc/Dragonfly driver (420) uses
        Left = ACHighFreq,
        Right = ACLowFreq,
        Transducer3 = Insert,
        PortableSpeech = 7,
    }

    // Use AttenuatorValue instead...
    public enum AttenuatorSteps
    {
        _0dB   = 0,
        _10dB  = 1,
        _20dB  = 2,
        _30dB  = 3,
        _40dB  = 4,
        _50dB  = 5,
        _60dB  = 6,
        _70dB  = 7,
        _80dB  = 8,
        _90dB  = 9,
        _100dB = 10,
        _110dB = 11,
    }

    public enum Attenuators
    {
        Attenuator1a = 0,
        Attenuator1b = 1,
        Attenuator2a = 2,
        Attenuator2b = 3,
    }

    /// <summary>
    /// Each step value is ten times its dB size: 0x0A is 10, 0x14 is 20 and 0x32 is 50.
    /// </summary>
    public enum LevelStep
    {
        StepIn1dB  = 0x0A,
        StepIn2dB  = 0x14,
        StepIn5dB  = 0x32,
    }

    public enum PatientResponseEventSelect // AKA EventsGeneration (switch 13, 14)
    {
        WantNoEvents                = 0x00000, 
        WantRightButtonEvent        = 0x00001,
        WantLeftButtonEvent         = 0x00002,
        WantLeftRightButtonEvent    = 0x00003,
    }

    internal enum DriverErrors
    {
        OutOfRange          = 0xC8,     // the setup request is out of range sent to the driver
    }
}
