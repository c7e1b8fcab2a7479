namespace BriteMex.Drivers
{
    /// <summary>
    /// This enumeration reflects the values that must be the same in 
    /// both the DSP code, the Silabs code and the new PC software.
    /// This enumeration can be used in some implementations.
    /// </summary>
    public enum LevelControl
    {
        /// <summary>
        /// The order sets the values, starting at 0, so new members must be added at the end to
        /// keep the existing numbers.
        /// </summary>
        Channel1HLLevel = 0,
        Channel2HLLevel,
        OperatorMicOutputLevel,
        MonitorChan1Level,
        MonitorChan2Level,
        PatientResponseLevel,
        ExternalALevel,
        ExternalBLevel,
        AudioStreamALevel,
        AudioStreamBLevel,
        OperatorDesktopMicInputLevel,
        OperatorHeadsetMicInputLevel,
        PatientMicLevel,
        // Names the audiometer driver (413) uses
        LineInA = ExternalALevel,
        LineInB = ExternalBLevel,
        MicHs = OperatorHeadsetMicInputLevel,
        MicTable = OperatorDesktopMicInputLevel,
        MonitorSpeakerA = MonitorChan1Level,
        MonitorSpeakerB = MonitorChan2Level,
        PrSignal = PatientResponseLevel,
        StreamingA = AudioStreamALevel,
        StreamingB = AudioStreamBLevel,
        TalkBack = PatientMicLevel,
        TalkForward = OperatorMicOutputLevel,
        // Names the Sparc/Dragonfly driver (420) uses
        RefMicOut = 13,
    }

    #region State machine

    /// <summary>
    /// One state of a per-character reply parser. Each received character picks the next state.
    /// </summary>
    internal interface IState
    {
        IState GetNextState(char rxChar);
    }

    #endregion

}
