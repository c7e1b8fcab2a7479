using System.Windows;

namespace IxbeVel.Immittance.Interface
{
  public enum Admittance
  {
    mmho0_01,
    mmho0_02,
    mmho0_03,
    mmho0_04,
    mmho0_05,
    // Members of the version the callers use.
    Admittance,
  }

  public enum AdmittanceError
  {
    NO_ERROR,
    ERROR,
    // Members of the version the callers use (imm).
    None,
    // Members of the version 339 (the Zodiac device) uses.
    ok = NO_ERROR,
    invalidstates = ERROR,
    CommandError = 3,
    // Members of the version the presentation (341) uses.
    Ok = NO_ERROR,
  }

  public enum AdmittanceUnit
  {
    Mmho,
    Cc,
    Ml,
    Cm3,
    // Members of the version the callers use.
    Mmhos = Mmho,
    // Members of the version the reports (332) use.
    mmho = Mmho,
    ml = Ml,
    Acoustic = 36864,
    EquivalentVolume = 36865,
    daPa = 36866
  }

  public enum BaselineCompensation
  {
    Standard,
    NoCompensation,
    ComponentBased,
    // Members of the version the callers use.
    DynamicAndStatic = Standard,
    // Members of the version the presentation (331) uses.
    Baselined = Standard,
    NotCompensatedInUI = NoCompensation,
    SinusoidalWJ = ComponentBased,
    // Members of the version the reports (332) use.
    OFF = NoCompensation,
    NotBaselined = NoCompensation,
    COMPONENTCOMPENSATED = ComponentBased,
    ON = Standard,
    Automatic = 36868,
    BaselinedIncludingPeak = 36869,
    // Members of the version the old immittance plug-in's tymp provider (445) uses.
    BaselineCompensationNone = NoCompensation,
    NumericBaselineCompensationOn = 37888,
    LocationBaselineCompensationOn = 37889
  };

  public enum BaselineReference
  {
    PositiveTail,
    NegativeTail,
    // Members of the version the callers use.
    FirstPoint,
    // Members of the version the callers use.
    BaselineAttenuation,
    // Members of the version the presentation (331) uses.
    NotBaselined = 36864,
    // Members of the version the presentation (331) uses.
    ReferToRedundantGraph = 36865
  };

  public enum DataOrigin
  {
    ZalriVio,
    Zodilink,
    Capella,
    Foreign,
    // Members of the version the callers use.
    None,
    FromBTDevice,
    FreshDataForRecording,
    Recording,
    Manufacturing,
    Gsi,
    ZodiacSmallUsb = Zodilink,
    ZodiacLargeUsb = Capella
  };

  public enum DbStepSize
  {
    Db1,
    Db2,
    Db5,
    Db10,
    // Member of the version the callers use.
    Zero,
    // Members of the version the callers use.
    DbStepSize_3dB,
    L2Db,
    NotSet,
    Three,
    ZeroPointFiveDbStepSize,
    // Members of the version the callers use.
    TwoDb = Db2,
    // Members of the version the callers use.
    Step2 = Db2,
    UseCustomSizes = ZeroPointFiveDbStepSize + 1,
    // Members of the version the presentation (331) uses.
    OneDb = Db1,
    FiveDb = Db5
  };

  /// <summary>
  /// Unspecified is first, so a default Ear is Unspecified rather than a side.
  /// </summary>
  public enum Ear
  {
    Unspecified,
    Left,
    Right,
    // Members of the version the callers use.
    Both,
    // Members of the version the callers use (imm).
    RightEar = Right,
    LeftEar = Left,
    // Members of the version the callers use.
    Undefined = Unspecified,
    // Members of the version the callers use.
    UnknownEar = Unspecified,
    // Members of the version the presentation (331) uses.
    LEFT = Left,
    RIGHT = Right,
    NONE = Unspecified,
    None = Unspecified,
    NoEar = Unspecified,
    Unknown = Unspecified,
    // Members of the version the reports (332) use.
    BinauralLateral = Both,
    NotSet = Unspecified
  }

