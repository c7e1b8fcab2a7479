using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// Normal Region
	/// </summary>
	public struct TNormRegion
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TNormRegion structure.</param>
		public TNormRegion(ODSImpDef.TNormRegion val)
		{
			// The volumes and unit are copied without checks; the region is kept or dropped only
			// by whether Name is empty, in MagicNumber.GetValue.
			VolumeMin = new TComplVal(val.VolumeMin);
			VolumeMax = new TComplVal(val.VolumeMax);
			ComplUnit = new TComplUnit(val.ComplUnit);

			// The name is copied as a reference, and an empty name makes MagicNumber leave the
			// whole region out.
			Name = val.Name;
			PressureMin = val.PressureMin;
			PressureMax = val.PressureMax;
		}

		/// <summary>
		/// min volume/compliance of normal region
		/// </summary>
		public TComplVal VolumeMin;

		/// <summary>
		/// max volume/compliance of normal region
		/// </summary>
		public TComplVal VolumeMax;

		/// <summary>
		/// Unit value
		/// </summary>
		public TComplUnit ComplUnit;

		/// <summary>
		/// Name of the normal region
		/// </summary>
		[XmlAttribute]
		public String Name;
		
		/// <summary>
		/// Minimum applied pressure where this normal region is active in DaPa
		/// </summary>
		[XmlAttribute]
		public Int16 PressureMin;
		
		/// <summary>
		/// Maximum pressure where this normal region is active in DaPa
		/// </summary>
		[XmlAttribute]
		public Int16 PressureMax;

	} // end struct TNormRegion
}
