/*
 * Sends the parameterless EDATASAVED request and names DATAAVAILABLE as the expected reply to the
 * simple-reply base.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region EDATASAVED_Command

	[ExcludeFromCodeCoverage]
	internal class EDATASAVED_Command: SimpleReplyCommand
	{
		public EDATASAVED_Command() : base("EDATASAVED", "DATAAVAILABLE", 2000) {}
	}

	#endregion
}
