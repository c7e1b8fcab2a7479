/*
 * One point of a dynamic curve, holding a frequency and the low, high, peak and gain-peak values
 * as shorts written as XML attributes.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using BriteMex.Data.Common;
	using System.Xml.Serialization;
	using System.ComponentModel;

	public class TDynamicCurvePoint : IBaseElement
	{
		/// <summary>
		/// Every field starts at -32767, which is also its DefaultValue, so XmlSerializer omits
		/// fields left there; IsValid treats a point as set only when Freq differs from it.
		/// </summary>
		private short freq = -32767;
		[DefaultValue((short)-32767)]
		[XmlAttribute]
		public short Freq
		{
			get { return this.freq; }
			set { this.freq = value; }
		}

		private short low = -32767;
		[DefaultValue((short)-32767)]
		[XmlAttribute]
		public short Low
		{
			get { return this.low; }
			set { this.low = value; }
		}

		private short high = -32767;
		[DefaultValue((short)-32767)]
		[XmlAttribute]
		public short High
		{
			get { return this.high; }
			set { this.high = value; }
		}

		private short peak = -32767;
		[DefaultValue((short)-32767)]
		[XmlAttribute]
		public short Peak
		{
			get { return this.peak; }
			set { this.peak = value; }
		}

		private short gainPeak = -32767;
		[DefaultValue((short)-32767)]
		[XmlAttribute]
		public short GainPeak
		{
			get { return this.gainPeak; }
			set { this.gainPeak = value; }
		}

		public bool IsValid()
		{
			return this.freq != -32767;
		}
	}
}
