namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// FFT update rates of the device; FftRateMs (507) gives the period of the first three.
	/// </summary>
	public enum FftRate
	{
		FullSpeed,
		HalfSpeed,
		QuarterSpeed,
		Rate10ms,
		Fps8,
		FiveHertz
	}

	/// <summary>Probe attached to one ear of the device.</summary>
	public enum ProbeType
	{
		None,
		NotConnected,
		Std,
		Temp,
		RecdStd,
		RecdTemp,
		ER2,
		Remote2,
		DskBinaural,
		DskRecdCoupler,
		WI100Auto,
		WI100N,
		WI100WB
	}
}
