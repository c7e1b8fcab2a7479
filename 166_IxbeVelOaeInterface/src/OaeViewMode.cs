namespace IxbeVel.Oae.Interface
{
	/// <summary>
	/// Left is 0, so an unset view mode defaults to Left.
	/// </summary>
	public enum OaeViewMode
	{
		Left,
		Right,
		// the TE graph's and table's default report modes (348)
		Rtf,
		BodyPlotMode
	}
}
