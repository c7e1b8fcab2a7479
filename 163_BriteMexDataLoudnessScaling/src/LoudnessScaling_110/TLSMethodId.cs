/*
 * Numbers the loudness scaling methods: 0 is unknown, 1 is not used, and 11 to 14 are the
 * user-defined methods.
 */
using System.Xml.Serialization;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110
{
	/// type TLSMethodId 

	public enum TLSMethodId
	{
	Unknown = 0,
	Not_Used = 1,
	IHAFF_1 = 2,	
	IHAFF_2 = 3,	
	LGOB_1 = 4,	
	LGOB_2 = 5,
	JRP = 6,	
	RELM = 7,	
	WHF = 8,	
	MD_1 = 9,
	MD_2 = 10,
	//user
	User1 = 11,	
	User2 = 12,	
	User3 = 13,	
	User4 = 14
	}

}
