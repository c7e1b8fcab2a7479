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
		PredictedValue = 4
	}
}
