using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TReflexPoint 
	/// </summary>
	public struct TReflexPoint
	{
		/// <summary>
		/// Copies one sample; undefined Time values are removed by TReflexCrv before this is
		/// called.
		/// </summary>
		public TReflexPoint(ODSImpDef.TReflexPoint val)
		{
			Compliance = new TComplVal(val.Compliance);
			Time = val.Time;
		}
		/// <summary>
		/// Impedance with complex value.
		/// </summary>
		public TComplVal Compliance;
		
		/// <summary>
		/// Time since beginning of stimulus in ms
		/// </summary>
		[XmlAttribute]
		public System.Int16 Time;

	} //end struct TReflexPoint
}