  public enum EndEditingStatus
  {
    Cancelled,
    DataWasDiscarded,
    DataWasPersisted,
    // Members of the version the callers use (imm458): the storage has no such model or group open.
    InvalidTargetStatus = 36864,
  };

  public enum IdleRunningPaused
  {
    Idle,
    Running,
    Paused
  }

  public enum ImmittanceSubType
  {
    Tymp,
    ReflexThreshold,
    ReflexScreening,
    ReflexDecay,
    YMonitoring,
    ETFP,
    Latency,
    // Members of the version the callers use.
    Reflex,
    // Members of the version the presentation (331) uses.
    None = 36864
  }

  /// <summary>
  /// Values equal the number of seconds, so a cast to int yields the time directly.
  /// </summary>
  public enum InitialMaxTime
  {
    Seconds30 = 30,
    Seconds40 = 40,
    Seconds50 = 50,
    Seconds60 = 60,
    // Members of the version the callers use.
    s30,
  };

  public enum IpsiCheckResult
  {
    NO_ERROR,
    ERROR,
    // Members of the version the callers use (imm).
    Passed,
    // Members of the version 339 (the Zodiac device) uses.
    ok = NO_ERROR,
    disturbance = ERROR,
    CheckFailedCommand = 3,
    // Members of the version the presentation (341) uses.
    Ok = NO_ERROR,
  }

  public enum LeakCheckResult
  {
    NO_LEAK,
    LEAK,
    // Members of the version the callers use (imm).
    None,
    // Members of the version 339 (the Zodiac device) uses.
    ok = NO_LEAK,
    leaking = LEAK,
    CheckFailedCommand = 3,
    // Members of the version the presentation (341) uses.
    NoLeak = NO_LEAK,
  }

  public enum LeftRightBoth
  {
    Left,
    Right,
    Both,
    // Members of the version the presentation (331) uses.
    left = Left,
    right = Right
  }

  /// <summary>
  /// Idle is first, so a default MeasurementState is Idle.
  /// </summary>
  public enum MeasurementState
  {
    Idle,
    Running,
    Paused,
    RunningFf,
    Resuming,
    Aborted,
    Completed,
    // Members of the version the callers use (imm).
    MeasurementStopped,
    SequenceStepCompleted,
    MeasurementResumed,
    ContinueMeasurement,
    WaitForNextMeasurement,
    MeasurementPaused,
    Stopping,
    Pausing,
    Stopped,
    Error,
  }

  public enum MeasurementType
  {
    Tymp,
    TympManual,
    TympAndReflex,
    ReflexScreening,
    ReflexThresholdManual,
    ReflexThresholdAutoSearch,
    ReflexDecay,
    ReflexLatancy,
    Idle,
    AwaitingAutoStart,
    AwaitingManualTymp,
    YRecorder,
    ETFP,
    // Members of the version the callers use (imm).
    Reflex,
    ReflexDiagnostic,
    ReflexSequence,
    Decay,
    ReflexLocator,
    // Members of the version the callers use.
    None,
    Immittance,
    // Aliases last, so that the members above keep values of their own.
    R0 = Idle,
    // No test running: the online values' (326) type until the device reports one, and the demo
    // Zodiac's (325) until its first test.
    Tpp = Idle,
    NoTest = Idle,
    // The demo Zodiac's (325) types while its tymp runs, manual or automatic.
    ManualTest = TympManual,
    AutoTest = Tymp,
    T0 = Tymp,
    S2 = TympAndReflex,
    R1 = ReflexScreening,
    T1 = Tymp,
    ManualT1 = TympManual,
    E1 = ETFP,
    // Members of the version the presentation (331) uses.
    CalibrateBase = 36864,
    ETFPLiveMeasurement = ETFP,
    EarCanalTest = 36866,
    EarCanalTestClosedProbe = 36867,
    Healthcheck = 36868,
    Preview = 36869,
    RecallData = 36870,
    TympAndReflexScreening = TympAndReflex,
    NoMeasurementType = None,
    TympReflex = TympAndReflex,
    // Members of the version 339 (the Zodiac device) uses.
    ManualTymp = TympManual,
    ReflexMeasurementDecay = ReflexDecay,
    ReflexMeasurementManThreshold = ReflexThresholdManual,
    ReflexMeasurementYRecorder = YRecorder,
    ProbeTip = AwaitingAutoStart,
    TympRestingPressure = 36873,
    ReflexIpsiScreening = 36874,
    ReflexContralateralScreening = 36875,
    ReflexIpsiThreshold = 36876,
    ReflexContralateralThreshold = 36877,
    TempThreshold = 36878,
    UCLThreshold = 36879,
    UCL = 36880,
    WidebandThreshold = 36881,
    DecayThreshold = 36882,
  }

