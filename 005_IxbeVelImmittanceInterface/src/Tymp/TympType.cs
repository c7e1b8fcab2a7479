namespace IxbeVel.Immittance.Interface.Tymp
{
  public enum TympType
  {
    Unknown,
    A,
    AD,
    AS,
    B,
    C,
    D,
    E,
    // Members of the version the callers use (imm).
    CAs,
    AA,
    Cs,
    N,
    // Members of the version the callers use (imm).
    Ad,
    As,
    Deep = AD,
    Shallow = AS,
    TypeB = B,
    TypeAs = AS,
    TypeUndetermined = Unknown,
    TypeAd = AD,
    TypeC = C,
    None = Unknown,
    // Members of the version the callers use.
    Normal = A,
    // Members of the version the presentation (331) uses.
    NotDefined = Unknown,
    // Members of the version the reports (332) use.
    Unclassified = Unknown,
    // Members of the version 339 (the Zodiac device) uses.
    Ac = 14,
    Ba = 15,
  }
  /// <summary>
  /// BandG plots both B and G on orthogonal axes, while the other values plot one quantity.
  /// </summary>
  public enum TympCurvePresentation
  {
    Y,      // Admittance Y
    BandG,  // Bidirectional orthogonal axis Y = B + JG
    B,      // Susceptance B
    G,       // Conductance G
    // Members of the version the callers use.
    CurveWithErrors,
    Sso,
    // Members of the version the presentation (331) uses.
    AdmittanceOnly = Y,
    B_and_G = BandG,
    Y_X = Y,
    AdmittanceAndPhase = 36865,
    SingleCurvePeak = Y
  }
  public enum TympSweepSpeed
  {
    Speed50,
    Speed100,
    Speed200,
    Speed400,
    Speed600,
    Manual,
    // Members of the version the callers use.
    Single,
    SearchTpp,
    // Members of the version the callers use (imm).
    Slow,
    Fastest,
    // Members of the version the callers use.
    Fast200 = Speed200,
    V032 = Fastest + 1,
    Speed50daPaPerSecond = Speed50,
    Speed20daPaPerSecond = V032 + 1,
    FiftyDaPS = Speed50,
    HundredDaPS = Speed100,
    TwoHundredDaPS = Speed200,
    FourHundredDaPS = Speed400,
    SixHundredDaPS = Speed600,
    AutomaticSetting = Speed20daPaPerSecond + 1,
    // Members of the version the presentation (331) uses.
    Ps50 = Speed50,
    Ps100 = Speed100,
    Ps200 = Speed200,
    Ps400 = Speed400,
    Ps600 = Speed600,
    SingleSweep = Single,
    WideBand = 36864,
    // Members of the version the reports (332) use.
    Rapid = Single,
    // Members of the version 339 (the Zodiac device) uses.
    Normal = 36866,
    Fast = 36867,
  };
  public enum TympQuantity
  { 
    Y,
    G, 
    B,
    // Members of the version the presentation (331) uses.
    Admittance = Y,
    Conductance = G,
    Susceptance = B,
    Compliance = 36864,
    Phase = 36865
  }
}
