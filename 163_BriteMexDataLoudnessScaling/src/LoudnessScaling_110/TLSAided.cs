using System.Xml.Serialization;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110
{
	/// type TLSAided

	public enum TLSAided
	{
	/// <summary>
	/// Zero means unknown; stored values depend on these fixed numbers.
	/// </summary>
	Unknown = 0,
	NotAided = 1,
	LeftAided = 2,
	RightAided = 3,	
	BothAided=4,
	// names 408 LoudnessScaling.DataUtil uses
	Unaided = NotAided,
	AidedLeft = LeftAided,
	AidedRight = RightAided,
	AidedBoth = BothAided,
	// names the audiometry data stores (288-296, 533-535) use
	fdbLeftCh = LeftAided,
	fdbRightCh = RightAided,
	fdbAllAids = BothAided,
	// names the audiometry data stores (288-296, 533-535) use
	fdbNone = NotAided,
	fdbBest = 5
	}
}
