/*
 * Sends REFLEXTHCONTINUE with the caller's resume text unchanged and expects an ACK simple reply.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region REFLEXTHCONTINUE_Command

	internal class REFLEXTHCONTINUE_Command : SimpleReplyCommand
	{
		public REFLEXTHCONTINUE_Command(string resume)
			: base("REFLEXTHCONTINUE", resume, "ACK", 2000) { }
	}

	#endregion
}
