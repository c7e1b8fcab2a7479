/*
 * Saves level calibration for a probe, or for selector "2" when contra is set, which waits 30000
 * instead of 5000 for the reply.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region SAVELEVELCALIB_Command

	internal class SAVELEVELCALIB_Command : AckReplyCommand
	{
		public SAVELEVELCALIB_Command(ProbeType probetype, bool contra = false)
			: base("SAVELEVELCALIB", contra ? "2" : probetype.ToFwInt().ToString())
		{
			TimeToWaitForReply = contra ? 30000 : 5000;
		}
	}

	#endregion
}
