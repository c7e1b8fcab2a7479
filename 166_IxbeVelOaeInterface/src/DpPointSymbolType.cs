namespace IxbeVel.Oae.Interface
{
	/// <summary>
	/// Implicit values 0 to 2; reordering members changes any stored numbers.
	/// </summary>
	public enum DpPointSymbolType
	{
		MeasurementEar,
		PointStatus,
		CurveNumber,
		// Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
		Diamond = 45056, Square = 45057, Circle = 45058, Arrow = 45059, Default = 45060,
		// Names the OAE DP presentation (343) uses (aliases where the meaning is shown, else codes from 45056 up)
		CurveNumbers = CurveNumber, EvaluationResult = PointStatus,
	}
}
