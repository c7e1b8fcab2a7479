using System;
using System.Xml.Serialization;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8
{
	/// <summary>
	/// Class representing private data for the Tf test used by Aurical Audiometers.
	/// </summary>
	public  class TuningForktest {
		private char weber;

		/// <summary> 
		///   Xml Serialization of simpleweber field.
		/// </summary>
		[XmlAttribute]
		public char Weber {
			get { return weber; }
			set { weber = value; }
		}

		private char rinneRight;

		/// <summary> 
		///   Xml Serialization of rinneRight field.
		/// </summary>
		[XmlAttribute]
		public char RinneRight {
			get { return rinneRight; }
			set { rinneRight = value; }
		}

		private char rinneLeft;

		/// <summary> 
		///   Xml Serialization of rinneLeft field.
		/// </summary>
		[XmlAttribute]
		public char RinneLeft {
			get { return rinneLeft; }
			set { rinneLeft = value; }
		}
		public static explicit operator Byte[](TuningForktest xmlVersion) 
		{
			// The byte order must match the positions that SimpleWeber, RinneRight and RinneLeft
			// read. Each char is cut to its low byte.
			return new byte[] {(byte)xmlVersion.Weber, (byte)xmlVersion.RinneRight, (byte)xmlVersion.RinneLeft};
		}
	}
}
