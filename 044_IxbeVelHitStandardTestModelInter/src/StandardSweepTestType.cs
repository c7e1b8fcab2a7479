using System.Runtime.Serialization;

namespace IxbeVel.Hit.StandardTestModel.Interface
{
    /// <summary>
    /// Numeric values are part of the serialized contract; renumbering or reusing one would change
    /// the meaning of stored or exchanged results.
    /// </summary>
    [DataContract]
    public enum StandardSweepTestType
    {
        /// <summary>
        /// Zero is the default value, so a missing or unset sweep type reads as Unknown.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        FullOnSPLFreqResp = 1,
        [EnumMember]
        FullOnGainFreqResp = 2,
        [EnumMember]
        RtsFreqResp = 3,
        [EnumMember]
        TelecoilFreqResp = 4,
        [EnumMember]
        DirectionalityFrontPart = 5,
        [EnumMember]
        DirectionalityRearPart = 6,
        [EnumMember]
        InputOutput = 7,
        // names the HIT standard-test parser (318) uses for the sweeps above
        SPL90 = FullOnSPLFreqResp, FullOnGain = FullOnGainFreqResp, RTS = RtsFreqResp, TeleCoil = TelecoilFreqResp,
        Directionality0deg = DirectionalityFrontPart, Directionality180deg = DirectionalityRearPart, IOCurves = InputOutput,
        // names the HIT presentation (319) uses for the sweeps 318 reads
        OSPL90 = SPL90, ReferenceHigh = SPL90, FOG50 = FullOnGain, ReferenceMid = FullOnGain, RTS60 = RTS, ReferenceLow = RTS,
        TC = TeleCoil, RealShiftHigh = TeleCoil, DIRFRONT = Directionality0deg, DirectionalityTestFront = Directionality0deg,
        RealShiftMid = Directionality0deg, DIRREAR = Directionality180deg, DirectionalityTestRear = Directionality180deg,
        BerkeleyShift = Directionality180deg, IO = IOCurves, SplOut = IOCurves, Ltass = IOCurves,
        // Names the HIT external reporting data provider (316) uses: the telecoil
        // response, the input/output curve; the others have no member (codes from 45056 up)
        TelecoilFrequencyResponse = TelecoilFreqResp, InputOutputCurve = InputOutput,
        [EnumMember] SwitchPointTest = 45056, [EnumMember] MultiPurpositTestSystemFrequencyResponse = 45057,
        [EnumMember] FrontMicrophoneFrequencyResponse = 45058, [EnumMember] BackMicrophoneFrequencyResponse = 45059,
        [EnumMember] AVCurve = 45060
    }
}
