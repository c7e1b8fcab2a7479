using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// Measurement infomation
	/// </summary>
	public struct TMeasInfo
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TMeasInfo structure.</param>
		public TMeasInfo(ODSImpDef.TMeasInfo val)
		{
			TimeStamp = val.TimeStamp;
			TestID = val.TestID;
		}

		/// <summary>
		/// Measurement start time
		/// </summary>
		[XmlAttribute]
		public DateTime TimeStamp;

		/// <summary>
		/// Measurement ID
		/// </summary>
		[XmlAttribute]
		public Int32 TestID;

	} //end struct TMeasInfo
}
