/*
 * Defines the serializable types for compliance readings: a pair of units, a pair of short values,
 * a point that joins a pressure to a value pair, and a curve of such points with its unit. Each
 * short field starts at -32767 and each unit at Undefined. These starting values are also the
 * XmlSerializer DefaultValue, so unset attributes are left out of the XML, and they are the marker
 * each IsValid compares against. Containers call the IsValid of their parts, so a compliance
 * counts as set as soon as any one of its four fields is.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Data.Common;

namespace BriteMex.Data.Impedance100 {
	public class TComplUnit: IBaseElement {

		public const TUnit ArgUnit1Default = TUnit.Undefined;
		TUnit argUnit1 = ArgUnit1Default;
		[XmlAttribute][DefaultValue(  ArgUnit1Default)]
		public TUnit          ArgUnit1{
            get {return argUnit1;}
            set {      argUnit1 = value;}
        }  // TUnit

		public const TUnit ArgUnit2Default = TUnit.Undefined;
		TUnit argUnit2 = ArgUnit2Default;
		[XmlAttribute][DefaultValue(  ArgUnit2Default)]
		public TUnit          ArgUnit2{
            get {return argUnit2;}
            set {      argUnit2 = value;}
        }  // TUnit

		/// <summary>
		/// True when either unit differs from Undefined: ArgUnit1 set with ArgUnit2 still Undefined
		/// already returns true.
		/// </summary>
		public bool IsValid() {
			if (argUnit1 != ArgUnit1Default) return true;
			if (argUnit2 != ArgUnit2Default) return true;
			return false;
		}
	} // TComplUnit



	public class TComplVal: IBaseElement {

		public const short ArgCompl1Default					= -32767;
		short argCompl1 = ArgCompl1Default;
		[XmlAttribute][DefaultValue(  ArgCompl1Default)]
		public short      ArgCompl1							{get { return argCompl1;}		set { argCompl1 = value;}}

		public const short ArgCompl2Default					= -32767;
		short argCompl2 = ArgCompl2Default;
		[XmlAttribute][DefaultValue(  ArgCompl2Default)]
		public short      ArgCompl2							{get { return argCompl2;}		set { argCompl2 = value;}}
		
		public bool IsValid() {
			if (argCompl1 != ArgCompl1Default) return true;
			if (argCompl2 != ArgCompl2Default) return true;
			return false;
		}
	} // TComplVal



	public class TCompliance: IBaseElement {

		TComplVal complVal = new TComplVal();
        public  TComplVal ComplVal      {
            get {return complVal;}
            set {      complVal = value;}
        }  // TComplVal

        TComplUnit complUnit = new TComplUnit();
        public  TComplUnit ComplUnit      {
            get {return complUnit;}
            set {      complUnit = value;}
        }  // TComplUnit
        
        public bool IsValid() {
			if (complVal.IsValid())  return true;
			if (complUnit.IsValid()) return true;
			return false;
        }
	} // TCompliance



	// ##@@Y: 1.0010
	[System.Diagnostics.DebuggerDisplay("{DebugString}")]
	public class TComplPoint: IBaseElement {
		
		public const short PressureDefault = -32767;
		short pressure = PressureDefault;
		[XmlAttribute][DefaultValue(  PressureDefault)]
		public short      Pressure          {get{ return pressure;}           set{pressure=value;}}

		TComplVal compliance = new TComplVal();
        public  TComplVal Compliance      {
            get {return compliance;}
            set {      compliance = value;}
        }  // TComplVal
	
		/// <summary>
		/// Only the pressure decides here: a point whose compliance pair is filled but whose
		/// pressure is still -32767 counts as invalid.
		/// </summary>
		public bool IsValid() {
			return pressure != PressureDefault;
		}

		// #@@T: 1.00700.01
		public string DebugString {
            get  { return $"Pressure: {Pressure}. Real: {Compliance.ArgCompl1}. Imag: {Compliance.ArgCompl2}"; }
        }
	} // TComplPoint



	/// <summary>
	/// GetSize reports 250 to the ArrayOf base as the size of this curve's point array.
	/// </summary>
	public class TComplPoint250: ArrayOf<TComplPoint> {
		protected override int GetSize () {return 250;}
	} // TComplPoint250


	
	public class TComplCrv: IBaseElement {

		TComplPoint250 complPoint = new TComplPoint250();
        public  TComplPoint250 ComplPoint      {
            get {return complPoint;}
            set {      complPoint = value;}
        }  // TComplPoint250

        TComplUnit complUnit = new TComplUnit();
        public  TComplUnit ComplUnit      {
            get {return complUnit;}
            set {      complUnit = value;}
        }  // TComplUnit

		/// <summary>
		/// Needs both at least one point and at least one unit set, so an empty point list fails
		/// even when the units are set.
		/// </summary>
		public bool IsValid() {
			return complPoint.Count > 0 && complUnit.IsValid();
		}
	} // TComplCrv
}
