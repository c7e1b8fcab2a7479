namespace BriteMex.Plugin.Vsm.VsmTypes
{
    /// <summary>
    /// VSM-S Test Modalities
    /// </summary>
    public enum TestModality
    {
        /// <summary>
        /// NotCS is the zero default, so an uninitialized field or a default value reads as NotCS.
        /// </summary>
        NotCS = 0,
        Audiogram,
        HearingLossSimulator,
        HearingInstrumentSimulator,
        SpeechMapping,
        Occlusion,
        // names the audiogram data (521) uses: Init before a test is chosen, Main the client's
        // audiogram, and the two simulators' copies
        Init = NotCS,
        Main = Audiogram,
        HLS = HearingLossSimulator,
        HIS = HearingInstrumentSimulator,
        // Names the vsm runtime state (520) uses for the modalities without measurement
        // settings, for which talk-over, live input and microphone sensitivity are off
        PiToEar = Occlusion,
        P_Engine = Audiogram,
        // Names the vsm simulator views (525) use
        HearingInstruments = HearingInstrumentSimulator,
        HearingLoss = HearingLossSimulator,
        // spellings the vsm service (523) and process (526) use
        His = HearingInstrumentSimulator,
        Hls = HearingLossSimulator,
        // Names the vsm service (523) uses: the hearing-level scan (HLS) and the
        // hearing-in-noise scan (HIS), speech (the speech mapping's measurement settings), no
        // modality, and the silent environment calibration (no counterpart)
        HearingLevelScan = HearingLossSimulator,
        HearingInNoiseScan = HearingInstrumentSimulator,
        Speech = SpeechMapping,
        None = NotCS,
        EnvironmentCalibration = 24576,
        // Names the vsm process (526) uses: the instrument simulator, and the modalities
        // whose measurement settings its sound-source choice goes to (the HIS's and the speech
        // mapping's)
        Instrument = HearingInstrumentSimulator,
        AudiometryHis = HearingInstrumentSimulator,
        AudiometryPlay = SpeechMapping
    }
}
