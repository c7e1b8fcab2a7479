/*
 * Mutable implementation of IReflexMeasCond in which all thirteen interface properties get public
 * setters, so one reflex run's conditions can be built or edited in place.
 */
namespace IxbeVel.Immittance.Interface.Reflex
{
  public class ReflexMeasCond : IReflexMeasCond
  {
    public ReflexMeasCond()
    {
      
    }
    /// <summary>
    /// Copies all thirteen values one by one from any implementation, so the argument must not be
    /// null. A property added to the interface must also be copied here, or the copy keeps that
    /// property's default.
    /// </summary>
    public ReflexMeasCond(IReflexMeasCond a)
    {
      ProbeToneFrequency = a.ProbeToneFrequency;
      ReflexType = a.ReflexType;
      StimulusType = a.StimulusType;
      ReflexCriterion = a.ReflexCriterion;
      Pressure = a.Pressure;
      StimulusLevel = a.StimulusLevel;
      StimulusStartLevel = a.StimulusStartLevel;
      StimulusMaxLevel = a.StimulusMaxLevel;
      StimulusIncrementLevel = a.StimulusIncrementLevel;
      StimulusOutput = a.StimulusOutput;
      PreTime = a.PreTime;
      StimTime = a.StimTime;
      PostTime = a.PostTime;
    }

    #region IReflexMeasCond
    public int ProbeToneFrequency { get; set; }
    public ReflexType ReflexType { get; set; }
    public ReflexSignalType StimulusType { get; set; }
    public double ReflexCriterion { get; set; }
    public double Pressure { get; set; }
    public double StimulusLevel { get; set; }
    public double StimulusStartLevel { get; set; }
    public double StimulusIncrementLevel { get; set; }
    public double StimulusMaxLevel { get; set; }
    public StimulusOutput StimulusOutput { get; set; }
    public double PreTime { get; set; }
    public double StimTime { get; set; }
    public double PostTime { get; set; }
    #endregion

    /// <summary>
    /// Builds a display label from the signal and the level, e.g. PinkNoise at level 85 gives
    /// "PinkNoise@85dB". The level is formatted in the current culture, and a value shared by
    /// several alias names may print as any of them.
    /// </summary>
    public override string ToString()
    {
      return StimulusType + "@" + StimulusLevel + "dB";
    }
  }
}
