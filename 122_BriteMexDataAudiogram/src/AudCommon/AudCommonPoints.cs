using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Audiogram.AudCommon {
	/// <summary>
	/// The two channels of a point, 8 bytes in the binary records (see Size); -32767 marks a value
	/// that was not measured.
	/// </summary>
	[XmlType(Namespace = AudDefines.NameSpace)]
	public abstract class BasePoint : IBaseElement {
		protected BasePoint() { Freq1 = -32767; Freq2 = -32767; Intensity1 = -32767; Intensity2 = -32767; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
		public short Freq1 { get; set; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
		public short Freq2 { get; set; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
		public short Intensity1 { get; set; }
		[XmlAttribute]
		[DefaultValue((short)(-32767))]
		public short Intensity2 { get; set; }
		/// <summary>
		/// As for TSpeechPoint: a point is valid when either intensity is set.
		/// </summary>
		public bool IsValid() { return Intensity1 != -32767 || Intensity2 != -32767; }
	}

	[XmlType(Namespace = AudDefines.NameSpace)]
	public class TTonePoint : BasePoint {
		public TTonePoint() { Status = TPointStatus.ps_NoStatus; }
		[XmlAttribute]
		[DefaultValue(TPointStatus.ps_NoStatus)]
		public TPointStatus Status { get; set; }
	}

	public class TTonePoint24 : ArrayOf<TTonePoint> { protected override int GetSize() { return 24; } }
	public class TTonePoint192 : ArrayOf<TTonePoint> { protected override int GetSize() { return 192; } }
	public class TDLIPoint24 : ArrayOf<TDLIPoint> { protected override int GetSize() { return 24; } }
	public class TDLFPoint24 : ArrayOf<TDLFPoint> { protected override int GetSize() { return 24; } }
	public class TSiSiPoint24 : ArrayOf<TSiSiPoint> { protected override int GetSize() { return 24; } }
	public class TDecayPoint50 : ArrayOf<TDecayPoint> { protected override int GetSize() { return 50; } }
	public class TSpeechPoint24 : ArrayOf<TSpeechPoint> { protected override int GetSize() { return 24; } }
	public class TSpeechPoint1 : ArrayOf<TSpeechPoint> { protected override int GetSize() { return 1; } }

	/// <summary>
	/// Display texts from the enum's own resources, keyed by member name.
	/// </summary>
	public class AudCommon_EnumTypeConverter : EnumTypeConverter {
		public AudCommon_EnumTypeConverter() : base(null) { }
	}

	public class TTransType_EnumTypeConverter : AudCommon_EnumTypeConverter { }
}

namespace BriteMex.Data.Audiogram.AudCommon {
	/// <summary>
	/// A standard value is one the enum declares below 1024; values from 1024 up are this
	/// program's extensions, which the standard records do not hold.
	/// </summary>
	public static class VerifyStandardValue {
		public static bool IsStandard<T>(this T value) where T : struct {
			return System.Enum.IsDefined(typeof(T), value) && System.Convert.ToInt32(value) < 1024;
		}
	}
}

namespace BriteMex.Data.Audiogram.AudCommon {
	/// <summary>
	/// The frequencies each ear's two tone averages are taken over (8 bytes in the records).
	/// </summary>
	public class TToneAvgCalcValues {
		[XmlAttribute]
		[DefaultValue(TToneAvg.pta_None)]
		public TToneAvg LeftEar1 { get; set; }
		[XmlAttribute]
		[DefaultValue(TToneAvg.pta_None)]
		public TToneAvg LeftEar2 { get; set; }
		[XmlAttribute]
		[DefaultValue(TToneAvg.pta_None)]
		public TToneAvg RightEar1 { get; set; }
		[XmlAttribute]
		[DefaultValue(TToneAvg.pta_None)]
		public TToneAvg RightEar2 { get; set; }
	}
}
