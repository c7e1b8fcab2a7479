using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud
{
    public enum Channel
    {
        Ch1,
        Ch2,
        // names the configuration uses
        First = Ch1, One = Ch1, Channel1 = Ch1, Left = Ch1,
        Second = Ch2, Two = Ch2, Channel2 = Ch2, Right = Ch2,
        // names 423 uses (other version); Left_Right_Binaural: the tinnitus stimulus channel (channel 1)
        Left_Right_Binaural = Ch1, Speech = 12289, Tone = 12290,
        // names 432 uses for channel 1 and 2
        CHAN_LEFT = Ch1, CHAN_RIGHT = Ch2, Chan1 = Ch1, Chan2 = Ch2, TV1 = Ch1, TV2 = Ch2,
        // name 433's test ear panel uses for channel 2 (the right ear)
        RightChannel = Ch2,
        CHANNEL1 = Ch1, CHANNEL2 = Ch2,
        // other spellings of channel 1 and 2 in 433 (the left ear is channel 1, as Left = Ch1)
        C1 = Ch1, ch1 = Ch1, ch2 = Ch2, LeftEar = Ch1, RightEar = Ch2,
        // names 430's monitor form and ANL view use: CH1/CH2; Off, no stimulus channel, no counterpart
        CH1 = Ch1, CH2 = Ch2, Off = 30720
    }

    /// <summary>
    /// None = 0 is the default, so a test mode that was never set reads as None.
    /// </summary>
    public enum AudiometerTestMode
    {
        None,
        ManualThreshold,
        Speech,
        Sisi,
        MhaHis,
        Ablb,
        Stenger,
        AutoThreshold,
        AutoScreening,
        ToneUcl,
        ToneMcl,
        Mld,
        Dli,
        // names the demo and manual devices use; the manual audiometer starts in its AudiometerMode as the demo starts in Tone
        Tone = ManualThreshold, FreeField = 13, AudiometerMode = ManualThreshold,
		// name 235's unit-test factory uses
		Speciale = 15,
        // names of the version 424 uses
        ABLB = 12288, MLD = 12289,
        // names 423 uses (other version); MldTest is the MLD test
        A_NU = 12290, Air = 12291, AirLeftMasking = 12292, AirRightMasking = 12293, BekesyManual = 12294, BekesySweep = 12295, BekesyTracking = 12296, Bone = 12297, BoneConduction = 12298, ContinuousPlot = 12299, DLI = Dli, DLT = 12301, Free = 12302, HFID = 12303, HFIgnC = 12304, HFU = 12305, HFUgnC = 12306, Hi100Mode = 12307, HighFreqAutoTracking = 12308, HughsonWestlake = 12309, Incremental = 12310, Loudness = 12311, LoudnessBalance = 12312, LoudnessScaling = 12313, MLB = 12314, MPS = 12315, MPS_A_NU = 12316, MPS_L1L2 = 12317, MldTest = Mld, Pulsed = 12319, PureTone = ManualThreshold, SISI = Sisi, SpeechAudiometry = 12322, SpeechLeftMasking = 12323, SpeechRightMasking = 12324, Tdt = 12325, TwoTone = 12326, UserResponseControlled = 12327,
        // names the audiometer driver (413) uses
        SisiTest = Sisi,
        DliTest = Dli,
        Intercom = 20480,
        StimulusBurstTest = 20481,
        Tisi = 20482,
        Ts = 20483,
        UnbalancedMasking = 20484,
        // names the Itera/Xeta driver (418) uses
        Idle = None,
        Normal = ManualThreshold,
        SpeechMeasurement = Speech,
        ToneMeasurement = ManualThreshold,
        UCL = ToneUcl,
        MCL = ToneMcl,
        BCL = 20485,
        Done = 20486,
        // names the audio device (421) uses
        Bypass = 20487,
        Hfa = 20488,
        HfaCalibration = 20489,
        Masking = 20490,
        // names 432 uses for members this enum has (its TestString switch lists them in the enum's order)
        SiSi = Sisi, Mha_His = MhaHis, Ucl = ToneUcl, Mcl = ToneMcl, Uncomfortable = ToneUcl, Manual = ManualThreshold, Off = None,
        // device test modes 432 tells apart that have no member here
        ABR = 28672, ASP = 28673, AbsoluteThresholdMode = 28674, Audiogram = 28675, BekesyAudiogram = 28676, Broadband = 28677, CPT = 28678, DPOAE = 28679, DPOAECalibration = 28680, DPOAECalibrationPlatform = 28681, DPOAECalibrationVT = 28682, DPOAEInputDetection = 28683, DPOAEOTPMeasurement = 28684, Discrimination = 28685, ECochleography = 28686, HFA = 28687, NotSupported = 28688, OAE = 28689, Reverse = 28690, Spch = 28691, TDT = 28692, TalkIn = 28693, Troubleshooting = 28694, UCL_and_Mono = 28695, UnknownWhileConnected = 28696,
        // names 432 uses (other version): air conduction, as 423's Air
        AC = Air,
        // name 433's signal type links use for the speech test mode
        SpeechTesting = Speech
    }
}
