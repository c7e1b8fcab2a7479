namespace IxbeVel.Oae.Interface
{
	/// <summary>
	/// Implicit values 0 to 2; reordering members changes any stored numbers.
	/// </summary>
	public enum DpPointSymbolType
	{
		MeasurementEar,
		PointStatus,
		CurveNumber
	}
}
