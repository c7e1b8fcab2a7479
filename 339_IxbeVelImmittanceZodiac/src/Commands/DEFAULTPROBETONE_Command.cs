/*
 * Sends DEFAULTPROBETONE with the on flag as its single firmware boolean argument.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region DEFAULTPROBETONE_Command

	internal class DEFAULTPROBETONE_Command : AckReplyCommand
	{
		public DEFAULTPROBETONE_Command(bool on) : base("DEFAULTPROBETONE", on.ToFwString()) { }
	}

	#endregion
}
