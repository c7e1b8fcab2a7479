/*
 * Sends YMONITOR with the probe tone frequency and the target pressure converted through
 * ToIntFwString.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region YMONITOR_Command

	[ExcludeFromCodeCoverage]
	internal class YMONITOR_Command : AckReplyCommand
	{
		public YMONITOR_Command(int ptFrequency_Hz, double targetPressure_daPa)
			: base("YMONITOR", ptFrequency_Hz.ToString(), targetPressure_daPa.ToIntFwString()) {}
	}

	#endregion
}
