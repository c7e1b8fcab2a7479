/*
 * Fixed-size collection of six DynamicCurveWithExtension entries; GetSize reports six to the
 * ArrayOf base.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;

	public class DynamicCurveWithExtension6 : ArrayOf<DynamicCurveWithExtension>
	{
		protected override int GetSize()
		{
			return 6;
		}
	}
}
