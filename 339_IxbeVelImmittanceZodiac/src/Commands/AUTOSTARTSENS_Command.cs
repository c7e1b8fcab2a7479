/*
 * Sends AUTOSTARTSENS with the high-sensitivity auto-start flag as its single firmware boolean
 * argument.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region AUTOSTARTSENS_Command

	internal class AUTOSTARTSENS_Command : AckReplyCommand
	{
		public AUTOSTARTSENS_Command(bool autoStartHighSensitivityEnabled)
			: base("AUTOSTARTSENS", autoStartHighSensitivityEnabled.ToFwString()) { }
	}

	#endregion
}
