/*
 * Turns raw EMF data into .NET values: fixed-length character fields are cut at the first NUL, and
 * packed integer colors become opaque WPF colors.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Text;

namespace BriteMex.Plugin.Aud.UI.Emf2Xaml {
	public static class Converters {
		/// <summary>
		/// Stops at the first NUL, so {'A','B','\0','C'} gives "AB". With no NUL the whole array is
		/// used.
		/// </summary>
		public static string xString(this char[] cstr) {
			StringBuilder sb = new StringBuilder("");
			foreach (char c in cstr) {
				if (c == 0) {
					break;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		public static string ReadCharsToString(this BinaryReader binReader,
												int nChars) {
			return binReader.ReadChars(nChars).xString();
		}

		/// <summary>
		/// The low byte is red, then green, then blue; the top byte is ignored and alpha is forced
		/// to 255. So 0x00FF8000 gives R=0, G=128, B=255.
		/// </summary>
		public static Color IntToColor(Int32 colorref) {
			Color clr;
			clr = new Color();
			clr.A = (byte)255;
			// Get the first byte  
			Int32 tolow = (colorref);
			clr.R = (byte)(tolow & 255);

			// Get the second byte 
			tolow >>= 8;
			clr.G = (byte)(tolow & 255);

			// Get third byte 
			tolow >>= 8;
			clr.B = (byte)(tolow & 255);

			return clr;
		}
	} // class Converters
} // namespace BriteMex.Plugin.Aud.UI.Emf2Xaml
