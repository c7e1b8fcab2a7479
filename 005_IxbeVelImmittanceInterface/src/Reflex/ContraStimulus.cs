namespace IxbeVel.Immittance.Interface.Reflex
{
  public enum ContraStimulus
  {
    Steady,
    Pulsed,
  };
}
