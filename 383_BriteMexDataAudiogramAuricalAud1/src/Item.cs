using System;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8
{
	/// <summary> 
	///   Class used to write data in the Item tags
	/// </summary>
	public class Item {
		/// <summary>
		/// Index gives the position this value takes in the target native array.
		/// </summary>
		private int index;

		[XmlAttribute()]
		public int Index {
			get { return index; }
			set { index = value; }
		}

		/// <summary>
		/// This Value is narrowed to short or byte on conversion, so any value out of range wraps
		/// around.
		/// </summary>
		private int value;

		[XmlAttribute()]
		public int Value {
			get { return this.value; }
			set { this.value = value; }
		}
	}
}
