/*
 * Sends the parameterless DELETEALLDATA request and names DATADELETED as the expected reply to the
 * simple-reply base.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region DELETEALLDATA_Command

	internal class DELETEALLDATA_Command : SimpleReplyCommand
	{
		[ExcludeFromCodeCoverage]
		public DELETEALLDATA_Command()
			: base("DELETEALLDATA", "DATADELETED", 2000)
		{}
	}

	#endregion
}
