using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public interface IReflexThresholdPoint
    {
        StimulusType StimulusType { get; }
        double Frequency { get; }
        double Level { get; }
        bool ThresholdFound { get; }
    }

    public enum StimulusType
    {
        PureTone,
        BBN,
        LBN,
        HBN,
        NBN,
        // Members of the version the callers use.
        Ipsilateral,
        Hugh,
        // Members of the version the callers use.
        WhiteNoise,
        // Aliases last, so that the members above keep values of their own.
        Tone = PureTone,
        BroadBandNoise = BBN,
        LowFrequencyNoise = LBN,
    }

    public enum ThresholdStatus
    {
        NoStatus,
        Auto,
        /// <summary>
        /// Value names are used as they stand; renaming them would change serialized or stored
        /// values.
        /// </summary>
        Manuel,
        AutoNR,
        ManuelNR,
        NotTested,
        // Members of the version the callers use.
        // Members of the version the callers use (imm).
        Found,
        NoValidThreshold,
        ManualMode,
        NoIpsiPossibleForDiagnostic,
        // Members of the version the callers use (imm).
        NoContraRefThreshold,
        NoThresholdFound,
        ReflexAbsent,
        ReflexPresent,
        ThresholdValid,
        Normal,
        NotPresent,
        Reverse_Singular,
        Reverse_Slope,
        Unreliable,
        // Members of the version the callers use.
        Unmeasurable,
        // Members of the version the callers use.
        Gone,
        Observed,
        Repeated,
        TheOne,
        // Aliases last, so that the members above keep values of their own.
        None = NoStatus,
        AbsenceOfReflex = ReflexAbsent,
        PresenceOfReflex = ReflexPresent,
        // Members of the version the presentation (331) uses.
        NotSet = NoStatus,
        NoThreshold = NoThresholdFound,
        Approved = 36864,
        Atypical = 36865,
        NoResponse = 36866,
        Searching = 36867,
        SetToNR = 36868,
        Suprathreshold = 36869,
        Threshold = Found,
        // Members of the version the reports (332) use.
        ThresholdFound = Found,
        NoAcousticReflex = ReflexAbsent,
        NotApplicable = 36871,
        HighestLevelPresent = 36872,
        LowestLevelAbsent = 36873,
        NoDeflectionNoResponse = ReflexAbsent,
        NotReachable = 36875,
        TestTerminated = 36876,
        ThresholdLimited = 36877,
        // Members of the version 339 (the Zodiac device) uses.
        OK = ThresholdValid,
        NotFound = NoThresholdFound,
        ThresholdExceeded = 36878,
        Undefined = 36879,
        NoCurveDetected = 36880,
        MissingAutomaticDetection = 36881,
        MissingProbeDisplacement = 36882,
    }
}
