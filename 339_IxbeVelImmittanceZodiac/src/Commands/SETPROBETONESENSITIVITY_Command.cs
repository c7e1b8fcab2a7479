/*
 * Sends a probe tone sensitivity for a probe and frequency index, with the index passed unchanged
 * as caller-supplied firmware text.
 */
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region SETPROBETONESENSITIVITY_Command

	internal class SETPROBETONESENSITIVITY_Command : AckReplyCommand
	{
		public SETPROBETONESENSITIVITY_Command(ProbeType probe, string frequencyIndex, double sensitivity)
			: base("SETPROBETONESENSITIVITY", probe.ToFwString(), frequencyIndex, sensitivity.ToFwString()) { }
	}

	#endregion
}
