/*
 * Holds four 16-bit marker values in three forms: public constants, settable instance properties
 * that start from the same numbers, and a static byte array. Setting a property changes only that
 * instance; the constants and the array stay as declared.
 */
using System;

namespace BriteMex.Data.Common
{
	public class XmlStartMarker
	{
		public const Int16 XmlMarker1 = 0x161B;
		public const Int16 XmlMarker2 = 0x161C;
		public const Int16 XmlMarker3 = 0x161D;
		public const Int16 XmlMarker4 = 0x161E;
		public Int16 XmlStartMarker1
		{
			get
			{
				return xmlStartMarker1;
			}
			set
			{ 
				xmlStartMarker1 = value;
			}
		}
		public Int16 XmlStartMarker2
		{
			get
			{
				return xmlStartMarker2;
			}
			set
			{ 
				xmlStartMarker2 = value;
			}
		}
		public Int16 XmlStartMarker3
		{
			get
			{
				return xmlStartMarker3;
			}
			set
			{ 
				xmlStartMarker3 = value;
			}
		}
		public Int16 XmlStartMarker4
		{
			get
			{
				return xmlStartMarker4;
			}
			set
			{ 
				xmlStartMarker4 = value;
			}
		}

		Int16 xmlStartMarker1 = 0x161B;
		Int16 xmlStartMarker2 = 0x161C;
		Int16 xmlStartMarker3 = 0x161D;
		Int16 xmlStartMarker4 = 0x161E;

		/// <summary>
		/// Each constant's two bytes, low byte first: 0x161B becomes 0x1B, 0x16, and so on for the
		/// other three.
		/// </summary>
		static public byte[] xmlMarkerBytes =
				{
					0x1B, 0x16,
					0x1C, 0x16,
					0x1D, 0x16,
					0x1E, 0x16
				};

		public XmlStartMarker()
		{
		}
	}
}
