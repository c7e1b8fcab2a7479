/*
 * Fixed-size collection of six CurveWithExtension entries; GetSize reports six to the ArrayOf
 * base.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;

	public class CurveWithExtension6 : ArrayOf<CurveWithExtension>
	{
		protected override int GetSize()
		{
			return 6;
		}
	}
}
