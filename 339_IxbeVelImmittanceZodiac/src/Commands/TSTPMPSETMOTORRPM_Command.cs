/*
 * Sets motor speed and step count; when positive is false a minus is prefixed, so rpm 300 goes out
 * as -300.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region TSTPMPSETMOTORRPM_Command

	internal class TSTPMPSETMOTORRPM_Command : AckReplyCommand
	{
		public TSTPMPSETMOTORRPM_Command(bool positive, int rpm, int steps)
			: base("TSTPMPSETMOTORRPM", positive ? rpm.ToString() : "-" + rpm, steps.ToString())
		{}
	}

	#endregion
}
