/*
 * Curve of 161 dynamic curve points, with 161 reported to the CurveOf base through GetSize.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using System.Xml.Serialization;

	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;

	public class TDynamicCurvePoint161 : CurveOf<TDynamicCurvePoint>
	{
		protected override int GetSize()
		{
			return 161;
		}
	}
}
