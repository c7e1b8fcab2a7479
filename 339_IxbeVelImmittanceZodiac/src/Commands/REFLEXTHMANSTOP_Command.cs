/*
 * Sends the parameterless REFLEXTHMANSTOP request on the ack-reply base, passing 2000 with it.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region REFLEXTHMANSTOP_Command

	internal class REFLEXTHMANSTOP_Command : AckReplyCommand
	{
		public REFLEXTHMANSTOP_Command()
			: base("REFLEXTHMANSTOP", 2000) {}
	}

	#endregion
}
