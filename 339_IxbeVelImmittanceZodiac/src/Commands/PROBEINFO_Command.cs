/*
 * Sends a calibration id and date for a raw firmware probe code, with the longer reply wait when
 * the code is "2".
 */
using System;
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region PROBEINFO_Command

	internal class PROBEINFO_Command : AckReplyCommand
	{
		public PROBEINFO_Command(string fwprobe, string calId, DateTime date)
			: base("PROBEINFO", fwprobe, calId.ToFwString(), date.ToFwDateString())
		{
			TimeToWaitForReply = fwprobe == "2" ? 30000 : 5000;		// plug is time consuming
		}	
	}

	#endregion
}
