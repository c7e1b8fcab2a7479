using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TDeflectionMarks defines ear canal deflections for rising and falling stimulus puls.
	/// </summary>
	public struct TDeflectionMarks
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TDeflectionMarks structure.</param>
		public TDeflectionMarks(ODSImpDef.TDeflectionMarks val)
		{
			// The unit is always copied; TReflexTest only builds this struct when ArgUnit1 is
			// defined.
			ComplUnit = new TComplUnit(val.ComplUnit);

			//eliminate undefined points from curve, length is limited to the position of first undefined
			Int32 count = val.Rising.Length;
			// Only trailing marks with undefined Time are removed, so an undefined mark between
			// defined ones is still written.
			while(count > 0 && !MagicNumber.IsDefined(val.Rising[count-1].Time) )
			{
				count--;
			}
			if (count > 0)
			{
				_Rising = new TDeflectionMark[count];
				for (int i = 0; i < count; i++)
				{
					_Rising[i] = new TDeflectionMark( val.Rising[i] );
				}
			}
			else
			{
				_Rising = null;
			}

			// The falling edge is trimmed on its own, so Rising and Falling can end up with
			// different lengths or one can be null.
			count = val.Falling.Length;
			while(count > 0 && !MagicNumber.IsDefined(val.Falling[count-1].Time) )
			{
				count--;
			}
			if (count > 0)
			{
				_Falling = new TDeflectionMark[count];
				for (int i = 0; i < count; i++)
				{
					_Falling[i] = new TDeflectionMark( val.Falling[i] );
				}
			}
			else
			{
				_Falling = null;
			}
		}
		
		/// <summary>
		/// Unit value
		/// </summary>
		public TComplUnit ComplUnit;

		/// <summary>
		/// Stimulus rising
		/// </summary>
		private TDeflectionMark[] _Rising;
		
		/// <summary>
		/// Stimulus rising
		/// </summary>
		[XmlElementAttribute(ElementName="Rising", Type=typeof(TDeflectionMark))]
		public TDeflectionMark[] Rising
		{
			get { return _Rising; }
			set 
			{
				// At most five marks per edge are allowed; the constructor does not check this
				// against the native array length.
				if (value != null && value.Length > 5) throw new ArgumentOutOfRangeException();
				_Rising = value;
			}
		}
		
		/// <summary>
		/// Stimulus falling
		/// </summary>
		private TDeflectionMark[] _Falling;
		
		/// <summary>
		/// Stimulus falling
		/// </summary>
		[XmlElementAttribute(ElementName="Falling", Type=typeof(TDeflectionMark))]
		public TDeflectionMark[] Falling
		{
			get { return _Falling; }
			set 
			{
				if (value != null && value.Length > 5) throw new ArgumentOutOfRangeException();
				_Falling = value;
			}
		}

	} //end struct TDeflectionMarks
}
