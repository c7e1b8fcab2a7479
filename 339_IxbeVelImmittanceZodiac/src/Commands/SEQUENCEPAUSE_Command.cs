/*
 * Sends SEQUENCEPAUSE with the caller's text unchanged and expects an ACK simple reply.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region SEQUENCEPAUSE_Command

	internal class SEQUENCEPAUSE_Command : SimpleReplyCommand
	{
		public SEQUENCEPAUSE_Command(string pauseMeasurement) 
			: base("SEQUENCEPAUSE", pauseMeasurement, "ACK", 2000) {}
	}

	#endregion
}
