using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Impedance100_3
{
  public enum Ear
  {
    Unspecified = 0,
    Left = 1,
    Right = 2
  }

  public enum StimulusOutput
  {
    /// <summary>
    /// Starts at 1, so a default (zero) value is not a named member.
    /// </summary>
    Ipsi = 1,                       // IPSI = An IPSILATERAL (same side) reflex
    Contra = 2,
    // Members of the version the callers use (imm).
    Contralateral,
    In,
    HighAccuracy,
    HighFrequencyRange,
  }


  public enum ReflexType
  {
    Screening = 0,
    Threshold = 1,
    Decay = 2,
    YMonitoring = 3,
    Latency = 4,
    // Members of the version the callers use (imm).
    DPOAE,
    Difference,
    None,
    Reflex,
    ContinuousIpsi,
    Contralateral,
    Ipsilateral,
    PureTone,
    SixdB,
  }

  /// <summary>
  /// Same numbers as TTympResult in the older format, so values can be cast directly.
  /// </summary>
  public enum TympType
  {
    Unknown = 0,
    A = 1,
    AD = 2,
    AS = 3,
    B = 4,
    C = 5,
    D = 6,
    E = 7,
    // Members of the version the callers use (imm).
    CAs,
    AA,
    Cs,
    N,
    // Members of the version the callers use (imm).
    Ad,
    As,
    None = Unknown,
  }

  public enum TympRecordMode
  {
    Compensated = 0,
    NonCompensated = 1,
    Unknown = 2,
    // Members of the version the callers use (imm).
    Render,
    Admittance,
  }

  /// <summary>
  /// Shared by tymp and ETFP tests.
  /// </summary>
  public enum SweepDirection
  {
    Positive = 0,
    Negative = 1,
    // names the 100_3 conversion uses
    Rising = Positive,
    Falling = Negative,
    // Members of the version the callers use (imm).
    Ascending = Positive,
    Descending = Negative,
  }

  /// <summary>
  /// Frequency members follow the order 250 Hz to 6 kHz; Unknown is 11, not 0.
  /// </summary>
  public enum ReflexSignalType
  {
    None = 0,
    Freq250Hz = 1,
    Freq500Hz = 2,
    Freq1kHz = 3,
    Freq2kHz = 4,
    Freq3kHz = 5,
    Freq4kHz = 6,
    Freq6kHz = 7,
    BBN = 8,
    LBN = 9,
    HBN = 10,
    Unknown = 11,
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
    PureTone,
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
  }

  public enum ThresholdStatus
  {
    NoStatus = 0,
    Auto = 1,
    Manuel = 2,
    AutoNR = 3,
    ManuelNR = 4,
    NotTested = 5,
    // Members of the version the callers use (imm).
    NoContraRefThreshold,
    NoThresholdFound,
    None,
    ReflexAbsent,
    ReflexPresent,
    ThresholdValid,
    Normal,
    NotPresent,
    ReverseSingular,
    ReverseSlope,
    Unreliable,
  }

  public enum ProbeType
  {
    Unknown = 0,
    QuickCheck = 1,
    Diagnostic = 2,
    // Members of the version the callers use (imm).
    T226,
    T230,
    T325,
    Probe226Hz,
    Probe678Hz,
    Probe1000Hz,
  }
}
