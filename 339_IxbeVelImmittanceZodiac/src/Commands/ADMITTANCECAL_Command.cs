/*
 * Joins caller tokens into one space-separated command for the ack-reply base.
 */
using System.Text;
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region ADMITTANCECAL_Command

	public class ADMITTANCECAL_Command : AckReplyCommand
	{
		public ADMITTANCECAL_Command(string[] args) : base(GetCmd(args), 2000) {}

		/// <summary>
		/// Needs at least one token, or the read of the last index throws; {"A","B","C"} gives "A B
		/// C" with no trailing space.
		/// </summary>
		static string GetCmd(string[] cmdargs)
		{
			StringBuilder sb = new StringBuilder();
			for (int n = 0; n < cmdargs.Length - 1; n++)
			{
				sb.Append(cmdargs[n]);
				sb.Append(' ');
			}
			sb.Append(cmdargs[cmdargs.Length - 1]);
			return sb.ToString();
		}
	}

	#endregion

}
