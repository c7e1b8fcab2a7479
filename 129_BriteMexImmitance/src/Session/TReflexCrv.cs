using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// Stapedial reflex curve.
	/// </summary>
	public struct TReflexCrv
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TReflexCrv structure.</param>
		public TReflexCrv(ODSImpDef.TReflexCrv val)
		{
			//eliminate undefined points from curve, length is limited to the position of first undefined
			Int32 count = val.ReflexPoint.Length;
			// Trailing points with undefined Time are trimmed. For example, 128 slots with 40
			// defined leading points produce 40 ReflexPoint elements.
			while(count > 0 && !Session.MagicNumber.IsDefined(val.ReflexPoint[count-1].Time) )
			{
				count--;
			}

			if (count > 0)
			{
				_ReflexPoint = new TReflexPoint[count];
				for (int i = 0; i < count; i++)
				{
					_ReflexPoint[i] = new TReflexPoint( val.ReflexPoint[i]);
				}
			}
			else
			{
				_ReflexPoint = null;
			}

			ComplUnit = new TComplUnit(val.ComplUnit);
		}

		/// <summary>
		/// Reflex Points
		/// </summary>
		private TReflexPoint[] _ReflexPoint;
		
		/// <summary>
		/// Reflex Points
		/// </summary>
		[XmlElementAttribute(ElementName="ReflexPoint", Type=typeof(TReflexPoint))]
		public TReflexPoint[] ReflexPoint
		{
			get { return _ReflexPoint; }
			set 
			{
				// 128 is the upper limit, but the constructor does not check the native array
				// against it.
				if (value != null && value.Length > 128) throw new ArgumentOutOfRangeException();
				_ReflexPoint = value;
			}
		}
		
		/// <summary>
		/// Unit value
		/// </summary>
		public TComplUnit ComplUnit;

	} //end struct TReflexCrv
}
