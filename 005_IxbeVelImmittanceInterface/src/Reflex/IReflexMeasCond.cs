namespace IxbeVel.Immittance.Interface.Reflex
{
  /// <summary>
  /// Unknown is first, so an unset output is Unknown rather than Ipsi.
  /// </summary>
  public enum StimulusOutput
  {
    Unknown,

    Ipsi,
    Contra,
    // Members of the version the callers use.
    Internal,
    MinusTenDecibelAttenuation,
    StimulusOutputIpsilateral,
    PulsedBothEars,
    // Members of the version the callers use (imm).
    In,
    HighFrequencyRange,
    // Members of the version the callers use.
    SO2,
    Tone,
    // Members of the version the callers use.
    Off,
    // Members of the version the callers use.
    Prim1,
    Prim2,
    // Members of the version the callers use.
    AD226_AD229,
    Manual500Hz,
    // Aliases last, so that the members above keep values of their own.
    Ipsilateral = Ipsi,
    Contralateral = Contra,
    // Members of the version the callers use (imm458): the stimulus in the ear opposite the probe.
    TwoChannel = Contra,
    // Members of the version the presentation (331) uses.
    Probe = Ipsi,
    Crossed = Contra,
    None = Unknown,
    Reference = Contra,
    // Members of the version the reports (332) use.
    ContraLateral = Contra,
    Auto = 36865,
    Combined = 36866,
    // the reflex deflection table's rows: the ipsilateral and the contralateral stimuli
    Initiating = Ipsi,
    TerminatingOpposite = Contra,
    // Members of the version 339 (the Zodiac device) uses.
    Phone = Ipsi,
    ContraPhone = Contra,
    Port1 = Ipsi,
    Port2 = Contra,
    Left_LowFrequency = Contra,
  }

  /// <summary>
  /// Read-only contract; ReflexMeasCond is the settable copy of it.
  /// </summary>
  public interface IReflexMeasCond
  {
    /// <summary>
    /// The Freq value in the zodiac list that the probe tone frequency used on the reflex run
    /// </summary>
    int ProbeToneFrequency { get; }

    /// <summary>
    /// The requested reflex type
    /// Threshold or screening
    /// </summary>
    ReflexType ReflexType { get; }

    /// <summary>
    /// the stimulus signal to use
    /// </summary>
    ReflexSignalType StimulusType { get; }
    /// <summary>
    /// The criteria to use to stop the detection threshold. See the SuggestedThresholdCriterionValues
    /// property to get the valid values
    /// </summary>
    double ReflexCriterion { get; }
    /// <summary>
    /// The Pressure to start the run with
    /// </summary>
    double Pressure { get; }
    /// <summary>
    /// Level currently being stimulated
    /// </summary>
    double StimulusLevel { get; }
    /// <summary>
    /// Level for the start of the sweep
    /// </summary>
    double StimulusStartLevel { get; }
    /// <summary>
    /// Increment to use on retry
    /// </summary>
    double StimulusIncrementLevel { get; }
    /// <summary>
    /// Maximum level to use in the threshold sweep
    /// </summary>
    double StimulusMaxLevel { get; }
    /// <summary>
    /// Whether we are using ipisi/contra
    /// </summary>
    StimulusOutput StimulusOutput { get; }

    // The next three values are used for Decay times on reflex...
    //      Range 0-10s in .1s increments

    double PreTime { get; }

    /// <summary>
    /// Per the comment above, PreTime, StimTime and PostTime are decay times ranging from 0 to 10 s
    /// in steps of 0.1 s.
    /// </summary>
    double StimTime { get; }

    double PostTime { get; }
  }

  public enum StimulusTiming
  {
    PreTime,
    StimTime,
    PostTime,
    // Members of the version 339 (the Zodiac device) uses.
    Pre = PreTime,
    Stim = StimTime,
    Post = PostTime,
    PreStim = 3,
    PostStim = 4,
  }

}
