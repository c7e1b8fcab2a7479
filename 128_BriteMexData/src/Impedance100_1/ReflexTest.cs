/*
 * Defines extension records that sit beside the public reflex, tympanometry and Etf tests:
 * deflection marks on rising and falling edges, reflex extras, extras for the intact and
 * perforated tests, and fixed-size arrays of each. The ArrayWithMaster classes pair an extension
 * array with the array of public tests it extends, and TImpedanceSession assigns that master
 * through SetMaster. Each IsValid looks only at the fields it names, so members such as Marks or
 * MeasInfo can hold data without making a record valid.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

using BriteMex.Data.Common;
using BriteMex.Data.Impedance100;
 
namespace BriteMex.Data.Impedance100_1 {
	// ##@@Y: 1.0010
	public class TDeflectionMark: IBaseElement {

		public const Int16  TimeDefault  = -32767;
		private Int16       time         =  TimeDefault;
		[XmlAttribute][DefaultValue(  TimeDefault)]
		public Int16        Time         {get { return time;} set { time = value;}}

		/// <summary>
		/// Inside the getter, value names this field. The setter needs this.value because there the
		/// keyword value is the incoming argument.
		/// </summary>
		TComplVal value = new TComplVal();
		public TComplVal Value {  
            get { return value; }
            set { this.value = value; }
        }  // TComplVal

		/// <summary>
		/// Only Time decides, as in TReflexPoint: a mark with a filled value pair but a Time of
		/// -32767 is invalid.
		/// </summary>
		public bool IsValid() {
            return Time != TimeDefault;
        }

		public TDeflectionMark() {}
        	
	} // TDeflectionMark



	// ##@@T: 1.0020
	public class TDeflectionMark5: ArrayOf<TDeflectionMark> {
		/// <summary>
		/// Five marks per edge; TDeflectionMarks holds one such array for rising and one for
		/// falling deflections, sharing a single ComplUnit.
		/// </summary>
		protected override int GetSize () { return 5; }
	} // TDeflectionMark5



	// ##@@Y: 1.0030
	public class TDeflectionMarks { 

		TComplUnit complUnit = new TComplUnit();
        public  TComplUnit ComplUnit        {
            get {return complUnit;}
            set {      complUnit = value;}
        }  // TComplUnit

        TDeflectionMark5 rising = new TDeflectionMark5();
        public  TDeflectionMark5 Rising      {
            get {return rising;}
            set {      rising = value;}
        }  // TDeflectionMark5

        TDeflectionMark5 falling = new TDeflectionMark5();
        public  TDeflectionMark5 Falling      {
            get {return falling;}
            set {      falling = value;}
        }  // TDeflectionMark5

	} // TDeflectionMarks



	// #@@Y: 1.00404	// ##@@Y: 1.00505
	public class TReflexTestExt: IBaseElement {

		public const TBool AutoDetectedDefault = TBool.False;
		private TBool autoDetected = AutoDetectedDefault;
		[XmlAttribute][DefaultValue(  AutoDetectedDefault)]
		public TBool      AutoDetected							{get { return autoDetected;}		set { autoDetected = value;}}

		TDeflectionMarks marks = new TDeflectionMarks();
        public  TDeflectionMarks Marks      {
            get {return marks;}
            set {      marks = value;}
        }  // TDeflectionMarks

        TImpMeasCondExt impMeasCond = new TImpMeasCondExt();
        public  TImpMeasCondExt ImpMeasCond      {
            get {return impMeasCond;}
            set {      impMeasCond = value;}
        }  // TImpMeasCondExt

        TMeasInfo measInfo = new TMeasInfo();
        public  TMeasInfo MeasInfo      {
            get {return measInfo;}
            set {      measInfo = value;}
        }  // TMeasInfo

		/// <summary>
		/// Marks and MeasInfo are not consulted, so an extension that has only deflection marks
		/// filled still reports invalid.
		/// </summary>
		public bool IsValid() {
			if (autoDetected != TBool.False) return true;
			if (ImpMeasCond.IsValid())       return true;
			return false;
		}
	} // TReflexTestExt



	// ##@@Y: 1.0050
	public class TEtfIntactTestExt: IBaseElement {

		TMeasInfo measInfo = new TMeasInfo();
        public  TMeasInfo MeasInfo      {
            get {return measInfo;}
            set {      measInfo = value;}
        }  // TMeasInfo
        
		/// <summary>
		/// Delegates wholly to MeasInfo, which is its only member.
		/// </summary>
		public bool IsValid() {
			return measInfo.IsValid();
		}
	} // TEtfIntactTestExt



	// ##@@T: 1.0060   Array of 6
	public class TPressurePointNUM_OF_ETFP_RESULTS: ArrayOf<TPressurePoint> {
		/// <summary>
		/// Six result points, used for both the positive and the negative side in TEtfPerfTestExt.
		/// </summary>
		protected override int GetSize () { return 6; }
	} // TPressurePointNUM_OF_ETFP_RESULTS



	// ##@@Y: 1.0090	// #@@Y: 1.00907
	public class TEtfPerfTestExt: IBaseElement {

		public const TBool ResultsCalculatedDefault = TBool.False;
		TBool _resultsCalculated = ResultsCalculatedDefault;
		[XmlAttribute][DefaultValue(  ResultsCalculatedDefault)]
		public TBool      ResultsCalculated							{get {return _resultsCalculated;} set {_resultsCalculated = value;}}

		TPressurePointNUM_OF_ETFP_RESULTS _positiveResults = new TPressurePointNUM_OF_ETFP_RESULTS();
		public TPressurePointNUM_OF_ETFP_RESULTS PositiveResults  {get {return _positiveResults;}  set {_positiveResults = value;}}

		TPressurePointNUM_OF_ETFP_RESULTS _negativeResults = new TPressurePointNUM_OF_ETFP_RESULTS();
		public TPressurePointNUM_OF_ETFP_RESULTS NegativeResults  {get {return _negativeResults;}  set {_negativeResults = value;}}

		TMeasInfo _measInfo = new TMeasInfo();
        public  TMeasInfo MeasInfo      {
            set {      _measInfo = value;}
            get { return _measInfo;}
        }  // TMeasInfo

		/// <summary>
		/// True if results are flagged as calculated or if either result array has any element;
		/// MeasInfo plays no part.
		/// </summary>
		public bool IsValid() {
			if (_resultsCalculated != TBool.False) return true;
			if (_positiveResults.Count > 0)        return true;
			if (_negativeResults.Count > 0)        return true;
			return false;
		}
	} // TEtfPerfTestExt



	// #@@T: 1.01	// ##@@T: 1.01
	// Impedance 1.0.2: index 28->29   Number Of Inthacts Etfp---->   Number Of perforates Etfp
	// Number of elements specified by NUM_OF_PUBLIC_REFLEXES defined in iMclImpedance_op.h
	public class TReflexTestNUM_OF_PUB_EXT_REFLEXES: ArrayOf<TReflexTest> {
		/// <summary>
		/// 36 entries, a count separate from the 16 of NUM_OF_PUBLIC_REFLEXES.
		/// TImpedanceExtension.ReflexTest is of this type.
		/// </summary>
		protected override int GetSize () {return 36;}
	} // TReflexTestNUM_OF_PUB_EXT_REFLEXES



	// TympFirstData ->  TympTestExt[]
	// ##@@T: 1.012
	public class TTympTestExt3: ArrayWithMaster<TTympTestExt, TTympTest3, TTympTest> {
		/// <summary>
		/// Three extension entries, matching NUM_OF_PUBLIC_TYMPS. The second type argument is the
		/// master array type and the third is its element type.
		/// </summary>
		protected override int GetSize () { return 3;}
	} // TTympTestExt3



	// ##@@T: 1.013
	public class TReflexTestExt16: ArrayWithMaster<TReflexTestExt, TReflexTest16, TReflexTest> {
		/// <summary>
		/// Sixteen, the same count as NUM_OF_PUBLIC_REFLEXES, so each public reflex test has one
		/// extension entry.
		/// </summary>
		protected override int GetSize () {return 16;}
	} // TReflexTestExt16



	// The Number of Public Extra Reflex section is 2080 bytes, but Number Of Public = 28, and
	//     type-0163-Impedance-NoahExt.xml indicates these 28 entries as the the one with the master.
	//     Therefore, we need a specific override class for the  TReflexTestExtNUM_OF_PUB_EXT_REFLEXES class.
	// ##@@T: 1.012
	public class TReflexTestExtNUM_OF_PUB_EXT_REFLEXES: ArrayWithMaster<TReflexTestExt, TReflexTestNUM_OF_PUB_EXT_REFLEXES, TReflexTest> {
		/// <summary>
		/// Its master array type is the 36-entry TReflexTestNUM_OF_PUB_EXT_REFLEXES, and the
		/// session links it to NOAHExt.ReflexTest, so both sides have 36 entries.
		/// </summary>
		protected override int GetSize () { return 36;}
	} // TReflexTestExtNUM_OF_PUB_EXT_REFLEXES



	// ##@@T: 1.
	public class TEtfIntactTestExt1: ArrayWithMaster<TEtfIntactTestExt, TEtfIntactTest1, TEtfIntactTest> {
		protected override int GetSize () { return 1;}
	} // TEtfIntactTestExt1



	// ##@@T: 1.0088
	public class TEtfPerfTestExt1: ArrayWithMaster<TEtfPerfTestExt, TEtfPerfTest1, TEtfPerfTest> {
		/// <summary>
		/// One entry, matching the one-element TEtfPerfTest1 that the session passes as its master.
		/// </summary>
		protected override int GetSize () { return 1;}
	} // TEtfPerfTestExt1
} // Namespace BriteMex.Data.Impedance100_1
