/*
 * Extends the base impedance session in two ways: a perforated-test type that adds a TimeBase
 * attribute, and an extension block whose arrays are tied to the session's test arrays. The
 * constructor links each extension array to its master array. FromFormat100_X turns any base-type
 * session into this type, either by returning the same object or by filling a fresh instance
 * through Initialize.
 */
using System.Xml.Serialization;
using System.ComponentModel;

using BriteMex.Data.Common;
using BriteMex.Data.Impedance100;

namespace BriteMex.Data.Impedance100_1 {
	// ##@@Y: 1.0010
	[XmlType(TypeName="urn:schemas-jaldera-com:impedance100_1.TEtfPerfTest")]
	public class TEtfPerfTest: BriteMex.Data.Impedance100.TEtfPerfTest {
		/// <summary>
		/// -32767 marks TimeBase as unset, and through DefaultValue it keeps the attribute out of
		/// the XML until a value is assigned.
		/// </summary>
		private short timeBase = -32767;
		[XmlAttribute, DefaultValue((short) -32767)]
		public short TimeBase  {get {return timeBase;} set {timeBase = value;}}
	} // TEtfPerfTest



	// Impedance 1.0.2: index 28->29   Number Of Inthacts Etfp---->   Number Of perforates Etfp
	public class TEtfPerfTest1: ArrayOf<TEtfPerfTest> {
		/// <summary>
		/// One element, matching NUM_OF_PUBLIC_ETFPS in ImpDefines.
		/// </summary>
		protected override int GetSize () { return 1;}
	} // TEtfPerfTest1
	
	
	
	//
	// Keep track of this XML namespace change - 3 times.
	// It has significance for CodedPlan and  ???
	//
	[XmlType(Namespace="urn:schemas-jaldera-com:impedance100_1")]
	[XmlRoot(Namespace="urn:schemas-jaldera-com:impedance100_1")]
	// ##@@Y: 1.0011: EtfPerforatedTest.etfps[0].timebase added
	// ##@@Y: 1.0010
	public class TImpedanceSession: TImpedanceSessionBase {
		TEtfPerfTest1 _etfPerforatedTest = new TEtfPerfTest1();
		public TEtfPerfTest1 EtfPerforatedTest {
            get {return _etfPerforatedTest;}  
            set {_etfPerforatedTest = value;}
        }


		public const string nameSpace = "urn:schemas-jaldera-com:impedance100_1";
		public const string currentNameSpace = "urn:schemas-jaldera-com:impedance100_1";
		// PublicExtensions = 21
		TImpedanceExtension _noahExt = new TImpedanceExtension();
		public TImpedanceExtension NOAHExt  {
            get {return _noahExt;}  
            set {      _noahExt = value;}
        }

		/// <summary>
		/// Field initializers and the base constructor have already run, so the extension arrays
		/// and the session's test arrays both exist when they are linked here. The last link points
		/// at the extension's own 36-entry ReflexTest, not at the session's ReflexTest.
		/// </summary>
		public TImpedanceSession() {
			//  Fix TympTest.
			_noahExt.TympTestExt.SetMaster(TympTest);
			
			//  Fix EtfPerforatedTest.
			_noahExt.EtfPerforatedTestExt.SetMaster(EtfPerforatedTest);
			
			//  Fix EtfIntactTest.
			_noahExt.EtfIntactTestExt.SetMaster(EtfIntactTest);
			
			//  Fix ReflexTestPublicExt. Here Master is ReflexTest.
			_noahExt.ReflexTestPublicExt.SetMaster(ReflexTest);
			
			//  Fix ReflexTestExtrasExt.
			_noahExt.ReflexTestExtrasExt.SetMaster(NOAHExt.ReflexTest);
		}

		/// <summary>
		/// An instance that already is a TImpedanceSession comes back as the same object, not a
		/// copy, so the caller shares it. Any other input is copied into a new session through
		/// Initialize.
		/// </summary>
		public static TImpedanceSession FromFormat100_X(TImpedanceSessionBase format100_X) {
			// #@@T: 1.0011.01
			if (format100_X is TImpedanceSession)
				return (TImpedanceSession) format100_X;
				
			var output = new TImpedanceSession();
			output.Initialize(format100_X);
			return output;
		}
		
		// #@@P: 2.00
		internal protected override void Initialize(TImpedanceSessionBase format100_X) {
			// #@@P: 2.0011.02
			if (format100_X is TImpedanceSession)
				BriteMex.Data.Common.Helper.CopyElements(this, format100_X, typeof(TImpedanceSession));
			else
				base.Initialize(format100_X);
		}
		
	} // TImpedanceSession



	//
	// CLASS SIZE:  module definition
	// ~ ##@@T: 1.0010
	//
	[XmlType(TypeName="BriteMex.Data.Impedance100_1.Size")]
	public class Size: BriteMex.Data.Impedance100.Size {
		public const int TNormRegion    = 80;
		public const int TTyMeasCondExt = 80;
		public const int TNoahDateAndTime = 68;
		public const int TMeasInfo = 72;

		public const int TTympTestExt = 154;	// 2 * TTympResult.Size() + 1 * TBool.Size()
		public const int TImpMeasCondExt = 20;


		public const int TDeflectionMark = 6;
		public const int TDeflectionMarks = 64;
		public const int TReflexTestExt = 158;

		public const int TEtfIntactTestExt = 72;
		public const int TEtfPerfTestExt = 122;	// 3 * TPresureCrv.Size() + 1 * TBool.Size()
		/// <summary>
		/// Each constant is named after a type. The leading zeros in this one and the next are
		/// plain decimal literals, since C# has no octal literal form.
		/// </summary>
		public const int TImpedanceExtension = 0000038212;
		
		public const int TImpedanceSession = 0000060908;
	} // Size
} // Namespace BriteMex.Data.Impedance100_1
