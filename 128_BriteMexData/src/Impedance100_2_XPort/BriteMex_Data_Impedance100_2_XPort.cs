using System;
using System.ComponentModel;
using BriteMex.Data.Common;
using BriteMex.Data.Impedance100_1;
using BriteMex.Data.Impedance100;

namespace BriteMex.Data.Impedance100_2_XPort
{
	#region Element Data Classes

	/// <summary>
	/// Measuring conditions for a tympanometry test, typed TyMeasCond in XML. It keeps all members
	/// of the Impedance100 condition type and adds a NormRegion.
	/// </summary>
	[System.Xml.Serialization.XmlType(TypeName=@"TyMeasCond")]
	public class TTyMeasCond: BriteMex.Data.Impedance100.TTyMeasCond
	{
		public TNormRegion NormRegion
		{
			get
			{
				return normRegion;
			}
			set
			{
				normRegion = value;
			}
		}

		/// <summary>
		/// Starts as an empty TNormRegion rather than null, so IsValid and the Ext copy methods can
		/// read it on a freshly built instance.
		/// </summary>
		private TNormRegion normRegion = new TNormRegion();
		
		/// <summary>
		/// Returns true as soon as either the inherited members or the NormRegion report valid
		/// data. It is false only when both are invalid.
		/// </summary>
		public override bool IsValid()
		{
			if (base.IsValid())
				return true;
			if (normRegion.IsValid())
				return true;
			return false;
		}

		/// <summary>
		/// Copies only the members of the Impedance100 base type onto the target. NormRegion is not
		/// a member of that type, so it has to go separately through ToNoahExt.
		/// </summary>
		internal static void ToNoah(BriteMex.Data.Impedance100.TTyMeasCond noah, TTyMeasCond xport)
		{
			BriteMex.Data.Common.Helper.CopyElements(noah, xport, typeof(BriteMex.Data.Impedance100.TTyMeasCond));
		}

		/// <summary>
		/// Carries the one member that the base type lacks. The reference is shared, not cloned, so
		/// afterwards both objects point at the same TNormRegion.
		/// </summary>
		internal static void ToNoahExt(TTyMeasCondExt noah, TTyMeasCond xport)
		{
			noah.NormRegion = xport.NormRegion;
		}

		internal static void FromNoah(TTyMeasCond xport, BriteMex.Data.Impedance100.TTyMeasCond noah)
		{
			BriteMex.Data.Common.Helper.CopyElements(xport, noah, typeof(BriteMex.Data.Impedance100.TTyMeasCond));
		}

		/// <summary>
		/// Mirror of ToNoahExt. The xport object takes the same NormRegion reference that noah
		/// holds.
		/// </summary>
		internal static void FromNoahExt(TTyMeasCond xport, TTyMeasCondExt noah)
		{
			xport.NormRegion = noah.NormRegion;
		}
	}

	/// <summary>
	/// Tympanometry test that extends TTympTestBase with TW, its own measuring conditions and
	/// measurement info. Each conversion direction is split into a base-member copy
	/// (ToNoah/FromNoah) and an extension copy (Ext).
	/// </summary>
	public class TTympTest: BriteMex.Data.Impedance100.TTympTestBase
	{
		
		#region public /*internal*/ const Declarations

		
		/// <summary>
		/// TW starts at this value. Through the DefaultValue attribute below, XmlSerializer leaves
		/// the TW attribute out whenever TW still equals it.
		/// </summary>
		public const short TWDefault = -32767;
		#endregion
		
		
		#region private Variable Decalarations

		
		private short _tW = -32767;
		
		private TTyMeasCond _measCond = new TTyMeasCond();
		
		private TMeasInfo _measInfo = new TMeasInfo();

		#endregion

		/// <summary>
		/// Written as an XML attribute. Because of DefaultValue, a TW of -32767 produces no
		/// attribute, and reading a file without it leaves the field at its initial value.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		[System.ComponentModel.DefaultValue(TWDefault)]
		public short TW
		{
			get
			{
				return _tW;
			}
			set
			{
				_tW = value;
			}
		}

		
		/// <summary>
		/// XmlSerializer calls ShouldSerialize{Property} to decide whether to write MeasCond. Here
		/// that depends on the whole test's IsValid, so MeasCond and MeasInfo are written or
		/// skipped together.
		/// </summary>
		public bool ShouldSerializeMeasCond()
		{
			return IsValid();
		}

		
		public TTyMeasCond MeasCond
		{
			get
			{
				return _measCond;
			}
			set
			{
				_measCond = value;
			}
		}

		
		public bool ShouldSerializeMeasInfo()
		{
			return IsValid();
		}

		
		public TMeasInfo MeasInfo
		{
			get
			{
				return _measInfo;
			}
			set
			{
				_measInfo = value;
			}
		}

