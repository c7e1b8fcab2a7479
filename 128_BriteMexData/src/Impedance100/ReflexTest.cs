 using System;
using System.Xml.Serialization;
using System.ComponentModel;

using BriteMex.Data.Common;
 
namespace BriteMex.Data.Impedance100 {
	// ##@@Y: 1.00050000
	public class TReflexPoint: IBaseElement {

		public const short TimeDefault						= -32767;
		short time = TimeDefault;
		[XmlAttribute][DefaultValue(  TimeDefault)]
		public short      Time 								{get{ return time;}				set{time= value;}}
		
		TComplVal compliance = new TComplVal();
        public  TComplVal Compliance      {
            get {return compliance;}
            set {      compliance = value;}
        }  // TComplVal
        
        public bool IsValid() {
			// Only time decides validity; compliance values at the sentinel time are ignored.
			return time != TimeDefault;
		}
	} // TReflexPoint
	


	//	Number of TReflexPoints is defined by FRP_CRV_POINTS which is document as "Not less than 100"
	//	Unilaterial Index is 110
	//	111-193
	// ##@@Y: 1.0006
	public class TReflexPoint128: ArrayOf<TReflexPoint> {
		/// <summary>
		/// 128 slots.
		/// </summary>
		protected override int GetSize () { return 128;}
	} // TReflexPoint128



	// ##@@Y: 1.00050000
	public class TReflexCrv {

		/*	compliance	:	<cm3>
		1	:	<km3
		2	:	<cm2
		3	:	<m3
		1001:	<mmho
		1002:	<mho
		2001:	<10mL
		admittance	admittance	1.7	:14
		admittance	cm5	1.7	:14
		== == == == == == == == ==
		<mho = <mmho / 1000, <mmho cm3 /s = <mmho cm5 / s / 1000
		*/
		TReflexPoint128 reflexPoint = new TReflexPoint128();
        public  TReflexPoint128 ReflexPoint      {
            get {return reflexPoint;}
            set {      reflexPoint = value;}
        }  // TReflexPoint128

        TComplUnit complUnit = new TComplUnit();
        public  TComplUnit ComplUnit      {
            get {return complUnit;}
            set {      complUnit = value;}
        }  // TComplUnit

        // Convert (mho, mho) to (0.1L, 0.1L)  0xFA4F to 0x02
		// (0.1L, 0.1L) to (mho, mho) 0x02 to 0xFA4F
		internal static void ToNoahConv(TReflexCrv inOut) {
			// Converts only when both parts share micro-mho or both share microlitre; mixed or
			// other units leave the curve untouched.
			if ((inOut.ComplUnit.ArgUnit1 == TUnit.Micro_mho && inOut.ComplUnit.ArgUnit2 == TUnit.Micro_mho) ||
                (inOut.ComplUnit.ArgUnit1 == TUnit.MicroLitre && inOut.ComplUnit.ArgUnit2 == TUnit.MicroLitre)) {
				
				if (inOut.ComplUnit.ArgUnit1 == TUnit.Micro_mho) { 
					inOut.ComplUnit.ArgUnit1 = TUnit.Milli_mho;
					inOut.ComplUnit.ArgUnit2 = TUnit.Milli_mho;
				}
				
				// Runs after the mho branch, which can no longer match here, so only one
				// conversion of units happens.
				if (inOut.ComplUnit.ArgUnit1 == TUnit.MicroLitre) { 
					inOut.ComplUnit.ArgUnit1 = TUnit.MilliLitre_100;
					inOut.ComplUnit.ArgUnit2 = TUnit.MilliLitre_100;
				}
                
                // Integer division truncates toward zero: 157 becomes 15 and -157 becomes -15. The
                // sentinel -32767 becomes -3276 too, so an unset value no longer reads as unset;
                // calling twice divides again.
                for (int j = 0; j < inOut.ReflexPoint.Count; j++) {
                    inOut.reflexPoint[j].Compliance.ArgCompl1 /= 10;
                    inOut.reflexPoint[j].Compliance.ArgCompl2 /= 10;
                }
			}
        }
	} // TReflexCrv
}
