/*
 * Event payload that names which reflex result entry changed, by probe tone frequency, ear,
 * stimulus signal and stimulus output. The constructor sets all four, and the private setters keep
 * them fixed afterwards.
 */
using System;

namespace IxbeVel.Immittance.Interface.Reflex
{
  public sealed class ReflexResultTableChangedEventArgs : EventArgs
  {
    public ReflexResultTableChangedEventArgs(int probeToneFrequency, Ear ear, ReflexSignalType reflexSignalType, StimulusOutput stimulusOutput)
    {
      ProbeToneFrequency = probeToneFrequency;
      Ear = ear;
      StimulusOutput = stimulusOutput;
      ReflexSignalType = reflexSignalType;
    }
    public int ProbeToneFrequency { get; private set; }
    public StimulusOutput StimulusOutput { get; private set; }
    public ReflexSignalType ReflexSignalType { get; private set; }
    public Ear Ear { get; private set; }
  }
}
