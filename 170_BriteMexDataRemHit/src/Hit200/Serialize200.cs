/*
 * Models one HIT 200 session as a tree of measurement objects for XmlSerializer and the binary
 * serializer. Fixed-size array and curve types set each collection's length through GetSize. The
 * point types replace out-of-range readings with the sentinel -32767, and IsValid at each level
 * decides whether real data is present. HitSession pairs each block with a ShouldSerialize method,
 * so XmlSerializer writes only blocks whose IsValid returns true. DefaultValue attributes keep
 * sentinel-valued attributes out of the XML. Initialize copies another session's members into this
 * one and is the hook that later formats override.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.RemHit.Hit200
{
	#region definitions

	// typedefs
	public class TBatMeasPoint169 : CurveOf<TBatMeasPoint>
	{
		/// <summary>
		/// Reports 169 as this curve's size to CurveOf.
		/// </summary>
		protected override int GetSize() { return 169; }
	}

	public class TARMeasPoint256 : CurveOf<TARMeasPoint>
	{
		protected override int GetSize() { return 256; }
	}

	/// <summary>
	/// Two-element arrays like this one are used throughout HitSession; this element type comes
	/// from the RemHit200 namespace, not Hit200.
	/// </summary>
	public class TFreqMeas2 : ArrayOf<RemHit200.TFreqMeas>
	{
		protected override int GetSize() { return 2; }
	}

	public class TBatMeas2 : ArrayOf<TBatMeas>
	{
		protected override int GetSize() { return 2; }
	}

	public class TTHDDistMeas2 : ArrayOf<RemHit200.TTHDDistMeas>
	{
		protected override int GetSize() { return 2; }
	}
	public class TTIMDistMeas2 : ArrayOf<RemHit200.TTIMDistMeas>
	{
		protected override int GetSize() { return 2; }
	}
	public class TIOMeas2 : ArrayOf<RemHit200.TIOMeas>
	{
		protected override int GetSize() { return 2; }
	}

	public class TEinMeas2 : ArrayOf<TEinMeas>
	{
		protected override int GetSize() { return 2; }
	}

	/// <summary>
	/// Four entries, unlike the two-entry arrays above.
	/// </summary>
	public class TARMeas4 : ArrayOf<TARMeas>
	{
		protected override int GetSize() { return 4; }
	}

	// result structs
	public class TBatMeasPoint : IBaseElement
	{
		/// <summary>
		/// Sentinel meaning no reading; it is also the DefaultValue, so XmlSerializer omits an
		/// attribute that holds it.
		/// </summary>
		const short shortDefault = -32767;

		[DefaultValue(shortDefault)]		// will not be serialized if this value set
		[XmlAttribute]
		public short Freq
		{
			get {	return freq;	}
			set
			{
				// Zero and negative frequencies are stored as the sentinel, e.g. Freq = 0 reads
				// back as -32767 and makes IsValid false.
				if (value <= 0)
					freq = shortDefault;
				else
					freq = value;
			}
		}

		[DefaultValue(shortDefault)]
		[XmlAttribute]
		public short Current
		{
			get { return current; }
			set
			{
				// Accepts 0 to 32000 inclusive, while 32001 or -1 become the sentinel; with the
				// hundredths-of-a-mA unit shown in ToString, 32000 is 320 mA.
				if (value < 0 || value > 32000)
					current = shortDefault;
				else
					current = value;
			}
		}

		public bool IsValid()
        {
			// A point counts only when both readings passed the setters' range checks.
			return Freq != shortDefault && Current != shortDefault;
        }

		public override string ToString()
		{
			return string.Format("Freq [Hz] = {0}, Current [1/100mA] = {1}", freq, current);
		}

		// members
		short freq = shortDefault;
		short current = shortDefault;
	}

	public class TBatMeas :  TRHBase, IBaseElement
	{
		public TBatMeasPoint169 BatCrv { get { return batCrv; } set {  batCrv = value;} }
		/// <summary>
		/// XmlSerializer finds this by its name and skips BatCrv when the curve holds no points.
		/// </summary>
		public bool ShouldSerializeBatCrv() { return 0 < BatCrv.Count;  }
		public override bool IsValid()
		{
			// Needs both the base check and at least one point, so an empty curve makes the whole
			// battery measurement invalid.
			return base.IsValid() && 0 < BatCrv.Count;
		}
		// members;
		TBatMeasPoint169 batCrv = new TBatMeasPoint169();
	}

	public class TARMeasPoint : IBaseElement
	{
		const short shortDefault = -32767;

		[DefaultValue(shortDefault)]
		[XmlAttribute]
		public short Output 
		{
			get { return output; }
			set
			{
				// Accepts -500 to +2500 inclusive; anything outside that becomes the sentinel.
				if (value < -500 || value > +2500)
					output = shortDefault;
				else
					output = value;
			}
		}


		public bool IsValid()
		{
			return output != shortDefault;
		}

		short output = shortDefault;
	}

	public class TARCurve : IBaseElement
	{
		const short shortDefault = -32767;

		public TARMeasPoint256 Curve { get { return curve; } set { curve = value; } }
		public bool ShouldSerializeARCurve() {  return 0 < curve.Count; }
		/// <summary>
		/// Result maps zero and negative values to the sentinel, while Resolution and Predelay
		/// store whatever they are given.
		/// </summary>
		[DefaultValue(shortDefault)]
		public short Result	 { get { return result; } set { result = value <= 0 ? shortDefault : value; } }
		[DefaultValue(shortDefault)]
		public short Resolution	 { get { return resolution; } set { resolution = value; } }
		[DefaultValue(shortDefault)]
		public short Predelay	 { get { return predelay; } set { predelay = value; } }

		public bool IsValid()
		{
			// Validity depends only on the curve having points; Result, Resolution and Predelay
			// are not checked.
			return 0 < curve.Count;
		}

		// members
		TARMeasPoint256 curve = new TARMeasPoint256();
		short result = shortDefault;
		short resolution = shortDefault;
		short predelay = shortDefault;
	}

	public class TARMeas : TRHBase, IBaseElement
	{
		const short shortDefault = -32767;

		[DefaultValue(shortDefault)]
		[XmlAttribute]
		public short LevelStep { 
			get { return levelStep; } 
			set {
				// Same -500 to +2500 window as TARMeasPoint.Output.
				if(value < -500 || value > +2500)
					levelStep = shortDefault;
				else
				levelStep = value;
			} 
		}

		public TARCurve AttackCrv	 { get { return attackCrv; } set {  attackCrv=value; } }

		public TARCurve ReleaseCrv { get { return releaseCrv; } set {  releaseCrv=value; } }


		public override bool IsValid()
		{
			// Valid when at least one curve has a Result. Because Result's setter turns values <=
			// 0 into the sentinel, AttackCrv.Result = 0 with ReleaseCrv.Result = 12 still passes
			// through the release curve.
			return base.IsValid() && (AttackCrv.Result != shortDefault || ReleaseCrv.Result != shortDefault);
        }


		// members
		short levelStep = shortDefault;
		TARCurve attackCrv = new TARCurve();
		TARCurve releaseCrv = new TARCurve();

	}


	public class TEinMeas : TRHBase, IBaseElement
	{
		const short shortDefault = -32767;

		public RemHit200.TFreqMeasPoint169 EinCrv	
		{ 
			get { return einCrv; } 
			set {  einCrv = value; } 
		}
		public bool ShouldSerializeEinCrv() { return 0 < einCrv.Count;  }

		[DefaultValue(shortDefault)]
		[XmlAttribute]
		public short EinRms { 
			get { return einRms; }
			// Stored unchecked, so any value other than -32767, including 0, makes IsValid accept
			// the measurement.
			set { einRms = value; }
		}

		const short einRmsDefault = shortDefault;

		public override bool IsValid()
		{
			// Either a non-empty noise curve or an RMS value is enough.
			return base.IsValid() 
				&& (0 < einCrv.Count || einRms != einRmsDefault);
		}


		// members
		RemHit200.TFreqMeasPoint169 einCrv = new RemHit200.TFreqMeasPoint169();
		short einRms = einRmsDefault;


	}


	public class TRefTestGain : TRHBase, IBaseElement
	{
		const short shortDefault = -32767;

		public TFreqMeasPoint RefTestGain	 { get { return refTestGain; } set {  refTestGain=value;} }
		public bool ShouldSerializeRefTestGain() { return IsValid(); }

		public override bool IsValid()
		{
			// Looks only at the wrapped point: valid when its input or output differs from the
			// sentinel, without calling base.IsValid.
			return refTestGain.Input != shortDefault || refTestGain.Output != shortDefault;
		}

		// member
		RemHit200.TFreqMeasPoint refTestGain = new RemHit200.TFreqMeasPoint();
	}

	[XmlType(Namespace = nameSpace), XmlRoot(Namespace = nameSpace)]
	 [Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	public class HitSession
	{
		public const int BINARYSIZE = 26368;
		public const string nameSpace = @"urn:schemas-jaldera-com:hit200";

		// binary block
		public TFreqMeas2 SPL90	{ get { return spl90; } set {  spl90=value;} }
		/// <summary>
		/// Each ShouldSerialize method below hides its block from XML when that array's IsValid
		/// returns false.
		/// </summary>
		public bool ShouldSerializeSPL90() { return spl90.IsValid(); }
		public TFreqMeas2 FullOnGain { get { return fullOnGain; } set {  fullOnGain = value;} }
		public bool ShouldSerializeFullOnGain() { return fullOnGain.IsValid(); }
		public TFreqMeas2 FreqResp	  { get { return freqResp; } set {  freqResp=value; } }
		public bool ShouldSerializeFreqResp() { return freqResp.IsValid(); }
		public TBatMeas2 Battery { get { return battery; } set { battery = value; } }
		public bool ShouldSerializeBattery() { return battery.IsValid(); }
		public TTHDDistMeas2 HarmDistortion { get { return harmDistortion; } set {  harmDistortion=value;} }
		public bool ShouldSerializeHarmDistortion() { return harmDistortion.IsValid(); }
		public TTIMDistMeas2 InterDistortion { get { return interDistortion; } set {  interDistortion=value;} }
		public bool ShouldSerializeInterDistortion() { return interDistortion.IsValid(); }
		public TEinMeas2 EquivInputNoise { get { return equivInputNoise; } set {  equivInputNoise=value; } }
		public bool ShouldSerializeEquivInputNoise() { return equivInputNoise.IsValid(); }
		public TIOMeas2 IOMeas { get { return ioMeas; } set {  ioMeas=value;} }
		public bool ShouldSerializeIOMeas() { return ioMeas.IsValid(); }
		public TARMeas4 AttackRecover	{ get {  return attackRecover; } set {  attackRecover=value; } }
		public bool ShouldSerializeAttackRecover() { return attackRecover.IsValid(); }
		public TFreqMeas2 InductionCoil { get { return inductionCoil; } set { inductionCoil = value; } }
		public bool ShouldSerializeInductionCoil() { return inductionCoil.IsValid(); }


		/// <summary>
		/// Copies the members of format200 into this instance, using HitSession's member list; it
		/// is virtual so newer formats can replace this copy with their own.
		/// </summary>
		protected internal virtual void Initialize(HitSession format200)
		{
			Helper.CopyElements(this, format200, typeof(HitSession));
		}

		// the actual obligatory binary members
		TFreqMeas2 spl90 = new TFreqMeas2();
		/// <summary>
		/// Every block starts as a new empty array, so the ShouldSerialize methods and IsValid
		/// calls above always have an object on a fresh session.
		/// </summary>
		TFreqMeas2 fullOnGain = new TFreqMeas2();
		TFreqMeas2 freqResp = new TFreqMeas2();
		TBatMeas2 battery = new TBatMeas2();
		TTHDDistMeas2 harmDistortion = new TTHDDistMeas2();
		TTIMDistMeas2 interDistortion = new TTIMDistMeas2();
		TEinMeas2 equivInputNoise = new TEinMeas2();
		TIOMeas2 ioMeas = new TIOMeas2();
		TARMeas4 attackRecover = new TARMeas4();
		TFreqMeas2 inductionCoil = new TFreqMeas2();

	}

	#endregion
}