  public enum PlayButtonStateEnum
  {
    Play,
    Stimulus,
    Record,
    Stop,
    ReflexSequencePause,
    ReflexSequencePaused,
    // Members of the version the presentation (331) uses.
    Stopped = 36864,
    AutoSequencePlay = 36865,
    Disabled = 36866,
    HoldingPreCompensation = 36867,
    STOPPED = Stopped,
    Pause = ReflexSequencePause,
    Paused = ReflexSequencePaused
  };

  /// <summary>
  /// Declared in order from -50 to +50 in steps of 5, so Zero has underlying value 10 and each step
  /// adds 1.
  /// </summary>
  public enum PressureOffset
  {
    Minus50,
    Minus45,
    Minus40,
    Minus35,
    Minus30,
    Minus25,
    Minus20,
    Minus15,
    Minus10,
    Minus5,
    Zero,
    Plus5,
    Plus10,
    Plus15,
    Plus20,
    Plus25,
    Plus30,
    Plus35,
    Plus40,
    Plus45,
    Plus50,
    // Members of the version the callers use.
    // Members of the version the callers use.
    PressureOffset10 = Plus10,
  }

  public enum ProbeType
  {
    None,
    Screener,
    Diagnostic,
    // Members of the version the callers use.
    Unknown,
    Type226,
    ES3,
    QuickCheck,
    // Members of the version the callers use (imm).
    Active,
    Screener226,
    Diagnostic226,
    // Members of the version the callers use (imm).
    T226,
    T230,
    T325,
    Probe226Hz,
    Probe678Hz,
    Probe1000Hz,
    // Members of the version the callers use.
    Contralateral,
    E226Hz,
    // Members of the version the callers use.
    Control,
    ControlManual,
    // Aliases last, so that the members above keep values of their own.
    ScreenerProbe = Screener,
    DiagnosticProbe = Diagnostic,
    // The test model's (333) names of the probes the devices report: the diagnostic probe tip, the
    // screener's probe tone.
    ProbeTip = Diagnostic,
    ProbeTone = Screener,
    Tymp = Screener,
    // Members of the version the presentation (331) uses.
    ClosedEar = 36864,
    IH = 36865,
    INTERNAL = 36866,
    PROBE_INVALID = 36867,
    // Members of the version 339 (the Zodiac device) uses.
    ProbeHC = Screener,
    ProbeLC = Diagnostic,
    Undefined = None,
    ProbeB = Screener,
    Compact = Screener,
    Distortion = Diagnostic,
    Pressure = Diagnostic,
    Invalid = PROBE_INVALID,
    EarTip = 36869,
    // Members of the version the presentation (341) uses.
    Otoscreener = Screener,
    A = 36870,
    B = 36871,
  }
  /// <summary>
  /// None is value 0 and is the default of an unset signal type.
  /// </summary>
  public enum ReflexSignalType
  {
    None,
    Freq250Hz,
    Freq500Hz,
    Freq1kHz,
    Freq2kHz,
    Freq3kHz,
    Freq4kHz,
    Freq6kHz,
    BBN,
    LBN,
    HBN,
    Unknown,
    // Members of the version the callers use.
    FourKHz,
    OneKHz,
    PinkNoise,
    SpeechNoise,
    Tone1000HZIpsiSteadyState,
    Tone500HzIpsiPulse,
    Tone500HzIpsiSteadyState,
    TwoKHz,
    Acoustic,
    Bbn,
    BroadBandNoise,
    Broadband,
    Clicking,
    ContraLateral,
    HighPassNoise,
    Hpn,
    Ips1000Hz,
    Ips2000Hz,
    Ips4000Hz,
    Ips500Hz,
    Ipsilateral,
    LowPassNoise,
    Lpn,
    NarrowBandNoise_Screen,
    Pistol,
    Posterior,
    Reflex_1k2kHz,
    Reflex_220Hz_to_1k2kHz,
    Reflex_520Hz,
    Sine1000_Screen,
    Sine2000_Screen,
    Sine4000_Screen,
    Sine500_Screen,
    Tone1000Hz,
    Tone2000Hz,
    Tone4000Hz,
    Tone500Hz,
    TonePure1000Hz,
    TonePure500Hz,
    // Members of the version the callers use (imm).
    Ipsi,
    Tone250Hz,
    Tone3000Hz,
    Tone6000Hz,
    LowPassBandNoise,
    HighPassBandNoise,
    OnlyToneTest,
    Noise,
    Tone,
    // Members of the version the callers use (imm).
    DPOAE,
    FMTone,
    Narrow500,
    Narrow1000,
    Narrow2000,
    Narrow4000,
    Pure500,
    Pure1000,
    Pure2000,
    Pure4000,
    WBN,
    SineTone125Hz,
    SineTone250Hz,
    SineTone500Hz,
    SineTone1000Hz,
    SineTone2000Hz,
    SineTone4000Hz,
    Wideband100Hz8000Hz,
    Wideband200Hz4000Hz,
    Wideband500Hz3000Hz,
    Wideband1000Hz4000Hz,
    // Members of the version the callers use.
    ContraWb,
    Ipsi1000,
    Ipsi2000,
    Ipsi4000,
    Ipsi500,
    Sweep2k,
    // Members of the version the callers use.
    Contra,
    ContraToneStim,
    Ipsi1kHz,
    IpsilateralToneStim,
    // Members of the version the callers use.
    WhiteNoise,
    RecruitmentMeasurement,
    // Aliases last, so that the members above keep values of their own.
    FivehundredHz = Freq500Hz,
    OneThousandHz = Freq1kHz,
    TwoThousandHz = Freq2kHz,
    FourThousandHz = Freq4kHz,
    BroadbandNoise = BBN,
    _250Hz = Freq250Hz,
    _500Hz = Freq500Hz,
    _1kHz = Freq1kHz,
    _2kHz = Freq2kHz,
    _3kHz = Freq3kHz,
    _4kHz = Freq4kHz,
    _6kHz = Freq6kHz,
    BroadBandNoiseLowFrequencies = LBN,
    // Members of the version the callers use (imm458): the settings adapters' names; the four
    // tone frequencies as aliases, the device signal codes and the other stimuli with codes of their own.
    Frequency500 = Freq500Hz,
    Frequency1000 = Freq1kHz,
    Frequency2000 = Freq2kHz,
    Frequency4000 = Freq4kHz,
    INS = 36864,
    PUL = 36865,
    NW1 = 36866,
    NW2 = 36867,
    SW1 = 36868,
    SW2 = 36869,
    PW1 = 36870,
    PW2 = 36871,
    SN = 36872,
    SINXSINX = 36873,
    SweptTone500To1500 = 36874,
    SweptTone1250To2500 = 36875,
    NarrowBandNoise = 36876,
    Patterned = 36877,
    OlivoCochlear = 36878,
    Vibration = 36879,
    MiddleLatency = 36880,
    Inherent = 36881,
    LongLatency = 36882,
    Omega = 36883,
    // Members of the version the presentation (331) uses; its threshold, decay and latency
    // panels offer the device's tones under these names (beside Broadband, HiBand, LoBand).
    Narrow500Hz = Freq500Hz,
    Narrow1000Hz = Freq1kHz,
    Narrow2000Hz = Freq2kHz,
    Narrow4000Hz = Freq4kHz,
    Tone500 = Tone500Hz,
    Tone1000 = Tone1000Hz,
    Tone2000 = Tone2000Hz,
    Tone4000 = Tone4000Hz,
    StimulusTone500Hz = Tone500Hz,
    StimulusTone1000Hz = Tone1000Hz,
    HiBand = HBN,
    LoBand = LBN,
    SpecialNoiseBroadband = BBN,
    Band500 = Freq500Hz,
    Band1000 = Freq1kHz,
    Band2000 = Freq2kHz,
    Band4000 = Freq4kHz,
    AL100ms1k = 36888,
    BorderBand_520 = 36889,
    NBN90dB = 36890,
    RandomContralateralPreBurst = 36891,
    SpecialFarnoiseNoiseHighcutsoft = 36892,
    SpecialFarnoiseNoiseLowcutsoft = 36893,
    TriPip2kHz = 36894,
    TriPip4kHz = 36895,
    // Members of the version the reports (332) use.
    Frequency0500Hz = Freq500Hz,
    Frequency1000Hz = Freq1kHz,
    Frequency2000Hz = Freq2kHz,
    Frequency4000Hz = Freq4kHz,
    Frequency3000 = Freq3kHz,
    MidLevelPureTone_500 = Freq500Hz,
    MidLevelPureTone_1000 = Freq1kHz,
    MidLevelPureTone_2000 = Freq2kHz,
    MidLevelPureTone_4000 = Freq4kHz,
    MidLevelWidebandNoise_BBN = BBN,
    BroadBand = BBN,
    LowBandNoise = LBN,
    HighBandNoise = HBN,
    LowBand = LBN,
    HighBand = HBN,
    LowPass250Hz = 36896,
    LowPass500Hz = 36897,
    LowPass1kHz = 36898,
    LowPass2kHz = 36899,
    LowPass3kHz = 36900,
    LowPass4kHz = 36901,
    LowPass6kHz = 36902,
    // Members of the version 339 (the Zodiac device) uses.
    F250 = Freq250Hz,
    F500 = Freq500Hz,
    F1000 = Freq1kHz,
    F2000 = Freq2kHz,
    F3000 = Freq3kHz,
    F4000 = Freq4kHz,
    F6000 = Freq6kHz,
    Invalid = 36903,
    Wideband = Invalid,
    NBN = 36905,
    NBnoise = 36906,
    NoiseNarrow = 36907,
    CliqueNarrow = 36908,
    CliqueW1 = 36909,
    ClickTriggered = 36910,
    PuretoneTriggered = 36911,
    PuretoneTriggeredLow = 36912,
    PuretoneTriggeredHalf = 36913,
    PuretoneTriggeredHigh = 36914,
    Pips250 = 36915,
    Pips500 = 36916,
    Pips1000 = 36917,
    Pips2000 = 36918,
    Pips3000 = 36919,
    Pips4000 = 36920,
    Pips6000 = 36921,
    ProbePip071_2 = 36922,
    ProbePip16_25 = 36923,
    ProbePip20 = 36924,
    Tone5 = 36925,
    Tone5Ipsi = 36926,
    Tone5_90 = 36927,
    Tone8 = 36928,
    Tone10 = 36929,
    Broadband_90 = 36930,
    Cont1 = 36931,
    Cont2 = 36932,
    Ipsi1 = 36933,
    Ipsi2 = 36934,
    Ipsi4 = 36935,
    // Members of the version the presentation (341) uses.
    Tone3000 = Tone3000Hz,
    Tone6000 = Tone6000Hz,
    Narrowband500 = Narrow500,
    Narrowband1000 = Narrow1000,
    Narrowband2000 = Narrow2000,
    Narrowband4000 = Narrow4000,
    Narrowband250 = 36936,
    Narrowband3000 = 36937,
    Narrowband6000 = 36938,
    Sweep1000to2000 = 36939,
    Sweep2000to3000 = 36940,
    Sweep3000to4000 = 36941,
    CCBroadBandNoiseChirp = 36942,
    BBSlowRise = 36943,
    BBFastRise = 36944,
    BBArial = 36945,
    AIISlowRise = 36946,
    AIIFastRise = 36947,
    AIFastRise = 36948,
    AIBLipTalkSlowRise = 36949,
  };

