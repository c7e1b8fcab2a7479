/*
 * Sends the ADMITTANCECALDATE request on the ack-reply base, with the probe type and the
 * calibration date both converted to firmware text.
 */
using System;
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region ADMITTANCECALDATE_Command

	public class ADMITTANCECALDATE_Command : AckReplyCommand
	{
		public ADMITTANCECALDATE_Command(ProbeType probetype, DateTime date)
			: base("ADMITTANCECALDATE", probetype.ToFwString(), date.ToFwDateString()) { }
	}

	#endregion
}
