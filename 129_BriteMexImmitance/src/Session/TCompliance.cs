namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// TCompliance is the complex scalar/vector unit value.
	/// </summary>
	public struct TCompliance
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TCompliance structure.</param>
		public TCompliance(ODSImpDef.TCompliance val)
		{
			// Neither part is checked for definedness here; callers that need an optional value go
			// through MagicNumber.GetValue first.
			ComplVal = new TComplVal(val.ComplVal);
			ComplUnit = new TComplUnit(val.TComplUnit);
		}

		/// <summary>
		/// Underlying scalar/vector value.
		/// </summary>
		public TComplVal ComplVal;

		/// <summary>
		/// Unit value.
		/// </summary>
		public TComplUnit ComplUnit;

	} //end struct TCompliance
}