  public enum ReflexType
  {
    Screening,
    Threshold,
    Decay,
    YMonitoring,
    Latency,
    // Members of the version the callers use.
    Stimulus,
    ReflexCurve,
    None,
    // Members of the version the callers use (imm).
    Diagnostic,
    Locator,
    Active,
    Ipsilateral,
    ThresholdIpsi,
    ThresholdContra,
    DecayIpsi,
    DecayContra,
    MonitoringYIpsi,
    ToneDecay,
    ThresholdByPresence,
    Contralateral,
    RefLatency,
    FatiguePercentage,
    ReflexThreshold,
    AcousticReflex,
    // Members of the version the callers use (imm).
    DPOAE,
    Difference,
    Reflex,
    ContinuousIpsi,
    PureTone,
    Tone6dB,
    // Members of the version the callers use.
    ReflexDecay,
    ReflexLatency,
    ReflexMonitoring,
    TympScreening,
    // Members of the version the callers use.
    Manual,
    // Members of the version the callers use.
    // Members of the version the callers use.
    AcousticReflexDecay,
    AcousticReflexGrowth,
    StapediusMuscleReflex,
    StapediusMuscleReflexDecay,
    // Aliases last, so that the members above keep values of their own.
    Monitor = YMonitoring,
    Monitoring = YMonitoring,
    // Members of the version the presentation (331) uses.
    LatencyCurve = Latency,
    YRecorder = YMonitoring,
    // Members of the version the reports (332) use; AC is their reflex threshold test.
    AC = Threshold,
    MultipleFrequency = YMonitoring,
    NormalAndAbnormal = 36866,
    // Members of the version 339 (the Zodiac device) uses.
    ScreeningReflex = Screening,
    ThresholdReflex = Threshold,
    DecayReflex = Decay,
    DecayThreshold = 36867,
    Wideband = 36868,
  }

