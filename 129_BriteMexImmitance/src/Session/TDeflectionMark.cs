using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TDeflectionMarks defines up to five marked deflection
	/// points on the rising and up to five on the falling curve.
	/// </summary>
	public struct TDeflectionMark
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TDeflectionMark structure.</param>
		public TDeflectionMark( ODSImpDef.TDeflectionMark val )
		{
			// The Time field is copied as it is; TDeflectionMarks has already cut undefined
			// trailing marks based on it.
			Value = new TComplVal(val.Value);
			Time = val.Time;
		}

		/// <summary>
		/// Impedance value with flexible scalar/vector part
		/// </summary>
		public TComplVal Value;
		
		/// <summary>
		/// Time stamp of the impedance value: Time since stimulus onset.
		/// </summary>
		[XmlAttribute]
		public System.Int16 Time;
	} // end struct TDeflectionMark
}