		/// <summary>
		/// True if either the conditions or the measurement info hold data. TW plays no part here,
		/// so a test whose only change is a TW value counts as invalid and its child elements are
		/// skipped.
		/// </summary>
		public override bool IsValid()
		{
			if (_measCond.IsValid())
				return true;
			if (_measInfo.IsValid())
				return true;
			return false;
		}

		/// <summary>
		/// Copies the TTympTestBase members first, then the nested conditions. The nested copy
		/// works on noah.MeasCond, so that object must already exist on the target.
		/// </summary>
		internal static void ToNoah(BriteMex.Data.Impedance100.TTympTest noah, TTympTest xPort)
		{
			BriteMex.Data.Common.Helper.CopyElements(noah, xPort, typeof(BriteMex.Data.Impedance100.TTympTestBase));
			TTyMeasCond.ToNoah(noah.MeasCond, xPort.MeasCond);
		}

		/// <summary>
		/// Copies TW and MeasInfo, and passes the nested conditions to their own Ext copy so
		/// NormRegion goes across as well.
		/// </summary>
		internal static void ToNoahExt(TTympTestExt noah, TTympTest xPort)
		{
			noah.TW = xPort.TW;
			TTyMeasCond.ToNoahExt(noah.MeasCond, xPort.MeasCond);
			noah.MeasInfo = xPort.MeasInfo;
		}

		internal static void FromNoah(TTympTest xPort, BriteMex.Data.Impedance100.TTympTest noah)
		{
			BriteMex.Data.Common.Helper.CopyElements(xPort, noah, typeof(BriteMex.Data.Impedance100.TTympTestBase));
			TTyMeasCond.FromNoah(xPort.MeasCond, noah.MeasCond);
		}

		internal static void FromNoahExt(TTympTest xPort, TTympTestExt noah)
		{
			xPort.TW = noah.TW;
			TTyMeasCond.FromNoahExt(xPort.MeasCond, noah.MeasCond);
			xPort.MeasInfo = noah.MeasInfo;
		}
	}

	/// <summary>
	/// Acoustic reflex measuring conditions. This class adds timing and level members, each stored
	/// as a short XML attribute, on top of the Impedance100 ImpMeasCond type.
	/// </summary>
	[System.Xml.Serialization.XmlType(TypeName=@"ImpMeasCond")]
	public class TImpMeasCond: BriteMex.Data.Impedance100.TImpMeasCond
	{
		
		#region private /*internal*/ const Declarations

		private const short preTimeDefault = -32767;
		
		private const short stimTimeDefault = -32767;
		
		private const short postTimeDefault = -32767;
		
		private const short startLevelDefault = -32767;
		
		private const short maxLevelDefault = -32767;
		
		private const short incrementLevelDefault = -32767;

		#endregion
		
		
		#region private Variable Decalarations

		/// <summary>
		/// Each short field starts at -32767, the same value as the private constants above. These
		/// properties carry no DefaultValue attribute, so XmlSerializer writes them even when they
		/// are unset.
		/// </summary>
		private short preTime = -32767;
		
		private short stimTime = -32767;
		
		private short postTime = -32767;
		
		/// <summary>
		/// A complex value, so it is serialized as a child element rather than an attribute. It
		/// starts as a new TCompliance so the Ext copies never assign null from a fresh instance.
		/// </summary>
		private TCompliance thresholdDetectionLevel = new TCompliance();
		
		private short startLevel = -32767;
		
		private short maxLevel = -32767;
		
		private short incrementLevel = -32767;

