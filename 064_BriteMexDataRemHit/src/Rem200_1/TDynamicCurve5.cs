/*
 * Fixed-size collection of five TDynamicCurve entries, with five reported to ArrayOf through
 * GetSize.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;

	public class TDynamicCurve5 : ArrayOf<TDynamicCurve>
	{
		protected override int GetSize()
		{
			return 5;
		}
	}
}
