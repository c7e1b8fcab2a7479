using System;
using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TComplVal is the combined scalar/vector compliance
	/// value.
	/// </summary>
	public struct TComplVal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TComplVal structure.</param>
		public TComplVal(ODSImpDef.TComplVal val)
		{
			// ArgCompl1 is copied unchecked, so an undefined value is written as -32767; only
			// ArgCompl2 is dropped when it is undefined.
			ArgCompl1 = val.ArgCompl1;
			_ArgCompl2 = MagicNumber.GetValue(val.ArgCompl2);
		}

		/// <summary>
		/// First scalar/vector value component.
		/// This value is displayed in the SKV.
		/// </summary>
		[XmlAttribute]
		public Int16 ArgCompl1;

		/// <summary>
		/// Extended scalar/vector value component.
		/// </summary>
		private Int16[] _ArgCompl2;

		/// <summary>
		/// Extended scalar/vector value component.
		/// </summary>
		[XmlAttribute]
		public Int16[] ArgCompl2
		{
			get { return _ArgCompl2; }
			set
			{
				// The array stands in for an optional value: null means absent, one element means
				// present, and anything longer is rejected.
				if (value != null && value.Length > 1) throw new ArgumentOutOfRangeException();
				_ArgCompl2 = value;
			}
		}

	} //end struct  TComplVal
}
