namespace IxbeVel.Immittance.Interface.Reflex
{
  public enum ContraStimulus
  {
    Steady,
    Pulsed,
    // Members of the version the callers use.
    ContraStimulusOmni,
    Ipsi250Hz,
    Disabled,
    // Members of the version the callers use.
    ContraOn,
    // Members of the version the callers use.
    PhoneOff,
  };
}