  public enum SequenceStateEnum
  {
    Started,
    QuickCheckSequenceOrThresholdSearchStarted,
    Aborted,
    Completed,
    QuickCheckSeqenceOrThresholdSearchCompleted,
    // Members of the version the callers use.
    Paused,
    Running,
    // Members of the version the presentation (331) uses.
    Error = 36866,
    // The demo device's (325) names and the presentation's (331) names of the states above.
    Abort = Aborted,
    StepStart = QuickCheckSequenceOrThresholdSearchStarted,
    Start = Started,
    StepComplete = QuickCheckSeqenceOrThresholdSearchCompleted,
    Complete = Completed,
    AutoSequenceIdle = Completed,
    AutoSequenceRunning = Started,
    IdleByDefaultState = Aborted,
    ThresholdSearchIdle = QuickCheckSeqenceOrThresholdSearchCompleted,
    ThresholdSearchRunning = QuickCheckSequenceOrThresholdSearchStarted,
    Finished = Completed,
    // The Zodiac device's (339) names of the states above: a sequence, a single perform (a quick
    // check sequence or threshold search), an abort.
    SinglePerformStarted = QuickCheckSequenceOrThresholdSearchStarted,
    SinglePerformEnded = QuickCheckSeqenceOrThresholdSearchCompleted,
    Aborting = Aborted,
    Ended = Completed,
  }

