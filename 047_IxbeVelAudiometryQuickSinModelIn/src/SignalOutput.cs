/*
 * Lists signal output routes with explicit numeric values, so stored or transmitted numbers keep
 * their meaning.
 */
namespace IxbeVel.Audiometry.QuickSinModel.Interface
{
	public enum SignalOutput
	{
		/// <summary>
		/// Zero is also what an unassigned enum field holds, so an unset output reads as Unknown.
		/// </summary>
		Unknown           = 0,
		NoSignalOutput    = 1,
		ACL               = 2,
		ACR               = 3,
		ACBin             = 4,
		BCL               = 5,
		BCR               = 6,
		BCBin             = 7,
		FFL               = 8,
		FFR               = 9,
		FFBin             = 10,
		IPL               = 11,
		IPR               = 12,
		IPBin             = 13,
		/// <summary>
		/// Values 14 to 20 are unused, and the next group starts at 1024.
		/// </summary>
		User1             = 21,
		User2             = 22,
		User3             = 23,
		AC2L              = 1024,
		AC2R              = 1025,
		AC2Bin            = 1026,
		IP                = 1027,
		AC                = 1028,
		AC2               = 1029,
		BC                = 1030,
		FF                = 1031
	}
}
