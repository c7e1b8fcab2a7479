using System.Xml.Serialization; 

using BriteMex.Data.Common;
using BriteMex.Data.Impedance100_1;
 
namespace BriteMex.Data.Impedance100 {
	//
	// Used by Impedance 1.0 - 1.1
	// ##@@Y: 1.0008
	[XmlType(TypeName="BriteMex.Data.Impedance100.Defines")]
	public class ImpDefines {
		/// <summary>
		/// 9650 replaced an earlier value of 100; stored data may carry either.
		/// </summary>
		public const int OTODiagnosticsSuite_ID = 9650;	// ##@@Y: 1.0107; was 100
		public const int Zodiac_ID = 1312725;			// = Impedance 1.02
		public const int NOAHAud_ID = 65538;			// = 0x010002   newly corrected value
		/// <summary>
		/// Second accepted NOAHAud identifier, kept for data written with this value.
		/// </summary>
		public const int NOAHAud_ID_Alt = 65637;		// 1.0.15.65637  wrong entry : HARDCODED WRONG VALUES
		// Original   = -(NOAHAud_ID = 0x10002)	
		public const int NUM_OF_PUBLIC_TYMPS    = 3;	
		/// <summary>
		/// Sizes of TReflexTestExt16 and the public reflex array depend on this 16.
		/// </summary>
		public const int NUM_OF_PUBLIC_REFLEXES = 16;	
		public const int NUM_OF_PUBLIC_ETFIS    = 1;	
		public const int NUM_OF_PUBLIC_ETFPS    = 1;	
	}
} // Namespace BriteMex.Data.Impedance100
