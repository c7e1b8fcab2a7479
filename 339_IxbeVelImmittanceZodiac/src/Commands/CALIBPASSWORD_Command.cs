/*
 * Sends the calibration password as "$" followed by the Base64 text of a 32-byte block.
 */
using System;
using System.Text;
using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region CALIBPASSWORD_Command

	internal class CALIBPASSWORD_Command : AckReplyCommand
	{
		public CALIBPASSWORD_Command(string pw)
			: base("CALIBPASSWORD", "$" + Base64(pw))
		{ }

		/// <summary>
		/// UTF-8 bytes fill the block, zeros pad the rest and bytes past 32 are dropped; "abc"
		/// becomes 32 bytes, which encode to 44 characters.
		/// </summary>
		static string Base64(string pw)
		{
			byte[] data = new byte[32];
			byte[] input_data = Encoding.UTF8.GetBytes(pw);
			for (int n = 0; n < 32; ++n)
			{
				data[n] = input_data.Length > n ? input_data[n] : (byte)0;
			}
			return Convert.ToBase64String(data, Base64FormattingOptions.None);
		}
	}

	#endregion
}
