using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Impedance100
{
  /// <summary>
  /// Starts at 1, unlike TympRecordMode, so the two cannot be cast directly.
  /// </summary>
  public enum TRecordMode : int
  {
  Compensated = 1,
  Non_Compensated = 2,
  UndefInt = -32767
  }

  /// <summary>
  /// True is 1 and false is 0, so this code table has no Undefined value.
  /// </summary>
  public enum TReflexResult : int
  {
  ImpTRUE = 1,
  ImpFALSE = 0,
  // names Impedance100_2_XPort and 100_3 use
  PRESENT = ImpTRUE,
  ABSENT = ImpFALSE,
  Unknown = -32767,
  // imm-old: the name the old immittance print objects (454) use
  REFLEX_RESULT_PRESENT = ImpTRUE
  }

  public enum TRflxTestType : int
  {
  FixedLevel = 1,
  AutoThresholdSearch = 2,
  Sequence = 3,
  Multiplexed = 4,
  Reflex = 5,
  Decay = 6,
  Latency = 7,
  Undefined = -32767,
  // imm-old: the native test types the old immittance print objects (454) name, by their codes: the
  // screening (ipsi and contra at a fixed level), the threshold search (a short contralateral one
  // counts as such) and the decay (fatigue) test
  TT_REFLEX_CURV_IPSI = FixedLevel,
  TT_REFLEX_CURV_CTRA_REF = AutoThresholdSearch,
  TT_REFLEX_CURV_CTRA_SHORT = Sequence,
  TT_REFLEX_CURV_FATIG = Decay
  }

  public enum TSignalOutput : int
  {
  Ipsilateral = 1,
  Contralateral = 2,
  Undefined = -32767,
  // imm-old: names the old immittance print objects (454) use
  SIGNAL_OUTPUT_IPSILATERAL = Ipsilateral,
  SIGNAL_OUTPUT_CONTRALATERAL = Contralateral
  }

  public enum TSignalType : int
  {
  PureTone = 1,
  MultiTone = 2,
  NarrowBandNoise = 3,
  BroadBandNoise = 4,
  LowPassNoise = 5,
  HighPassNoise = 6,
  Undefined = -32767,
  // imm-old: names the old immittance print objects (454) use: tone, broad band (the Bbn keys), low and high pass noise
  REFLEX_SIGNAL_TYPE_TONE = PureTone,
  REFLEX_SIGNAL_TYPE_NBNN = BroadBandNoise,
  REFLEX_SIGNAL_TYPE_LBNN = LowPassNoise,
  REFLEX_SIGNAL_TYPE_HBNN = HighPassNoise
  }

  public enum TTympResult : int
  {
  TYPE_UNKNOWN = 0,
  TYPE_A = 1,
  TYPE_AD = 2,
  TYPE_AS = 3,
  TYPE_B = 4,
  TYPE_C = 5,
  TYPE_D = 6,
  TYPE_E = 7,
  Undefined = -32767,
  // imm-old: names the old immittance print objects (454) use
  TY_RESULT_TYPE_UNKNOWN = TYPE_UNKNOWN,
  TY_RESULT_TYPE_A = TYPE_A,
  TY_RESULT_TYPE_AD = TYPE_AD,
  TY_RESULT_TYPE_AS = TYPE_AS,
  TY_RESULT_TYPE_B = TYPE_B,
  TY_RESULT_TYPE_C = TYPE_C,
  TY_RESULT_TYPE_D = TYPE_D,
  TY_RESULT_TYPE_E = TYPE_E
  }

  /// <summary>
  /// Units with _100 or _3600 appear to name scaled whole-number values.
  /// </summary>
  public enum TUnit : int
  {
  CubicCentiMetre_100 = 1,
  MilliLitre_100 = 2,
  Milli_mho = 3,
  Degree_3600 = 4,
  Deka_Pascal = 5,
  MicroLitre = 6,
  Micro_mho = 7,
  Undefined = -32767
  }
}
