/*
 * Names each key of the audiometer control panel as an enum value. The keys from NoKey to Store
 * take implicit values in declaration order, 0 to 56. Further names either alias one of those keys
 * or take explicit values from 12288 up.
 */
namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>Keys of the audiometer control panel</summary>
    public enum AcpKeyId
    {
        /// <summary>
        /// NoKey is 0, the default of the enum, so an AcpKeyId that was never assigned reads as
        /// NoKey.
        /// </summary>
        NoKey,
        /// <summary>
        /// Every implicit value here depends on its position: Tone is 1 and Warble is 2. Inserting
        /// a member above a key shifts that key and all later ones, and this changes any number
        /// already stored or sent for them.
        /// </summary>
        Tone,
        Warble,
        NBN_Stimulus,
        Mic,
        SourceA,
        SourceB,
        NarrowBandNoise,
        SpeechNoise,
        WhiteNoise,
        Insert,
        Phone,
        HF_Phone,
        Bone,
        Speaker,
        Left,
        Right,
        Binaural,
        LevelUp,
        LevelDown,
        ContinuousOn,
        Interrupter,
        MonitorLevelKey,
        MonitorOnOff,
        TalkBackLevelKey,
        TalkBackOnOff,
        MonitorSpeakerOnOff,
        TalkToAssistantOnOff,
        dB_Step1,
        dB_Step2,
        dB_Step5,
        Aided,
        UserTest,
        Tone_THR,
        Tone_MCL,
        Tone_UCL,
        Speech_SDT,
        Speech_SRT,
        Speech_MCL,
        Speech_UCL,
        Speech_WRS,
        /// <summary>
        /// StimLock (41), Tracking (42) and Reset (55) each share their value with an alias
        /// declared later. A switch can list only one name per value, and Enum.ToString may return
        /// either name.
        /// </summary>
        StimLock,
        Tracking,
        FrequencyUp,
        FrequencyDown,
        Pulsed,
        TalkForwardOnOff,
        OperatorMicLevelkey,
        HeadsetMic,
        DeskTopMic,
        TalkForwardLevelKey,
        Play,
        Stop,
        Correct,
        Incorrect,
        Reset,
        /// <summary>
        /// Store, at 56, is the last implicit value. The explicit values start at 12288, so adding
        /// keys here leaves those values unchanged.
        /// </summary>
        Store
        // the keypad channel names of the VRA location keys (ACPHandler), the same keys
        , Ach3 = StimLock, Ach4 = Tracking, Ach17 = Reset,
        // names 423 uses (other version)
        AR = 12288, Ach1 = 12289, Ach10 = 12290, Ach11 = 12291, Ach12 = 12292, Ach13 = 12293, Ach14 = 12294, Ach15 = 12295, Ach16 = 12296, Ach18 = 12297, Ach2 = 12298, Ach21 = 12299, Ach22 = 12300, Ach23 = 12301, Ach25 = 12302, Ach26 = 12303, Ach27 = 12304, Ach5 = 12305, Ach6 = 12306, Ach9 = 12307, AchMikFaster = 12308, AchMikSlower = 12309, AchOsdMic = 12310, AchOsdRouting = 12311, Achc4 = 12312, Achc5 = 12313, BoneTransducer = 12314, Cancel = 12315, DEVICE_SPECIFIC_ACTIONS = 12316, DecCf = 12317, DecCh1 = 12318, DecCh2 = 12319, DecIt = 12320, DecNb = 12321, DecPNarroband = 12322, DecPSpeech = 12323, DecPTone = 12324, DecSp = 12325, DecTone = 12326, DecTone2 = 12327, DecWn = 12328, Dontyoumean = 12329, Ear = 12330, EarTransducer = 12331, Hibernate = 12332, NE = 12333, NOCAL = 12334, NOISE = 12335, NextList = 12336, NocalGreen = 12337, NocalRed = 12338, None = 12339, POLARITY = 12340, Retry = 12341, RevertButtonRed = 12342, SNR = 12343, STANDARD_INTENSITY = 12344, STANDARD_INTENSITY_SELECT = 12345, STIMULI_CHANGE = 12346, SoundField = 12347, SoundFieldLeft = 12348, SoundFieldRight = 12349, SpeakerCh1 = 12350, SpeakerCh2 = 12351, SpeakerIt = 12352, StartStop = 12353, StepUp10 = 12354, StepUp2 = 12355, StepUp5 = 12356, TEST_EXIT = 12357, TM11_NEXT_LIST_PRESSED = 12358, TONE = Tone, TRACK_CHANGE = 12360, TestExit = 12361, ToneOn = 12362, TrackCenterRed = 12363, True = 12364, U1 = 12365, U2 = 12366, U3 = 12367, U4 = 12368, U5 = 12369, query_pressed = 12370
    }
}
