namespace IxbeVel.Immittance.Interface.Tymp
{
  public enum VerticalTympScale
  {
    /// <summary>
    /// Values are explicit from 0 to 3, so they can be stored as numbers and read back.
    /// </summary>
    D1_5 = 0,
    D3 = 1,
    D6 = 2,
    D9 = 3,
    // Members of the version the callers use.
    ClosedCavity = 4,
    NotBaselinedDeltaVolume = 5,
    // Members of the version the callers use (imm458).
    Scale70To34 = NotBaselinedDeltaVolume,
    // Members of the version the presentation (331) uses.
    Dpapa = 36865,
    Greatest = D9,
    // Members of the version the reports (332) use.
    Range1500To3000 = D1_5,
    Range3000To6000 = D3,
    Range6000To12000 = D6,
    Range9000To18000 = D9,
    Standard = ClosedCavity,
    Widened = NotBaselinedDeltaVolume,
    // Members of the version the old immittance plug-in's tymp provider (445) uses.
    Scale_PlusMinus_0_6 = 37888,
    Scale_PlusMinus_3_0 = 37889,
    Scale_PlusMinus_6_0 = 37890,
    Scale_PlusMinus_18_0 = 37891
  }
}
