/*
 * Sends PROBETONEFREQ with the probe tone frequency as its single integer argument.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region PROBETONEFREQ_Command

	internal class PROBETONEFREQ_Command : AckReplyCommand
	{
		public PROBETONEFREQ_Command(int probeToneFrequency)
			: base("PROBETONEFREQ", probeToneFrequency.ToString()) { }
	}

	#endregion
}
