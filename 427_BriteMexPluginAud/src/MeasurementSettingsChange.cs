
namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Enumeration for MeasurementSettings keys.
    /// </summary>
    public enum MeasurementSettingsChange
    {
        /// <summary>
        /// MS: "Stimulus Level+"
        /// </summary>
        StimulusLevelUp,
        
        /// <summary>
        /// MS: "Stimulus Level-"
        /// </summary>
        StimulusLevelDown,
        
        /// <summary>
        /// MS: "Stimulus ON"
        /// </summary>
        StimulusOn,
        
        /// <summary>
        /// MS: "Stimulus OFF"
        /// </summary>
        StimulusOff,
        
        /// <summary>
        /// MS: "Reverse Stimulus ON"
        /// </summary>
        StimulusReverseOn,
        
        /// <summary>
        /// MS: "Reverse Stimulus OFF"
        /// </summary>
        StimulusReverseOff,
        
        /// <summary>
        /// MS: "Masking Level+"
        /// </summary>
        MaskingLevelUp,
        
        /// <summary>
        /// MS: "Masking Level-"
        /// </summary>
        MaskingLevelDown,
        
        /// <summary>
        /// MS: "Masking ON"
        /// </summary>
        MaskingOn,
        
        /// <summary>
        /// MS: "Masking OFF"
        /// </summary>
        MaskingOff,
        
        /// <summary>
        /// MS: "Reverse Masking OFF"
        /// </summary>
        MaskingReverseOff,
        
        /// <summary>
        /// MS: "Modulation Signal Size+"
        /// </summary>
        ModSizeUp,
        
        /// <summary>
        /// MS: "Modulation Signal Size-"
        /// </summary>
        ModSizeDown,
        
        /// <summary>
        /// MS: "Frequency+"
        /// </summary>
        FrequencyUp,
        
        /// <summary>
        /// MS: "Frequency-"
        /// </summary>
        FrequencyDown,
        
        /// <summary>
        /// MS: "Frequency+ Repeated"
        /// </summary>
        FrequencyUpRepeated,
        
        /// <summary>
        /// MS: "Frequency- Repeated"
        /// </summary>
        FrequencyDownRepeated,
        // names 423 uses (other version); Idle (the Bekesy test's stop) and Off (the VRA's stop) switch the stimulus off,
        // the ACP's manual frequency keys (first press and held) step the tone frequency
        Idle = StimulusOffCh1, ManualFreqChangeFirstDown_Frequency = ToneFreqStepDown, ManualFreqChangeFirstUp_Frequency = ToneFreqStepUp, ManualFreqChangeRepeatDown_Frequency = ToneFreqStepDown, ManualFreqChangeRepeatUp_Frequency = ToneFreqStepUp, Off = StimulusOffCh1,
        // names the audio device (421) uses
        ABLBDone = 20480,
        ABLBInit = 20481,
        ABLBInverse = 20482,
        ABLBReverse = 20483,
        LevelDown1 = 20484,
        LevelDown2 = 20485,
        LevelDownDeltaSound = 20486,
        LevelDownLinked = 20487,
        LevelUp1 = 20488,
        LevelUp2 = 20489,
        LevelUpDeltaSound = 20490,
        LevelUpLinked = 20491,
        // the stimulus channel's reverse on/off, the masking channel's reverse off (the device's body), the DLI
        // modulation size steps
        Masked1Off = StimulusReverseOff,
        Masked1On = StimulusReverseOn,
        Masked2On = MaskingReverseOff,
        ModSizeStepUpDLI = ModSizeUp,
        ModeSizeStepDownDLI = ModSizeDown,
        StimulusOffCh1 = 20497,
        StimulusOffCh2 = 20498,
        StimulusOnCh1 = 20499,
        StimulusOnCh2 = 20500,
        SweepFreqStepDown = 20501,
        SweepFreqStepUp = 20502,
        // the tone frequency step is "Frequency-"/"Frequency+" (433's loudness scaling panel sends those)
        ToneFreqStepDown = FrequencyDown,
        ToneFreqStepUp = FrequencyUp,
        // names 410 uses (other version): the interrupter keys switch the tone (AltGr) on the stimulus channel
        // and the noise (Space) on the other one
        EarState = 28672, SwToneOff = StimulusOffCh1, SwWarbleToneOff = StimulusOffCh1, SwNoiseOff = StimulusOffCh2, SwNoiseMaskingOff = StimulusOffCh2,
        // names 432 sends (1 dB level steps per channel, the DLI arrow keys: in a running DLI test they step the
        // modulation size, the word-list presenter)
        Increase1dBChannel1Intensity = 28677, Decrease1dBChannel1Intensity = 28678, Increase1dBChannel2Intensity = 28679, Decrease1dBChannel2Intensity = 28680, StimulusRightUp = ModSizeStepUpDLI, StimulusLeftDown = ModeSizeStepDownDLI, WordListPresenter = 28683,
        // the interrupter keys' switch-on counterparts of SwToneOff/SwWarbleToneOff/SwNoiseOff/SwNoiseMaskingOff (410 KeyDownHandler)
        SwToneOn = StimulusOnCh1, SwWarbleToneOn = StimulusOnCh1, SwNoiseOn = StimulusOnCh2, SwNoiseMaskingOn = StimulusOnCh2,
        // 430's tone view buttons and spinners, under the changes the audio device (421) carries out: "1"
        // is the stimulus channel and "2" the other one (as in LevelUp1/StimulusOnCh1), the single stimulate
        // button is the stimulus channel; the frequency spinner's small step is the tone frequency step
        StimulationOn = StimulusOnCh1, StimulationOff = StimulusOffCh1, StimulationOn1 = StimulusOnCh1, StimulationOff1 = StimulusOffCh1,
        StimulationOn2 = StimulusOnCh2, StimulationOff2 = StimulusOffCh2,
        StimulationIncreaseLevel1 = LevelUp1, StimulationDecreaseLevel1 = LevelDown1, StimulationIncreaseLevel2 = LevelUp2, StimulationDecreaseLevel2 = LevelDown2,
        FrequencyIncreaseStepSize = ToneFreqStepUp, FrequencyDecreaseStepSize = ToneFreqStepDown,
        // 433's QuickSIN view switches the audiometer to QuickSIN playing at a test's start (no counterpart;
        // like WordListPresenter, the audio device (421) passes it by)
        QuickSin = 22800,
        // 433's loudness scaling panel and pediatric view, under the same changes: the present button
        // pressed/released is the stimulus on/off, the level buttons the stimulus level, the frequency buttons the
        // tone frequency step
        PresentDown = StimulusOnCh1, PresentUp = StimulusOffCh1, StimLevelUp = LevelUp1, StimLevelDown = LevelDown1,
        Freq1Increment = ToneFreqStepUp, Freq1Decrement = ToneFreqStepDown,
        // 430's special-test panels and views, under the same changes: the stimulus and masking level
        // buttons (ANL: speech and noise) are the stimulus and other channel's level, the stimulate button (silence
        // mode, DLI/MLD press and release) the stimulus on/off, the frequency spinners (held or not) the tone
        // frequency step, the Bekesy frequency buttons the sweep frequency step
        StimulusIncrease = LevelUp1, StimulusDecrease = LevelDown1, StimulusLevelLeftUp = LevelUp1, StimulusLevelLeftDown = LevelDown1,
        SpeechModeInc = LevelUp1, SpeechModeDec = LevelDown1,
        MaskingIncrease = LevelUp2, MaskingDecrease = LevelDown2, SpeechVopdBinauInc = LevelUp2, SpeechVopdBinauDec = LevelDown2,
        SilenceModeOff = StimulusOnCh1, SilenceModeOn = StimulusOffCh1, StartConditional = StimulusOnCh1, StopConditional = StimulusOffCh1,
        SetTone = StimulusOnCh1, ClearTone = StimulusOffCh1,
        FreqencyLeftUp = ToneFreqStepUp, FreqencyLeftDown = ToneFreqStepDown, IncreaseFrequency = ToneFreqStepUp, DecreaseFrequency = ToneFreqStepDown,
        HigherFrequency = ToneFreqStepUp, LowerFrequency = ToneFreqStepDown, UPFrequencyLeft = ToneFreqStepUp, UPFrequencyRight = ToneFreqStepUp,
        DWFrequencyLeft = ToneFreqStepDown, DWFrequencyRight = ToneFreqStepDown, IncrementToneFrequency = ToneFreqStepUp, DecrementToneFrequency = ToneFreqStepDown,
        FrequencyIncreaseLargeStepSize = ToneFreqStepUp, FrequencyDecreaseLargeStepSize = ToneFreqStepDown,
        BekesyStimulusFrequencyIncrease = SweepFreqStepUp, BekesyStimulusFrequencyDecrease = SweepFreqStepDown,
        // "Channel 1/2 Level+/-" and "Channel 1/2 ON/OFF", the changes the arrow keys (EnumUtil.RightLeftUpDown2MeasurementSettingsChange:
        // QuickSIN, lip reading, the special tests) and the ACP's channel keys send, channel 1 the stimulus channel (shown left;
        // both flip them to channel 2 when it is not), under the changes the audio device (421) carries out
        Channel1LevelUp = LevelUp1, Channel1LevelDown = LevelDown1, Channel1On = StimulusOnCh1, Channel1Off = StimulusOffCh1,
        Channel2LevelUp = LevelUp2, Channel2LevelDown = LevelDown2, Channel2On = StimulusOnCh2, Channel2Off = StimulusOffCh2
    }
}
