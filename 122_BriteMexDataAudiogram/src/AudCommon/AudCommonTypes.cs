/*
 * Defines the point records that make up audiogram curves. Each one starts its numeric fields at
 * -32767, and the properties that carry DefaultValue declare that same value, so XmlSerializer
 * leaves them out while they still hold it.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.AudCommon {
	public class TDLFPoint : BasePoint {
		public short ModSize { get; set; }
		/// <summary>
		/// Unlike the other points, ModSize and Status here carry no DefaultValue attribute, so
		/// XmlSerializer writes them even at their -32767 and ps_NoStatus starting values.
		/// </summary>
		public TDLFPoint() { ModSize = -32767; Status = TPointStatus.ps_NoStatus; }
		public TPointStatus Status { get; set; }
	}

	public class TDLIPoint : BasePoint {
		[DefaultValue((short)(-32767))]
		public short ModSize { get; set; }
		public TDLIPoint() { Status = TPointStatus.ps_NoStatus; ModSize = -32767; }
		[DefaultValue(TPointStatus.ps_NoStatus)]
		public TPointStatus Status { get; set; }
	}

	public class TSiSiPoint : BasePoint {
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
		public short ModSize { get; set; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
		public short NOFHits { get; set; }
		public TSiSiPoint() { NOFIncrements = -32767; NOFHits = -32767; ModSize = -32767; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
		public short NOFIncrements { get; set; }
	}

	public class TDecayPoint : BasePoint {
		[DefaultValue((short)(-32767))]
		public short StartTimeSec { get; set; }
		public TDecayPoint() { EndTimeSec = -32767; StartTimeSec = -32767; }
		[DefaultValue((short)(-32767))]
		public short EndTimeSec { get; set; }
	}
	
	public class TSpeechPoint : IBaseElement {
		public TSpeechPoint() {Words = -32767; ScorePct = -32767; Intensity2 = -32767; Intensity1 = -32767;}
        /// <summary>
        /// Each int is narrowed with a plain cast; in an unchecked context, out-of-range input
        /// wraps, so 40000 becomes -25536.
        /// </summary>
        public TSpeechPoint(int intensity1, int intensity2, int scorePct, int words) {
			Intensity1 = (short)intensity1;
			Intensity2 = (short)intensity2;
			ScorePct = (short)scorePct;
			Words = (short)words;
		}
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
        public short Intensity1 { get; set; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
        public short Intensity2 { get; set; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
        public short ScorePct { get; set; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
        public short Words { get; set; }
		/// <summary>
		/// Only the two intensities decide validity: a point with Intensity1 = -32767 and
		/// Intensity2 = 55 is valid, and ScorePct and Words are never consulted.
		/// </summary>
		public bool IsValid() { if (Intensity1 != -32767) return true; if (Intensity2 != -32767) return true; return false; }
    }
}
