using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TPressurePoint one pressure value at a point in time.
	/// </summary>
	public struct TPressurePoint
	{
		internal TPressurePoint(ODSImpDef.TPressurePoint val)
		{
			Time = val.Time;
			Pressure = val.Pressure;
		}

		/// <summary>Time since stimulus onset in ms</summary>
		[XmlAttribute]
		public System.Int16 Time;
		/// <summary>Pressure in DaPa</summary>
		[XmlAttribute]
		public System.Int16 Pressure;
	} // end struct TPressurePoint

	/// <summary>
	/// TEtfPerfTest 
	/// </summary>
	public struct TEtfPerfTest
	{
		internal TEtfPerfTest(ODSImpDef.TEtfPerfTest val)
		{
			//eliminate undefined points from curve, length is limited to the position of first undefined
			Int32 count = val.PressurePoint.Length;
			// The three point lists are trimmed one at a time, each by its own trailing undefined
			// Time values.
			while(count > 0 && !MagicNumber.IsDefined(val.PressurePoint[count-1].Time) )
			{
				count--;
			}
			if (count > 0)
			{
				_PressurePoint = new TPressurePoint[count];
				for (int i = 0; i < count; i++)
				{
					_PressurePoint[i] = new TPressurePoint(val.PressurePoint[i]);
				}
			}
			else
			{
				_PressurePoint = null;
			}

			//eliminate undefined points from curve, length is limited to the position of first undefined
			count = val.PositiveResults.Length;
			// Holds up to six results; when there are more defined results than that, the limit in
			// the setter is not applied here.
			while(count > 0 && !MagicNumber.IsDefined(val.PositiveResults[count-1].Time) )
			{
				count--;
			}
			if (count > 0)
			{
				_PositiveResults = new TPressurePoint[count];
				for (int i = 0; i < count; i++)
				{
					_PositiveResults[i] = new TPressurePoint(val.PositiveResults[i]);
				}
			}
			else
			{
				_PositiveResults = null;
			}

			//eliminate undefined points from curve, length is limited to the position of first undefined
			count = val.NegativeResults.Length;
			while(count > 0 && !MagicNumber.IsDefined(val.NegativeResults[count-1].Time) )
			{
				count--;
			}
			if (count > 0)
			{
				_NegativeResults = new TPressurePoint[count];
				for (int i = 0; i < count; i++)
				{
					_NegativeResults[i] = new TPressurePoint(val.NegativeResults[i]);
				}
			}
			else
			{
				_NegativeResults = null;
			}

			// TimeBase is copied without a check; TImpedanceSession only builds this struct when
			// TimeBase is defined.
			_MeasInfo = MagicNumber.GetValue(val.MeasInfo);
			TimeBase = val.TimeBase;
			// Nonzero counts as true, so an undefined sentinel here would also be written as true.
			ResultsCalculated = ((short)(val.ResultsCalculated)) != 0;
		}

		/// <summary>Pressure Points</summary>
		private TPressurePoint[] _PressurePoint;
		/// <summary>Pressure Points</summary>
		[XmlElementAttribute(ElementName="PressurePoint", Type=typeof(TPressurePoint))]
		public TPressurePoint[] PressurePoint
		{
			get { return _PressurePoint; }
			set 
			{
				// Up to 200 pressure points are allowed.
				if (value != null && value.Length > 200) throw new ArgumentOutOfRangeException();
				_PressurePoint = value;
			}
		}

		/// <summary>Result for Test for Positive Pressures</summary>
		private TPressurePoint[] _PositiveResults;
		/// <summary>Result for Test for Positive Pressures</summary>
		[XmlElementAttribute(ElementName="PositiveResults", Type=typeof(TPressurePoint))]
		public TPressurePoint[] PositiveResults
		{
			get { return _PositiveResults; }
			set 
			{
				if (value != null && value.Length > 6) throw new ArgumentOutOfRangeException();
				_PositiveResults = value;
			}
		}

		/// <summary>Result for Test for Nagative Pressures</summary>
		private TPressurePoint[] _NegativeResults;
		/// <summary>Result for Test for Nagative Pressures</summary>
		[XmlElementAttribute(ElementName="NegativeResults", Type=typeof(TPressurePoint))]
		public TPressurePoint[] NegativeResults
		{
			get { return _NegativeResults; }
			set 
			{
				if (value != null && value.Length > 6) throw new ArgumentOutOfRangeException();
				_NegativeResults = value;
			}
		}

		/// <summary>Measurement Information.</summary>
		private TMeasInfo[] _MeasInfo;

		/// <summary>Measurement Information.</summary>
		[XmlElementAttribute(ElementName="MeasInfo", Type=typeof(TMeasInfo))]
		public TMeasInfo[] MeasInfo
		{
			get { return _MeasInfo; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_MeasInfo = value;
			}
		}

		/// <summary>Reference time base in ms</summary>
		[XmlAttribute]
		public System.Int16 TimeBase;

		/// <summary>Results have been calculated.</summary>
		[XmlAttribute]
		public Boolean ResultsCalculated;
	}
}
