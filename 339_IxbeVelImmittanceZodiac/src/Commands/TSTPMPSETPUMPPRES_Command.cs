/*
 * Sends the pressure times ten, rounded to an integer so that 12.34 becomes 123, and the negated
 * regulation flag, so true sends the false code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region TSTPMPSETPUMPPRES_Command

	[ExcludeFromCodeCoverage]
	internal class TSTPMPSETPUMPPRES_Command  : AckReplyCommand
	{
		public TSTPMPSETPUMPPRES_Command(double pressure, bool turnOnPresReg)
			: base("TSTPMPSETPUMPPRES",
						Convert.ToInt32(pressure * 10).ToString(),
						(!turnOnPresReg).ToFwString()) {}
	}
	#endregion
}
