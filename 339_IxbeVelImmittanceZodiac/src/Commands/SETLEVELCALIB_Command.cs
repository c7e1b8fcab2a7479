/*
 * Sends a level calibration value; the token order is socket, signal, then level, unlike the
 * parameter order.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using NorsaVel.Devices.ZodiacRaw;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region SETLEVELCALIB_Command

	internal class SETLEVELCALIB_Command : AckReplyCommand
	{
		public SETLEVELCALIB_Command(string fwSocket, double level, string fwsignal)
			: base("SETLEVELCALIB", fwSocket, fwsignal, level.ToFwString()) { }
	}

	#endregion
}
