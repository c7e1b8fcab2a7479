/*
 * Defines the parameterless EUSAGESTAT request on the simple-reply base, with no parsing of its
 * own.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region EUSAGESTAT_Command

	public class EUSAGESTAT_Command : SimpleReplyCommand
	{
		public EUSAGESTAT_Command() : base("EUSAGESTAT", "", 2000) {}
	}

	#endregion
}
