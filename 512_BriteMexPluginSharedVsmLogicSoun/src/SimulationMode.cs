namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// Chooses unaltered sound, hearing-loss simulation, or simulation with an instrument.
	/// </summary>
	public enum SimulationMode
	{
		Normal,
		HearingLoss,
		HearingInstrument,
		// names the vsm sound control (524) uses
		NoSimulation = Normal,
		RealtimeImpairmentTransformation = HearingLoss,
		HearingInstrumentTransformation = HearingInstrument,
		// Names the vsm player control (523) uses: none, the HLS's automatic and the
		// HIS's manual simulation
		None = Normal,
		AutomaticSimulation = HearingLoss,
		ManualSimulation = HearingInstrument
	}
}
