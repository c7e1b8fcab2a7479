using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// Scalar/Vector Unit value.
	/// </summary>
	public struct TComplUnit
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TComplUnit structure.</param>
		public TComplUnit(ODSImpDef.TComplUnit val)
		{
			// ArgUnit1 is cast directly without a definedness check; containers such as
			// TComplCurve and TReflexCrv use this field to decide whether they exist at all.
			ArgUnit1 = (TUnit)val.ArgUnit1;
			_ArgUnit2 = MagicNumber.GetValue((TUnit)val.ArgUnit2);
		}

		/// <summary>
		/// First unit value component. This is the unit value displayed in
		/// the SKV.
		/// </summary>
		[XmlAttribute]
		public TUnit ArgUnit1;
		
		/// <summary>
		/// This is the hidden part of the unit value.
		/// </summary>
		private TUnit[] _ArgUnit2;
	
		/// <summary>
		/// This is the hidden part of the unit value.
		/// </summary>
		[XmlAttribute]
		public TUnit[] ArgUnit2
		{
			get { return _ArgUnit2; }
			set 
			{
				// The setter is also called by XmlSerializer when reading a file, so more than one
				// value throws during deserialization.
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_ArgUnit2 = value;
			}
		}

	} //end struct TComplUnit
}
