using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TImpedanceSession contains tympanogram tests (public),
	/// ipsilateral AR Tests (public) and contralateral AR Tests (private).
	/// </summary>
	public struct TImpedanceSession
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		internal TImpedanceSession(ODSImpDef.TImpedanceSession val, TSide side)
		{
			Side = side;

			//eliminate undefined points from curve, length is limited to the position of first undefined
			Int32 count = val.TympTest.Length;
			// A tympanogram slot counts as used when its curve's first unit is defined; trailing
			// unused slots are removed, and at most three are accepted through the setter.
			while(count > 0 && !MagicNumber.IsDefined((short)val.TympTest[count-1].ComplCrv.ComplUnit.ArgUnit1) )
			{
				count--;
			}
			if (count > 0)
			{
				_TympTest = new TTympTest[count];
				for (int i = 0; i < count; i++)
				{
					_TympTest[i] = new TTympTest( val.TympTest[i] );
				}
			}
			else
			{
				_TympTest = null;
			}

			//get the pointer of pReflexTest, (System.Int32 representation of the address), 
			//this pointer is not affected by Managed code; so it is safe to use this pointer 
			//for marshalling
			System.IntPtr reflexTestPtr = new System.IntPtr(val.pReflexTest);
			ODSImpDef.TImpedanceSession_OnlyReflex nickedValue;
			nickedValue = (ODSImpDef.TImpedanceSession_OnlyReflex)System.Runtime.InteropServices.Marshal.PtrToStructure(reflexTestPtr, typeof(ODSImpDef.TImpedanceSession_OnlyReflex));

			//eliminate undefined points from curve, length is limited to the position of first undefined
			count = nickedValue.ReflexTest.Length;
			// Reflex tests are trimmed by the same rule as in TImpedanceSession_OnlyReflex.
			while(count > 0 && !MagicNumber.IsDefined((short)nickedValue.ReflexTest[count-1].ReflexCrv.ComplUnit.ArgUnit1) )
			{
				count--;
			}
			if (count > 0)
			{
				_ReflexTest = new TReflexTest[count];
				for (int i = 0; i < count; i++)
				{
					_ReflexTest[i] = new TReflexTest( nickedValue.ReflexTest[i] );
				}
			}
			else
			{
				_ReflexTest = null;
			}

			// An undefined TimeBase marks the perforated-eardrum test as not run, so the element
			// is left out entirely.
			if (MagicNumber.IsDefined((Int16)val.EtfPerforatedTest.TimeBase))
			{
				_EtfPerforatedTest = new TEtfPerfTest[1];
				_EtfPerforatedTest[0] = new TEtfPerfTest(val.EtfPerforatedTest);
			}
			else
			{
				_EtfPerforatedTest = null;
			}
		}
		
		/// <summary>
		/// Right or left ear ?
		/// </summary>
		[XmlAttribute]
		public TSide Side;

		/// <summary>
		/// A series of tympanogram measurements.
		/// </summary>
		private TTympTest[] _TympTest;
		
		/// <summary>
		/// A series of tympanogram measurements.
		/// </summary>
		[XmlElementAttribute(ElementName="TympTest", Type=typeof(TTympTest))]
		public TTympTest[] TympTest
		{
			get { return _TympTest; }
			set 
			{
				if (value != null && value.Length > 3) throw new ArgumentOutOfRangeException();
				_TympTest = value;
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
				if (value != null && value.Length > 202) throw new ArgumentOutOfRangeException();
				_ReflexTest = value;
			}
		}
		
		/// <summary>
		/// Results of Perforated Eardrum Test
		/// </summary>
		private TEtfPerfTest[] _EtfPerforatedTest;
		
		/// <summary>
		/// Results of Perforated Eardrum Test
		/// </summary>
		[XmlElementAttribute(ElementName="EtfPerforatedTest", Type=typeof(TEtfPerfTest))]
		public TEtfPerfTest[] EtfPerforatedTest
		{
			get { return _EtfPerforatedTest; }
			set 
			{
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_EtfPerforatedTest = value;
			}
		}
	} //end struct TImpedanceSession
}
