namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	/// <summary>
	/// Status of a single audiogram point.
	/// </summary>
	public enum AudiogramPointStatus
	{
		/// <summary>
		/// Zero value, so a new or cleared status array reads as measured.
		/// </summary>
		MeasuredPoint = 0,
		InterpolatedPoint = 1,
		UndefinedPoint = 2,
		MeasuredPointNoResponse = 3,
		PredictedValue = 4,
		// names the REM logic's audiogram converter (491) uses: a measured point (its default
		// status), a point estimated beyond the measured ones or hidden, a no-response point, one
		// with no value
		Pending = MeasuredPoint,
		Estimated = PredictedValue,
		NoResponse = MeasuredPointNoResponse,
		NotApplicable = UndefinedPoint
	}
}
