/*
 * Six curve slots, Curve1 to Curve6, with values 0 to 5.
 */
namespace IxbeVel.Oae.Interface
{
	public enum MeatalCurve
	{
		Curve1,
		Curve2,
		Curve3,
		Curve4,
		Curve5,
		Curve6,
	}
}
