using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TComplPoint containd one impedance point.
	/// </summary>
	public struct TComplPoint
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TComplPoint structure.</param>
		public TComplPoint( ODSImpDef.TComplPoint val )
		{
			// Both fields are copied as they are; TComplCurve drops trailing points whose Pressure
			// is undefined before this constructor runs.
			Compliance = new TComplVal(val.Compliance);
			Pressure = val.Pressure;
		}

		/// <summary>
		/// Impedance with complex value.
		/// </summary>
		public TComplVal Compliance;
		
		/// <summary>
		/// Pressure applied in DaPa
		/// </summary>
		[XmlAttribute]
		public System.Int16 Pressure;

	} //end struct TComplPoint
}
