/*
 * Sends TYMPMANUPD with the pressure converted by ToIntFwString as its only argument.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region TYMPMANUPD_Command

	internal class TYMPMANUPD_Command : AckReplyCommand
	{
		public TYMPMANUPD_Command(double presure_daPa) : base("TYMPMANUPD", presure_daPa.ToIntFwString()) { }
	}

	#endregion
}
