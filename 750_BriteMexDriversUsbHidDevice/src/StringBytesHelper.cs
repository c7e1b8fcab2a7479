using System.Collections.Generic;
using System.Text;

namespace BriteMex.Drivers
{
	/// <summary>
	/// ASCII text to and from the fixed-length byte blocks of device reports.
	/// </summary>
	public static class StringBytesHelper
	{
		/// <summary>
		/// The text as ASCII bytes, cut or padded with zeros to length bytes.
		/// </summary>
		public static List<byte> AsciiStringToBytes(string text, int length)
		{
			List<byte> bytes = new List<byte>(Encoding.ASCII.GetBytes(text ?? ""));
			if (bytes.Count > length)
				bytes.RemoveRange(length, bytes.Count - length);
			while (bytes.Count < length)
				bytes.Add(0);
			return bytes;
		}

		/// <summary>
		/// The bytes from offset as ASCII text; with stopAtNul the text ends at the first zero byte.
		/// </summary>
		public static string BytesToAsciiString(byte[] bytes, int offset, bool stopAtNul)
		{
			int end = bytes.Length;
			if (stopAtNul)
			{
				int nul = System.Array.IndexOf(bytes, (byte)0, offset);
				if (nul >= 0)
					end = nul;
			}
			return Encoding.ASCII.GetString(bytes, offset, end - offset);
		}
	}
}
