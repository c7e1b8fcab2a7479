using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// Description of one reflex curve measurement
	/// </summary>
	public struct TReflexTest
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TReflexTest structure.</param>
		public TReflexTest(ODSImpDef.TReflexTest val)
		{
			ReflexCrv = new TReflexCrv(val.ReflexCrv);

			// The marks are written only when their unit is defined; the marks' own points are not
			// checked here.
			if (MagicNumber.IsDefined((short)val.Marks.ComplUnit.ArgUnit1))
				_Marks = new TDeflectionMarks[] { new TDeflectionMarks(val.Marks) };
			else
				_Marks = null;

			ImpMeasCond = new TImpMeasCond(val.ImpMeasCond);
			_MeasInfo = MagicNumber.GetValue(val.MeasInfo);
			// Any nonzero native value counts as true, so the undefined sentinel -32767 also
			// becomes true.
			AutoDetected = ((short)(val.AutoDetected)) != 0;
			Result = ((short)(val.Result)) != 0;
		}
		
		/// <summary>
		/// Impedance curve
		/// </summary>
		public TReflexCrv ReflexCrv;
		
		/// <summary>
		/// Marks
		/// </summary>
		private TDeflectionMarks[] _Marks;

		/// <summary>
		/// Marks
		/// </summary>
		[XmlElementAttribute(ElementName="Marks", Type=typeof(TDeflectionMarks))]
		public TDeflectionMarks[] Marks
		{
			get { return _Marks; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_Marks = value;
			}
		}
		
		/// <summary>
		/// Measurement Conditions
		/// </summary>
		public TImpMeasCond ImpMeasCond;
		
		/// <summary>
		/// Measurement Information.
		/// </summary>
		private TMeasInfo[] _MeasInfo;

		/// <summary>
		/// Measurement Information.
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
		/// Has automatic acoustic reflex met its success criterion? (=true, if automatic mode active).
		/// </summary>
		[XmlAttribute]
		public Boolean AutoDetected;
		
		/// <summary>
		/// true: reflex was detected. false: no reflex found.
		/// </summary>
		[XmlAttribute]
		public Boolean Result;

	} //end struct TReflexTest
}
