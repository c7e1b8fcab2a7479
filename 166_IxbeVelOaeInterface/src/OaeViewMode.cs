namespace IxbeVel.Oae.Interface
{
	/// <summary>
	/// Left is 0, so an unset view mode defaults to Left.
	/// </summary>
	public enum OaeViewMode
	{
		Left,
		Right,
		// the TE graph's and table's default report modes (348): the left ear, the view models' fallback
		Rtf = Left,
		BodyPlotMode = Left,
		// Names the OAE DP presentation (343) uses; its graph's and table's default modes
		// GeneralView and Print are the left ear, as Rtf and BodyPlotMode
		LeftEar = Left, RightEar = Right, GeneralView = Left, Print = Left,
	}
}