  public enum SweepDirection
  {
    Positive,
    Negative,
    // Members of the version the callers use.
    UpDows = 5,
    // Members of the version the callers use (imm).
    // Members of the version the callers use.
    // Members of the version the callers use.
    None = UpDows + 1,
    // Aliases last, so that the members above keep values of their own.
    Descending = Negative,
    Ascending = Positive,
    PositivePressureFirst = Descending,
    NegativePressureFirst = Ascending,
    PositiveToNegative = Descending,
    UpwardDown = UpDows,
    // Members of the version the presentation (331) uses.
    Increasing = Ascending,
    // Members of the version 339 (the Zodiac device) uses.
    DownwardSweep = Descending,
    UpwardSweep = Ascending,
    PositiveSweep = 7,
    // The tymp validator's (328) and defaults' names: forward is the usual sweep from positive to negative
    // pressure (the options' PositiveToNegative), backward the reverse.
    SweepForward = Descending,
    SweepBackward = Ascending,
    TowardPositive = Ascending,
  }

  public enum ThresholdSearch
  {
    Automatic,
    Manual,
    // Members of the version the callers use.
    Regular,
    ThresholdSearchBracket,
    Two_Of_Three_Average,
    // Members of the version the callers use.
    SearchDown,
    // Members of the version the presentation (331) uses.
    Auto = Automatic
  }

