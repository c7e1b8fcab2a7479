/*
 * Reads the device error code: token 1 of the ERROR reply is parsed as an integer and cast to
 * FwErrors.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region GETERROR_Command

	internal class GETERROR_Command : ArgsReplyCommand
	{
		public GETERROR_Command() : base("GETERROR", "ERROR", 1, 2000) { }

		public override void InterpretArgs()
		{
			Errors = (FwErrors)Args[1].ToInt();
		}

		public FwErrors Errors { get; private set; }
	}

	#endregion
}
