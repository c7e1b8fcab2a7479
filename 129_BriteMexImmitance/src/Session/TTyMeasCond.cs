using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TYmpTest measurement condition structure.
	/// </summary>
	public struct TTyMeasCond
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TTyMeasCond structure.</param>
		public TTyMeasCond(ODSImpDef.TTyMeasCond val)
		{
			// Yields zero or one region, depending on whether the native region has a name.
			_NormRegion = MagicNumber.GetValue(val.NormRegion);
			SweepSpeed = val.SweepSpeed;
			// Casting the enum does not validate it, so a native value with no matching member
			// fails when XmlSerializer tries to write it.
			RecordMode = (TRecordMode)val.RecordMode;
			ProbeFreq = val.ProbeFreq;
		}

		/// <summary>
		/// Normalized ranges for the detection of measurement results,
		/// which are standardized within an age range. In case of MMC
		/// normalization the normalized ranges are used to create artifacts,
		/// that bind the above compliance/pressue points within a range. In
		/// other cases, they are only entered for documentation.
		/// </summary>
		private TNormRegion[] _NormRegion;

		/// <summary>
		/// Normalized ranges for the detection of measurement results,
		/// which are standardized within an age range. In case of MMC
		/// normalization the normalized ranges are used to create artifacts,
		/// that bind the above compliance/pressue points within a range. In
		/// other cases, they are only entered for documentation.
		/// </summary>
		[XmlElementAttribute(ElementName="NormRegion", Type=typeof(TNormRegion))]
		public TNormRegion[] NormRegion
		{
			get { return _NormRegion; }
			set 
			{
				// Only a single normal region is allowed per measurement condition.
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_NormRegion = value;
			}
		}
		
		/// <summary>
		/// Recording speed in DaPa/s
		/// </summary>
		[XmlAttribute]
		public Int16 SweepSpeed;

		/// <summary>
		/// Indicates whether the recording mode was constant or dynamic.
		/// </summary>
		[XmlAttribute]
		public TRecordMode RecordMode;
		
		/// <summary>
		/// Probe frequency in Hz
		/// </summary>
		[XmlAttribute]
		public Int16 ProbeFreq;

	} //end struct TTyMeasCond
}
