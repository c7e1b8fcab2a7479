namespace IxbeVel.Oae.Interface
{
	/// <summary>
	/// Values are implicit, DpOae = 0 to SOae = 3; inserting or reordering members shifts the
	/// stored numbers.
	/// </summary>
	public enum GraphType
	{
		DpOae,
		TeOae,
		DpIo,
		SOae,
		// names the TE/SE presentation (348) uses
		TOAE = TeOae,
		SOAE = SOae
	}

	internal class Enums
	{
		public Enums() { }
	}
}
