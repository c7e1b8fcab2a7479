/*
 * Sends the parameterless PRBCHKSTART request and names ACK as the expected simple reply.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region PRBCHKSTART_Command

	internal class PRBCHKSTART_Command : SimpleReplyCommand
	{
		public PRBCHKSTART_Command() : base("PRBCHKSTART", "ACK", 2000) { }
	}

	#endregion
}
