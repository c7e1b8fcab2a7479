namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// Both times are in seconds and must be greater than zero for the envelope computation.
	/// </summary>
	public struct ReactionTime
	{
		/// <summary>
		/// ReactionTime - Time constants must be larger than 0
		/// attact - attack time in seconds for envelope computation
		/// release - release time in seconds for envelope computation
		/// </summary>
		public double attack;

		/// <summary>
		/// release - release time in seconds for envelope computation
		/// </summary>
		public double release;
	}
}