		#endregion
		
		
		[System.Xml.Serialization.XmlAttribute]
		public short PreTime
		{
			get
			{
				return preTime;
			}
			set
			{
				preTime = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public short StimTime
		{
			get
			{
				return stimTime;
			}
			set
			{
				stimTime = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public short PostTime
		{
			get
			{
				return postTime;
			}
			set
			{
				postTime = value;
			}
		}

		public BriteMex.Data.Impedance100.TCompliance ThresholdDetectionLevel
		{
			get
			{
				return thresholdDetectionLevel;
			}
			set
			{
				thresholdDetectionLevel = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public short StartLevel
		{
			get
			{
				return startLevel;
			}
			set
			{
				startLevel = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public short MaxLevel
		{
			get
			{
				return maxLevel;
			}
			set
			{
				maxLevel = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		public short IncrementLevel
		{
			get
			{
				return incrementLevel;
			}
			set
			{
				incrementLevel = value;
			}
		}

		/// <summary>
		/// Base-type members only. The seven members added in this class are moved by ToNoahExt.
		/// </summary>
		internal static void ToNoah(BriteMex.Data.Impedance100.TImpMeasCond noah, TImpMeasCond xport)
		{
			BriteMex.Data.Common.Helper.CopyElements(noah, xport, typeof(BriteMex.Data.Impedance100.TImpMeasCond));
		}

		/// <summary>
		/// Assigns each added member one by one. ThresholdDetectionLevel is a reference, so both
		/// objects end up sharing one TCompliance.
		/// </summary>
		internal static void ToNoahExt(TImpMeasCondExt noah, TImpMeasCond xPort)
		{
			noah.MaxLevel = xPort.MaxLevel;
			noah.PostTime = xPort.PostTime;
			noah.PreTime = xPort.PreTime;
			noah.StartLevel = xPort.StartLevel;
			noah.IncrementLevel = xPort.IncrementLevel;
			noah.StimTime = xPort.StimTime;
			noah.ThresholdDetectionLevel = xPort.ThresholdDetectionLevel;
		}

		internal static void FromNoah(TImpMeasCond xport, BriteMex.Data.Impedance100.TImpMeasCond noah)
		{
			BriteMex.Data.Common.Helper.CopyElements(xport, noah, typeof(BriteMex.Data.Impedance100.TImpMeasCond));
		}

		internal static void FromNoahExt(TImpMeasCond xPort, TImpMeasCondExt noah)
		{
			xPort.MaxLevel = noah.MaxLevel;
			xPort.PostTime = noah.PostTime;
			xPort.PreTime = noah.PreTime;
			xPort.StartLevel = noah.StartLevel;
			xPort.IncrementLevel = noah.IncrementLevel;
			xPort.StimTime = noah.StimTime;
			xPort.ThresholdDetectionLevel = noah.ThresholdDetectionLevel;
		}
	}

	/// <summary>
	/// Reflex test that extends TReflexTestBase with AutoDetected, deflection marks, extended
	/// measuring conditions and measurement info.
	/// </summary>
	public class TReflexTest: BriteMex.Data.Impedance100.TReflexTestBase
	{
		
		#region public /*internal*/ const Declarations

		/// <summary>
		/// AutoDetected starts as True and is omitted from the XML while it stays True.
		/// </summary>
		public const TBool AutoDetectedDefault = TBool.True;
		#endregion
		
		
		#region private Variable Decalarations

		
		private TBool autoDetected = TBool.True;
		
		private TDeflectionMarks marks = new TDeflectionMarks();
		
		
		private TImpMeasCond impMeasCond = new TImpMeasCond();
		
		private TMeasInfo measInfo = new TMeasInfo();
		#endregion

		[System.Xml.Serialization.XmlAttribute]
		[System.ComponentModel.DefaultValue(AutoDetectedDefault)]
		public TBool AutoDetected
		{
			get
			{
				return autoDetected;
			}
			set
			{
				autoDetected = value;
			}
		}

		
		/// <summary>
		/// As in TTympTest, Marks, ImpMeasCond and MeasInfo are all gated by the single IsValid
		/// result.
		/// </summary>
		public bool ShouldSerializeMarks()
		{
			return IsValid();
		}

		
		public TDeflectionMarks Marks
		{
			get
			{
				return marks;
			}
			set
			{
				marks = value;
			}
		}

		
		public bool ShouldSerializeImpMeasCond()
		{
			return IsValid();
		}

		
		/// <summary>
		/// Written as an element qualified with the explicit XML namespace given here, so readers
		/// must use that namespace to find it.
		/// </summary>
		[System.Xml.Serialization.XmlElement(Namespace = @"urn:schemas-jaldera-com:impedance100_2_XPort")]
		public TImpMeasCond ImpMeasCond
		{
			get
			{
				return impMeasCond;
			}
			set
			{
				impMeasCond = value;
			}
		}

		
		public bool ShouldSerializeMeasInfo()
		{
			return IsValid();
		}

		
		public TMeasInfo MeasInfo
		{
			get
			{
				return measInfo;
			}
			set
			{
				measInfo = value;
			}
		}

		/// <summary>
		/// Any AutoDetected value other than True counts as data, as do valid measuring conditions.
		/// Marks and MeasInfo are not consulted.
		/// </summary>
		public override bool IsValid()
		{
			if (autoDetected != TBool.True)
				return true;
			if (ImpMeasCond.IsValid())
				return true;
			return false;
		}

		/// <summary>
		/// Variant of ToNoah that deep-copies the base members. It then runs TReflexCrv.ToNoahConv
		/// on the curve copied into noah, and only after that copies the measuring conditions.
		/// </summary>
		internal static void ToNoahOrg(BriteMex.Data.Impedance100.TReflexTest noah, TReflexTest xPort)
		{
			BriteMex.Data.Common.Helper.DeepCopyElements(noah, xPort, typeof(BriteMex.Data.Impedance100.TReflexTestBase));
			BriteMex.Data.Impedance100.TReflexCrv.ToNoahConv(noah.ReflexCrv);
			TImpMeasCond.ToNoah(noah.ImpMeasCond, xPort.ImpMeasCond);
		}
		
		internal static void ToNoah(BriteMex.Data.Impedance100.TReflexTest noah, TReflexTest xPort)
		{
			BriteMex.Data.Common.Helper.CopyElements(noah, xPort, typeof(BriteMex.Data.Impedance100.TReflexTestBase));
			TImpMeasCond.ToNoah(noah.ImpMeasCond, xPort.ImpMeasCond);
		}

		internal static void ToNoahExt(TReflexTestExt noah, TReflexTest xPort)
		{
			// Converts between the two TBool enums. Only False maps to False; every other value
			// maps to True.
			noah.AutoDetected = xPort.AutoDetected == TBool.False ? BriteMex.Data.Common.TBool.False : BriteMex.Data.Common.TBool.True;
			noah.Marks = xPort.Marks;
			noah.MeasInfo = xPort.MeasInfo;
			TImpMeasCond.ToNoahExt(noah.ImpMeasCond, xPort.ImpMeasCond);
		}

		internal static void FromNoah(TReflexTest xPort, BriteMex.Data.Impedance100.TReflexTest noah)
		{
			BriteMex.Data.Common.Helper.CopyElements(xPort, noah, typeof(BriteMex.Data.Impedance100.TReflexTestBase));
			// Narrows Result after the copy: any value that is neither Unknown nor ImpTRUE becomes
			// ImpFALSE. For example, a third result value arriving from noah is stored here as
			// ImpFALSE.
			if (xPort.Result != BriteMex.Data.Impedance100.TReflexResult.Unknown && xPort.Result != BriteMex.Data.Impedance100.TReflexResult.ImpTRUE)
				xPort.Result = BriteMex.Data.Impedance100.TReflexResult.ImpFALSE;
			TImpMeasCond.FromNoah(xPort.ImpMeasCond, noah.ImpMeasCond);
		}

		internal static void FromNoahExt(TReflexTest xPort, TReflexTestExt noah)
		{
			// Same rule in reverse. Only Common False gives False; anything else gives True.
			xPort.AutoDetected = noah.AutoDetected == BriteMex.Data.Common.TBool.False ? BriteMex.Data.Impedance100_2_XPort.TBool.False : BriteMex.Data.Impedance100_2_XPort.TBool.True;
			xPort.Marks = noah.Marks;
			xPort.MeasInfo = noah.MeasInfo;
			TImpMeasCond.FromNoahExt(xPort.ImpMeasCond, noah.ImpMeasCond);
		}
	}

	/// <summary>
	/// Intact eustachian-tube test that extends TEtfIntactBase with tympanometry measuring
	/// conditions and measurement info.
	/// </summary>
	public class TEtfIntactTest: BriteMex.Data.Impedance100.TEtfIntactBase
	{
		#region private Variable Decalarations

		private TTyMeasCond measCond = new TTyMeasCond();
		
		private TMeasInfo measInfo = new TMeasInfo();
		#endregion
		
		public TTyMeasCond MeasCond
		{
			get
			{
				return measCond;
			}
			set
			{
				measCond = value;
			}
		}

		public TMeasInfo MeasInfo
		{
			get
			{
				return measInfo;
			}
			set
			{
				measInfo = value;
			}
		}

		/// <summary>
		/// True when either the conditions or the info hold data. Unlike the other tests, this
		/// class defines no ShouldSerialize methods, so the serializer does not consult this result
		/// when writing those two children.
		/// </summary>
		public override bool IsValid()
		{
			if (measCond.IsValid())
				return true;
			if (measInfo.IsValid())
				return true;
			return false;
		}
		
		internal static void ToNoah(BriteMex.Data.Impedance100.TEtfIntactTest noah, TEtfIntactTest xPort)
		{
			BriteMex.Data.Common.Helper.CopyElements(noah, xPort, typeof(BriteMex.Data.Impedance100.TEtfIntactBase));
			TTyMeasCond.ToNoah(noah.MeasCond, xPort.MeasCond);
		}

		/// <summary>
		/// Moves only MeasInfo. MeasCond travels through ToNoah, so NormRegion is not carried
		/// across for this test.
		/// </summary>
		internal static void ToNoahExt(TEtfIntactTestExt noah, TEtfIntactTest xPort)
		{
			noah.MeasInfo = xPort.MeasInfo;
		}

		internal static void FromNoah(TEtfIntactTest xPort, BriteMex.Data.Impedance100.TEtfIntactTest noah)
		{
			BriteMex.Data.Common.Helper.CopyElements(xPort, noah, typeof(BriteMex.Data.Impedance100.TEtfIntactBase));
			TTyMeasCond.FromNoah(xPort.MeasCond, noah.MeasCond);
		}

		internal static void FromNoahExt(TEtfIntactTest xPort, TEtfIntactTestExt noah)
		{
			xPort.MeasInfo = noah.MeasInfo;
		}
	}

	/// <summary>
	/// Eustachian-tube performance test built directly on IBaseElement, without an Impedance100
	/// base class. Its conversions therefore copy members by hand and target the Impedance100_1
	/// type.
	/// </summary>
	public class TEtfPerfTest: BriteMex.Data.Common.IBaseElement
	{
		#region public /*internal*/ const Declarations

		public const short TimeBaseDefault = -32767;
		#endregion

		#region private Variable Decalarations
		
		private TPressurePoint200 pressurePoint = new TPressurePoint200();
		
		private short timeBase = -32767;
		
		private TPressurePointNUM_OF_ETFP_RESULTS positiveResults = new TPressurePointNUM_OF_ETFP_RESULTS();
		
		private TPressurePointNUM_OF_ETFP_RESULTS negativeResults = new TPressurePointNUM_OF_ETFP_RESULTS();
		
		private TMeasInfo measInfo = new TMeasInfo();
		/// <summary>
		/// Plain bool, defaulting to false. It has no XmlAttribute, so the serializer writes it as
		/// an element, and the Ext copies convert it to and from Common TBool.
		/// </summary>
		private bool resultsCalculated;
		#endregion
		public TPressurePoint200 PressurePoint
		{
			get
			{
				return pressurePoint;
			}
			set
			{
				pressurePoint = value;
			}
		}

		[System.Xml.Serialization.XmlAttribute]
		[System.ComponentModel.DefaultValue(TimeBaseDefault)]
		public short TimeBase
		{
			get
			{
				return timeBase;
			}
			set
			{
				timeBase = value;
			}
		}

		public bool ResultsCalculated
		{
			get
			{
				return resultsCalculated;
			}
			set
			{
				resultsCalculated = value;
			}
		}

		public TPressurePointNUM_OF_ETFP_RESULTS PositiveResults
		{
			get
			{
				return positiveResults;
			}
			set
			{
				positiveResults = value;
			}
		}

		public TPressurePointNUM_OF_ETFP_RESULTS NegativeResults
		{
			get
			{
				return negativeResults;
			}
			set
			{
				negativeResults = value;
			}
		}
		

		public TMeasInfo MeasInfo
		{
			get
			{
				return measInfo;
			}
			set
			{
				measInfo = value;
			}
		}
		
		/// <summary>
		/// True if any pressure list is non-empty, TimeBase differs from its default, or MeasInfo
		/// is valid. ResultsCalculated is not checked.
		/// </summary>
		public bool IsValid()
		{
			if (pressurePoint.Count > 0)
				return true;
			if (timeBase != TimeBaseDefault)
				return true;
			if (positiveResults.Count > 0)
				return true;
			if (negativeResults.Count > 0)
				return true;
			if (measInfo.IsValid())
				return true;
			return false;
		}
		
		/// <summary>
		/// Maps consecutive PositiveResults pressures onto open/close pairs: OpenPoint[i] takes
		/// entry i and ClosePoint[i] takes entry i+1. For example, i=1 gives
		/// OpenPoint[1]=PositiveResults[1] and ClosePoint[1]=PositiveResults[2]. Entries 0 through
		/// 3 of PositiveResults must exist.
		/// </summary>
		internal static void ToNoah(BriteMex.Data.Impedance100_1.TEtfPerfTest noah, TEtfPerfTest xPort)
		{
			noah.PressurePoint = xPort.PressurePoint;
			noah.TimeBase = xPort.TimeBase;
			noah.OpenPoint[0] = xPort.PositiveResults[0].Pressure;
			noah.ClosePoint[0] = xPort.PositiveResults[1].Pressure;
			noah.OpenPoint[1] = xPort.PositiveResults[1].Pressure;
			noah.ClosePoint[1] = xPort.PositiveResults[2].Pressure;
			noah.OpenPoint[2] = xPort.PositiveResults[2].Pressure;
			noah.ClosePoint[2] = xPort.PositiveResults[3].Pressure;
		}

		internal static void ToNoahExt(TEtfPerfTestExt noah, TEtfPerfTest xPort)
		{
			noah.MeasInfo = xPort.MeasInfo;
			noah.NegativeResults = xPort.NegativeResults;
			noah.PositiveResults = xPort.PositiveResults;
			// The bool becomes Common TBool True or False. Reading back in FromNoahExt gives true
			// only for True.
			noah.ResultsCalculated = xPort.ResultsCalculated ? BriteMex.Data.Common.TBool.True : BriteMex.Data.Common.TBool.False;
		}

		/// <summary>
		/// Writes the pairs back in the same order. Entries 1 and 2 are each assigned twice and
		/// keep the later value, so they end up holding OpenPoint[1] and OpenPoint[2].
		/// </summary>
		internal static void FromNoah(TEtfPerfTest xPort, BriteMex.Data.Impedance100_1.TEtfPerfTest noah)
		{
			xPort.PressurePoint = noah.PressurePoint;
			xPort.TimeBase = noah.TimeBase;
			xPort.PositiveResults[0].Pressure = noah.OpenPoint[0];
			xPort.PositiveResults[1].Pressure = noah.ClosePoint[0];
			xPort.PositiveResults[1].Pressure = noah.OpenPoint[1];
			xPort.PositiveResults[2].Pressure = noah.ClosePoint[1];
			xPort.PositiveResults[2].Pressure = noah.OpenPoint[2];
			xPort.PositiveResults[3].Pressure = noah.ClosePoint[2];
		}

		internal static void FromNoahExt(TEtfPerfTest xPort, TEtfPerfTestExt noah)
		{
			xPort.MeasInfo = noah.MeasInfo;
			xPort.NegativeResults = noah.NegativeResults;
			xPort.PositiveResults = noah.PositiveResults;
			xPort.ResultsCalculated = noah.ResultsCalculated == BriteMex.Data.Common.TBool.True;
		}
	}

	
	#endregion

	#region Array Classes

	
	/// <summary>
	/// Fixed-size array types: GetSize gives the element count for each ArrayOf, which is 3
	/// tympanometry tests here, 40 reflex tests below, and 1 for each eustachian-tube test.
	/// </summary>
	public class TTympTest3: BriteMex.Data.Common.ArrayOf<TTympTest>
	{
		protected override int GetSize()
		{
			return 3;
		}
	}

	
	public class TReflexTestNUM_OF_NOAH_REFLEXES: BriteMex.Data.Common.ArrayOf<TReflexTest>
	{
		protected override int GetSize()
		{
			return 40;
		}
	}

	
	public class TEtfIntactTest1: BriteMex.Data.Common.ArrayOf<TEtfIntactTest>
	{
		protected override int GetSize()
		{
			return 1;
		}
	}

	
	public class TEtfPerfTest1: BriteMex.Data.Common.ArrayOf<TEtfPerfTest>
	{
		protected override int GetSize()
		{
			return 1;
		}
	}


	#endregion
}
