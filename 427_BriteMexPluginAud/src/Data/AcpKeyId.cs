namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>Keys of the audiometer control panel</summary>
    public enum AcpKeyId
    {
        /// <summary>
        /// Values are implicit from NoKey = 0. Inserting or reordering a key renumbers every key
        /// after it.
        /// </summary>
        NoKey,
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
        /// <summary>
        /// These three keys are listed in the same order as StepSize (1, 2 and 5 dB), but their
        /// numeric values differ from it.
        /// </summary>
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
        Store
        // aud-logic: the keypad channel names of the VRA location keys (ACPHandler), the same keys
        , Ach3 = StimLock, Ach4 = Tracking, Ach17 = Reset
    }
}
