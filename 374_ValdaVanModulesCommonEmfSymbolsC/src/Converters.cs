/*
 * Small helpers for reading EMF data: one turns a NUL-terminated char buffer into a string, and
 * one unpacks a GDI COLORREF into an opaque WPF Color.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public static class Converters
	{
		public static string xString(this Char[] cstr)
		{
			StringBuilder sb = new StringBuilder("");
			foreach (Char c in cstr)
			{
				// Stops at the first NUL; a buffer with no NUL is returned whole.
				if (c == '\0')
					break;
				sb.Append(c);
			}
			return sb.ToString();
		}
		public static string ReadCharsToString(this BinaryReader binReader, int nChars)
		{
			return binReader.ReadChars(nChars).xString();
		}

		public static Color IntToColor(int colorref)
		{
			Color color = new Color();
			color.A = (byte)255;
			// Red is the low byte: 0x00FF8000 gives R 0x00, G 0x80, B 0xFF. The top byte is
			// ignored and alpha is always 255.
			int i = colorref;
			color.R = (byte)(i & 0xFF);
			i >>= 8;
			color.G = (byte)(i & 0xFF);
			i >>= 8;
			color.B = (byte)(i & 0xFF);
			return color;
		}
	}
}
