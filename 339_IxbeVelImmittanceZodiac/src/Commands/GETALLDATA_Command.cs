/*
 * Sends the parameterless GETALLDATA request and names DATATRANSFERSTART as the expected reply to
 * the simple-reply base.
 */
using NorsaVel.Devices.ZodiacRaw.Commands;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region GETALLDATA_Command

	[ExcludeFromCodeCoverage]
	internal class GETALLDATA_Command : SimpleReplyCommand
	{
		public GETALLDATA_Command() : base("GETALLDATA", "DATATRANSFERSTART", 2000) {}
	}

	#endregion
}
