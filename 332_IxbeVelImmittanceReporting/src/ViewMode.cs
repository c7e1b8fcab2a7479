namespace IxbeVel.Immittance.Reporting
{
	/// <summary>
	/// Values are fixed at 0 to 2, so changing them changes the meaning of any stored numbers.
	/// </summary>
	public enum ViewMode
	{
		Combined = 0,
		Ipsi = 1,
		Contra = 2,
		// Members of the version the reports (332) use.
		GraphAndTable = 36864
	}
}
