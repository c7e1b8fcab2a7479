/*
 * Defines the tympanometry test record: a gradient (a value pair plus one unit), the measurement
 * conditions, and an abstract base holding the curve, peak compliance, canal volume, gradient,
 * pressure, resonance frequency and result. Every member of the base has a ShouldSerialize method
 * that returns the abstract IsValid, so XmlSerializer writes either all of them or none. TTympTest
 * ties that decision to its measurement conditions alone. Scalar fields start at -32767 or at an
 * Undefined value, which is also their DefaultValue.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

using BriteMex.Data.Common;

namespace BriteMex.Data.Impedance100 {
	public class TGradient: IBaseElement {
	
		TComplVal gradientVal = new TComplVal();
		public TComplVal GradientVal  {
            get {return gradientVal;}
            set {      gradientVal = value;}
        }  // TComplVal

		public const TUnit	GradientValDefault					= TUnit.Undefined;
		TUnit gradientUnit = GradientValDefault;
		[XmlAttribute][DefaultValue(  GradientValDefault)]
		public TUnit		GradientUnit						{get { return gradientUnit;}		set { gradientUnit = value;}}

		/// <summary>
		/// Unlike TCompliance, both parts must be set: a value pair with no unit is invalid, and so
		/// is a unit whose two values are both still -32767.
		/// </summary>
		public bool IsValid() {
			return gradientVal.IsValid() && gradientUnit != TUnit.Undefined;
		}
		
	} // TGradient
	
	
	
	// ##@@Y: 1.00060000
	public class TTyMeasCond: IBaseElement {
		public const Int16 SweepSpeedDefault = -32767;
		Int16 sweepSpeed = SweepSpeedDefault;
		[XmlAttribute][DefaultValue(  SweepSpeedDefault)]
		public Int16	SweepSpeed							{get{return sweepSpeed;}			set{sweepSpeed=value;}}

		public const TRecordMode RecordModeDefault			= TRecordMode.UndefInt;
		TRecordMode recordMode = RecordModeDefault;
		[XmlAttribute][DefaultValue(  RecordModeDefault)]
		public TRecordMode RecordMode                       {get { return recordMode;}		set { recordMode = value;}}

		public const short ProbeFreqDefault				   = -32767;
		short Probefreq = ProbeFreqDefault;
		[XmlAttribute][DefaultValue(  ProbeFreqDefault)]
		public short      ProbeFreq							{get { return Probefreq;}		set { Probefreq = value;}}

		/// <summary>
		/// Virtual so that a derived condition type can widen the check; returns true as soon as
		/// any one of the three fields leaves its default.
		/// </summary>
		public virtual bool IsValid() {
			if (sweepSpeed != SweepSpeedDefault) return true;
			if (recordMode != RecordModeDefault) return true;
			if (Probefreq != ProbeFreqDefault) return true;
			return false;
		}
	} // TTyMeasCond


	// TympTest:
	// ##@@Y: 1.0006
	[XmlType(TypeName="BriteMex.Data.Impedance100.TTympTestBase")]
	public abstract class TTympTestBase: IBaseElement {

		TComplCrv complCrv = new TComplCrv();
		/// <summary>
		/// XmlSerializer calls ShouldSerializeComplCrv before writing ComplCrv, and each sibling
		/// works the same way, so the test's overall IsValid decides every member rather than each
		/// member's own IsValid.
		/// </summary>
		public bool ShouldSerializeComplCrv() { return IsValid(); }
		public TComplCrv ComplCrv  {
            get {return complCrv;}
            set {      complCrv = value;}
        }  // TComplCrv

		TCompliance maxCompl = new TCompliance();
		public bool ShouldSerializeMaxCompl() { return IsValid(); }
		public TCompliance MaxCompl  {
            get {return maxCompl;}
            set {      maxCompl = value;}
        }  // TCompliance

		TCompliance canalVolume = new TCompliance();
		public bool ShouldSerializeCanalVolume() { return IsValid(); }
		public TCompliance CanalVolume  {
            get {return canalVolume;}
            set {      canalVolume = value;}
        }  // TCompliance

        TGradient gradient = new TGradient();
		public bool ShouldSerializeGradient() { return IsValid(); }
		public TGradient Gradient  {
            get {return gradient;}
            set {      gradient = value;}
        }  // TGradient

		public const short PressureDefault = -32767;
		short pressure = PressureDefault;
        public bool ShouldSerializePressure() { return IsValid(); }
		[XmlAttribute][DefaultValue(  PressureDefault)]
		public short Pressure  {
            get {return pressure;}
            set {      pressure = value;}
        }  // i16

		public const short ResFreqDefault					= -32767;
		short resFreq = ResFreqDefault;
		public bool ShouldSerializeResFreq() { return IsValid(); }
		[XmlAttribute][DefaultValue(  ResFreqDefault)]
		public short  ResFreq     {
            get {return resFreq;}
            set {      resFreq = value;}
        }  // i16

		public const TTympResult ResultDefault				= TTympResult.Undefined;
		TTympResult result = ResultDefault;
		public bool ShouldSerializeResult() { return IsValid(); }
		[XmlAttribute][DefaultValue(  ResultDefault)]
		public TTympResult Result  {
            get {return result;}
            set {      result = value;}
        }  // TTympResult

		public abstract bool IsValid();
	} // TTympTestBase



	// For type-0058-Impedance-TympTest.xml
	// Note that TympTest defines as:
	//        <xsd:element name="TympTest">
	//            <xsd:complexType>
	//                <xsd:sequence>
	//                    <xsd:element name="Item1" type="BriteMex.Data.Impedance100.TTympTest" minOccurs="0" maxOccurs="1" />
	[XmlType(TypeName="BriteMex.Data.Impedance100.TTympTest")]
	
	// ##@@Y: 1.0006
	public class TTympTest: TTympTestBase {

		TTyMeasCond measCond = new TTyMeasCond();
		public bool ShouldSerializeMeasCond() { return IsValid(); }
		public TTyMeasCond MeasCond  {
            get {return measCond;}
            set {      measCond = value;}
        }  // TTyMeasCond
        
        /// <summary>
        /// Validity comes only from MeasCond, so a test with a filled curve but default measurement
        /// conditions is written with none of its members, MeasCond included.
        /// </summary>
        public override bool IsValid() {
			return measCond.IsValid();
		}
	} // TTympTest
}
