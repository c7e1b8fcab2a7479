using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TImpedanceSession_OnlyReflex contains the reflex tests of a session.
	/// </summary>
	public struct TImpedanceSession_OnlyReflex
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		internal TImpedanceSession_OnlyReflex(ODSImpDef.TImpedanceSession_OnlyReflex val)
		{
			//eliminate undefined points from curve, length is limited to the position of first undefined
			Int32 count = val.ReflexTest.Length;
			// A reflex test counts as present when its curve unit is defined; trailing tests
			// without a unit are removed.
			while(count > 0 && !MagicNumber.IsDefined((short)val.ReflexTest[count-1].ReflexCrv.ComplUnit.ArgUnit1) )
			{
				count--;
			}
			if (count > 0)
			{
				_ReflexTest = new TReflexTest[count];
				for (int i = 0; i < count; i++)
				{
					_ReflexTest[i] = new TReflexTest( val.ReflexTest[i] );
				}
			}
			else
			{
				_ReflexTest = null;
			}
		}
		
		/// <summary>
		/// A series of ipsilateral stapedial reflexes: pressure-deflection curves and description of measurement conditions.
		/// </summary>
		private TReflexTest[] _ReflexTest;

		/// <summary>
		/// A series of ipsilateral stapedial reflexes: pressure-deflection curves and description of measurement conditions.
		/// </summary>
		[XmlElementAttribute(ElementName="ReflexTest", Type=typeof(TReflexTest))]
		public TReflexTest[] ReflexTest
		{
			get { return _ReflexTest; }
			set 
			{
				// A limit of 202 applies to both this struct and TImpedanceSession.ReflexTest.
				if (value != null && value.Length > 202) throw new ArgumentOutOfRangeException();
				_ReflexTest = value;
			}
		}
	} //end struct TImpedanceSession_OnlyReflex
}
