namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// Chooses unaltered sound, hearing-loss simulation, or simulation with an instrument.
	/// </summary>
	public enum SimulationMode
	{
		Normal,
		HearingLoss,
		HearingInstrument
	}
}
