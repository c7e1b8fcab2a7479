/*
 * Starts a REFLEXMAN run with the same ten settings, in the same order, that REFLEXDECAY sends.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region REFLEXMAN_Command

	[ExcludeFromCodeCoverage]
	internal class REFLEXMAN_Command : ArgsReplyCommand
	{
		/// <summary>
		/// updateIntervalMod5_ms defaults to 120 when omitted. Any other value goes out unchanged,
		/// since no rounding is done here.
		/// </summary>
		public REFLEXMAN_Command(Ear ear, bool contra, int ptFrequency_Hz, int level_dBHL, int stimulusFreq, int preTime_ms, int stimTime_ms, int postTime_ms, int targetPressure_daPa, int updateIntervalMod5_ms = 120)
			: base(
				new System.Collections.Generic.List<string>
				{
					"REFLEXMAN", ear.ToFwString(), contra.ToFwString(), ptFrequency_Hz.ToString(), level_dBHL.ToString(),
					stimulusFreq.ToString(), preTime_ms.ToString(), stimTime_ms.ToString(),
					postTime_ms.ToString(), targetPressure_daPa.ToString(), updateIntervalMod5_ms.ToString()
				},
				"ACKREF", 1, 2000)
		{ }
	}

	#endregion
}
