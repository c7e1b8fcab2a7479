/*
 * Fixed-size collection of five Rem200 TTargetPoint24 entries, with five reported to ArrayOf
 * through GetSize.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;
	using BriteMex.Data.RemHit.Rem200;

	public class TExtraTarget5 : ArrayOf<TTargetPoint24>
	{
		protected override int GetSize()
		{
			return 5;
		}
	}
}
