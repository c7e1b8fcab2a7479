/*
 * Fixed-size pair of Rem200 TTargetCurve entries, with two reported to ArrayOf through GetSize.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;
	using BriteMex.Data.RemHit.Rem200;

	public class TTargetCurve2 : ArrayOf<TTargetCurve>
	{
		protected override int GetSize()
		{
			return 2;
		}
	}
}