  public enum ThresholdVerification
  {
    None,
    Repeat,
    DoNextLevel,
    DoNextTwoLevels,
    // Members of the version the callers use.
    AlwaysVerify,
    NoThresholdVerification,
    ThresholdVerificationDown,
    // Members of the version the callers use (imm).
    Off,
    One,
    Two,
    Three,
    DoNotRepeat,
    AutoThresholdLogic_v1,
    AutoThreshold_Logic_v1_5,
    RepeatPositiveResponse,
    // Members of the version the callers use.
    PulsedFullOnWhenNoReflex,
    // Members of the version the callers use.
    ThresholdVerificationAuto,
    ThresholdVerificationClick,
    ThresholdVerificationDialog,
    // Members of the version the callers use.
    Bracket34,
    // Members of the version 339 (the Zodiac device) uses.
    ProductiveItemError = 20,
    AbsoluteThreshold = 21,
    UCL = 22,
    AbsoluteUCL = 23,
  }

  /// <summary>
  /// Values are explicit, from 0 to 5; keep them fixed if they are matched against numbers reported
  /// by the device.
  /// </summary>
  public enum ZodiacDeviceMode
  {
    Unknown = 0,

    /// <summary>ZO_ModeIdle - Ready to start any action</summary> 
    Idle = 1,

    /// <summary>ZO_ModeMeas - Running/holding a measurement</summary>
    TestIsRunning = 2,

    /// <summary>ZO_ModeCalibration - Auto calibrating. Handling cal in progress</summary>
    Calibrating = 3,

    /// <summary>ZO_ModeProbeCheck - Probe fit detection.  Wait for probe to be inserted - may have been aborted</summary>
    ProbeCheck = 4,

    /// <summary>ZO_ModePowerSaving - for sleep</summary>
    PowerSave = 5,
    // Members of the version the callers use.
    DPgram,
    OtoAcoustic,
    // Members of the version 339 (the Zodiac device) uses.
    Measuring = TestIsRunning,
    IdleApplicationSleep = PowerSave,
    IdleForCalibrations = 8,
    // Members of the version the presentation (341) uses.
    AdmittanceCalibration = Calibrating,
    PumpController = Idle,
  };
}
