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
    Contra = 2
  }


  public enum ReflexType
  {
    Screening = 0,
    Threshold = 1,
    Decay = 2,
    YMonitoring = 3,
    Latency = 4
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
    E = 7
  }

  public enum TympRecordMode
  {
    Compensated = 0,
    NonCompensated = 1,
    Unknown = 2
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
    Falling = Negative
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
    Unknown = 11
  }

  public enum ThresholdStatus
  {
    NoStatus = 0,
    Auto = 1,
    Manuel = 2,
    AutoNR = 3,
    ManuelNR = 4,
    NotTested = 5
  }

  public enum ProbeType
  {
    Unknown = 0,
    QuickCheck = 1,
    Diagnostic = 2,
  }
}
