/*
 * Extends REM curve data with two point curves of 21 and 161 points, each written to XML only when
 * it is valid.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using BriteMex.Data.Common;
	using BriteMex.Data.RemHit.Rem200_1XML;

	public class TDynamicCurve : RemCurveExtension
	{
		private TDynamicCurvePoint21 r21Curve = new TDynamicCurvePoint21();
		public TDynamicCurvePoint21 R21Curve
		{
			get { return this.r21Curve; }
			set { this.r21Curve = value; }
		}
		public bool ShouldSerializeR21Curve()
		{
			return this.r21Curve.IsValid();
		}

		private TDynamicCurvePoint161 r161Curve = new TDynamicCurvePoint161();
		public TDynamicCurvePoint161 R161Curve
		{
			get { return this.r161Curve; }
			set { this.r161Curve = value; }
		}
		public bool ShouldSerializeR161Curve()
		{
			return this.r161Curve.IsValid();
		}

		/// <summary>
		/// Valid once the 161-point curve has any entry, even if the inherited data is not valid;
		/// the 21-point curve is not checked.
		/// </summary>
		public override bool IsValid()
		{
			return this.r161Curve.Count > 0 || base.IsValid();
		}
	}
}
