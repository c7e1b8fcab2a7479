namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	/// <summary>
	/// A curve, which has audiogram values as well as audiogram status values.
	/// </summary>
	public struct Curve24WithStatus
	{
		/// <summary>
		/// CurvePoint
		/// </summary>
		public Curve24 CurvePoint { get; set; }

		/// <summary>
		/// CurveStatus
		/// </summary>
		public Curve24Status CurveStatus { get; set; }
	}
}
