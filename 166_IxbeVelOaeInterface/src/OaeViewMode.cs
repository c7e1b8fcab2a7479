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
		BodyPlotMode,
		// hit-reporting: names the OAE DP presentation (343) uses (aliases where the meaning is shown, else codes from 45056 up)
		LeftEar = Left, RightEar = Right, GeneralView = 45056, Print = 45057,
	}
}
