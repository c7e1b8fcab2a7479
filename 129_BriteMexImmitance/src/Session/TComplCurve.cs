using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// Impedance curve.
	/// </summary>
	public struct TComplCurve
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TComplCrv structure.</param>
		public TComplCurve(ODSImpDef.TComplCrv val)
		{
			//eliminate undefined points from curve, length is limited to the position of first undefined
			Int32 count = val.ComplPoint.Length;
			// Only trailing undefined points are removed; undefined points that come before the
			// last defined one are kept. For example, pressures [a, UNDEF, b, UNDEF] give a count
			// of 3.
			while(count > 0 && !MagicNumber.IsDefined(val.ComplPoint[count-1].Pressure) )
			{
				count--;
			}

			if (count > 0)
			{
				_ComplPoint = new TComplPoint[count];
				for (int i = 0; i < count; i++)
				{
					_ComplPoint[i] = new TComplPoint(val.ComplPoint[i]);
				}
			}
			else
			{
				// A null array makes the serializer omit every ComplPoint element, so the curve is
				// written with its unit alone.
				_ComplPoint = null;
			}

			ComplUnit = new TComplUnit(val.ComplUnit);
		}
		
		/// <summary>
		/// Impedance curve values with corresponding applied pressure array.
		/// </summary>
		private TComplPoint[] _ComplPoint;
		
		/// <summary>
		/// Impedance curve values with corresponding applied pressure array.
		/// </summary>
		[XmlElementAttribute(ElementName="ComplPoint", Type=typeof(TComplPoint))]
		public TComplPoint[] ComplPoint
		{
			get { return _ComplPoint; }
			set 
			{
				// At most 250 points are accepted; the constructor sizes the array from the native
				// array and does not check this limit.
				if (value != null && value.Length > 250) throw new ArgumentOutOfRangeException();
				_ComplPoint = value;
			}
		}

		public TComplUnit ComplUnit;

	} //end struct TComplCurve
}
