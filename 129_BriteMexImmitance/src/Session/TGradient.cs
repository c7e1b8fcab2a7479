using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TYmpTest gradient data.
	/// </summary>
	public struct TGradient
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TGradient structure.</param>
		public TGradient(ODSImpDef.TGradient val)
		{
			// The gradient is dropped as a whole by MagicNumber.GetValue when its ArgCompl1 is
			// undefined; here both fields are copied.
			GradientVal = new TComplVal(val.GradientVal);
			GradientUnit = (TUnit)val.GradientUnit;
		}

		/// <summary>
		/// Underlying scalar/vector value.
		/// </summary>
		public TComplVal GradientVal;

		/// <summary>
		/// Unit value.
		/// </summary>
		[XmlAttribute]
		public TUnit GradientUnit;

	} //end struct TGradient
}
