/*
 * Extends the HIT 200 session into format 200_1 under its own XML namespace. It adds telecoil,
 * reference-gain, front-to-back, test-box, coupler, battery and hearing-instrument fields.
 * FromFormat200_X builds a new 200_1 session from any 200-family session through Initialize.
 * Initialize copies all members when the source is already 200_1; otherwise it copies the base
 * members and resets the fields the older format lacks.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using NorsaVel.BinarySerializer;


namespace BriteMex.Data.RemHit.Hit200_1
{
	#region definitions

	// typedefs
	public class Int16_3 : ArrayOfInt16
	{
		/// <summary>
		/// Fixed three-entry Int16 array, used for SpaFrequencies.
		/// </summary>
		protected override int GetSize()	{ return 3; }
	}

	[XmlType(Namespace = nameSpace), XmlRoot(Namespace = nameSpace)]
	public class HitSession : Hit200.HitSession
	{
		public const string nameSpace = @"urn:schemas-jaldera-com:hit200_1";
		const short shortDefault = -32767;

		public new  TIOMeasPoint TelecoilMasl { get { return telecoilMasl;  } set {  telecoilMasl = value;  } }
		public new Hit200.TRefTestGain RefTestGain { get { return refTestGain; } set { refTestGain = value; } }
		public bool ShouldSerializeRefTestGain() { return refTestGain.IsValid(); }

		public THitStandard HitStandard	 { get { return hitStandard; } set { hitStandard = value; } }
		public  Int16_3 SpaFrequencies	{ get { return spaFrequencies; } set { spaFrequencies = value; } }

		public new Hit200.TFreqMeas2 FrontToBackFront	  { get { return frontToBackFront; } set {  frontToBackFront = value;  } }
		public bool ShouldSerializeFrontToBackFront() { return frontToBackFront.IsValid(); }
		public new Hit200.TFreqMeas2 FrontToBackBack	 { get { return frontToBackBack; } set {  frontToBackBack = value; } }
		public bool ShouldSerializeFrontToBackBack() { return frontToBackBack.IsValid(); }

		/// <summary>
		/// The default is the -32767 sentinel cast to short, matching the field initializers below.
		/// </summary>
		[DefaultValue((short) shortDefault)]
		public  int HitBoxSerialNumber	 { get { return hitBoxSerialNumber; } set {  hitBoxSerialNumber = value;  } }
		[DefaultValue((short) shortDefault)]
		public int HitBoxCouplerMicSerialNumber	  { get { return hitBoxCouplerMicSerialNumber; } set { hitBoxCouplerMicSerialNumber = value; } }

		[DefaultValue(TCouplerType._2cc)]
		public TCouplerType CouplerType	 { get { return couplerType; } set {  couplerType = value; } }

		[DefaultValue(TBattPill.none)]
		public  TBattPill BatteryPill	{ get {  return batteryPill; } set { batteryPill = value;} }
		[DefaultValue(TBattType._10AA312V12V)]
		public  TBattType BatteryType	 { get { return batteryType; } set {  batteryType = value; } }

		/// <summary>
		/// ConstantString gives this string a length of 41 and the ANSI character set;
		/// HiDataSerialNo below uses 21.
		/// </summary>
		[ConstantString(41, System.Runtime.InteropServices.CharSet.Ansi)]
		public string HiDataTypeName { get; set;}

		[ConstantString(21, System.Runtime.InteropServices.CharSet.Ansi)]
		public  string HiDataSerialNo	 { get; set; }

		[DefaultValue(0)]
		public int DirectionalityAdaptation { get; set; }



		/// <summary>
		/// Always returns a new object, even when format200 is already a 200_1 session.
		/// </summary>
		public static HitSession FromFormat200_X(Hit200.HitSession format200)
		{
			HitSession format200_1 = new HitSession();
			format200_1.Initialize(format200);
			return format200_1;
		}

		protected internal override void Initialize(Hit200.HitSession format200)
		{
			// Because the method is virtual, a 200_1 session passed in as a plain 200 session
			// still gets its newer fields copied here.
			if (format200 is HitSession)
				Helper.CopyElements(this, format200, typeof(HitSession));
			else
			{
				// An older source has no 200_1 fields, so HitStandard becomes NoInit and the two
				// strings become empty instead of staying null.
				base.Initialize(format200);
				hitStandard = THitStandard.NoInit;
				HiDataTypeName = "";
				HiDataSerialNo = "";
			}
		}

		/// <summary>
		/// Overload chosen when the argument is statically typed as 200_1; copies the same member
		/// list without the type test.
		/// </summary>
		protected internal void Initialize(Hit200_1.HitSession format200_1)
		{
			Helper.CopyElements(this, format200_1, typeof(HitSession));
		}


		private THitStandard hitStandard;
		TIOMeasPoint telecoilMasl = new TIOMeasPoint();

		private Hit200.TRefTestGain refTestGain = new Hit200.TRefTestGain();
		private Int16_3 spaFrequencies = new Int16_3();
		private Hit200.TFreqMeas2 frontToBackFront = new Hit200.TFreqMeas2();
		private Hit200.TFreqMeas2 frontToBackBack = new Hit200.TFreqMeas2();
		/// <summary>
		/// Serial numbers start at the -32767 sentinel.
		/// </summary>
		private int hitBoxSerialNumber = shortDefault;
		private int hitBoxCouplerMicSerialNumber = shortDefault;
		private TCouplerType couplerType = TCouplerType._2cc;
		private TBattPill batteryPill = TBattPill.none;
		private TBattType batteryType = TBattType._10AA312V12V;
	}

	#endregion
}
