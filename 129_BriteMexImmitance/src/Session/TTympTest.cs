using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TympTest one 226 Hz tympanometry curve.
	/// </summary>
	public struct TTympTest
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public TTympTest(ODSImpDef.TTympTest val)
		{
			// The curve is always written, even when every point has been trimmed and only the
			// unit remains.
			ComplCrv = new TComplCurve(val.ComplCrv);
			_MaxCompl = MagicNumber.GetValue(val.MaxCompl);
			_CanalVolume = MagicNumber.GetValue(val.CanalVolume);
			_Gradient = MagicNumber.GetValue(val.Gradient);
			MeasCond = new TTyMeasCond(val.MeasCond);
			_MeasInfo = MagicNumber.GetValue(val.MeasInfo);
			_TPressure = MagicNumber.GetValue(val.TPressure);
			_ResFreq = MagicNumber.GetValue(val.ResFreq);
			// The native Result is cast to TTympResult before the undefined check, which then
			// compares its short value against -32767.
			_Result = MagicNumber.GetValue((TTympResult)val.Result);
			_TW = MagicNumber.GetValue(val.TW);
		}

		
		/// <summary>
		/// Impedance curve.
		/// </summary>
		public TComplCurve ComplCrv;

		/// <summary>
		/// Maximum compliance: Result of the peak detector.
		/// </summary>
		private TCompliance[] _MaxCompl;

		/// <summary>
		/// Maximum compliance: Result of the peak detector.
		/// </summary>
		[XmlElementAttribute(ElementName="MaxCompl", Type=typeof(TCompliance))]
		public TCompliance[] MaxCompl
		{
			get { return _MaxCompl; }
			set 
			{
				// Each optional child of the test holds zero or one entry; this applies to every
				// array property on this struct.
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_MaxCompl = value;
			}
		}
		
		/// <summary>
		/// Equivalent ear canal volume.
		/// </summary>
		private TCompliance[] _CanalVolume;

		/// <summary>
		/// Equivalent ear canal volume.
		/// </summary>
		[XmlElementAttribute(ElementName="CanalVolume", Type=typeof(TCompliance))]
		public TCompliance[] CanalVolume
		{
			get { return _CanalVolume; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_CanalVolume = value;
			}
		}

		/// <summary>
		/// Detected curve gradient, based on the three-point method by Zwicker.
		/// </summary>
		private TGradient[] _Gradient;

		/// <summary>
		/// Detected curve gradient, based on the three-point method by Zwicker.
		/// </summary>
		[XmlElementAttribute(ElementName="Gradient", Type=typeof(TGradient))]
		public TGradient[] Gradient
		{
			get { return _Gradient; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_Gradient = value;
			}
		}

		/// <summary>
		/// Tympanogram measurement condition.
		/// </summary>
		public TTyMeasCond MeasCond;
		
		/// <summary>
		/// Tympanogram measurement info.
		/// </summary>
		private TMeasInfo[] _MeasInfo;

		/// <summary>
		/// Tympanogram measurement info.
		/// </summary>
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

		/// <summary>
		/// Tympanogram graph
		/// </summary>
		private Int16[] _TPressure;

		/// <summary>
		/// Tympanogram graph
		/// </summary>
		[XmlAttribute]
		public Int16[] TPressure
		{
			get { return _TPressure; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_TPressure = value;
			}
		}

		/// <summary>
		/// Resonance frequency
		/// </summary>
		private Int16[] _ResFreq;
		
		/// <summary>
		/// Resonance frequency
		/// </summary>
		[XmlAttribute]
		public Int16[] ResFreq
		{
			get { return _ResFreq; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_ResFreq = value;
			}
		}

		/// <summary>
		/// Detected Curve
		/// </summary>
		private TTympResult[] _Result;

		/// <summary>
		/// Detected Curve
		/// </summary>
		[XmlAttribute]
		public TTympResult[] Result
		{
			get { return _Result; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_Result = value;
			}
		}

		/// <summary>
		/// Width of the Tympanogram Peak
		/// </summary>
		private Int16[] _TW;

		/// <summary>
		/// Width of the Tympanogram Peak
		/// </summary>
		[XmlAttribute]
		public Int16[] TW
		{
			get { return _TW; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_TW = value;
			}
		}

	} //end struct TTympTest
}
