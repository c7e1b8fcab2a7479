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

	/// <summary>
	/// FFT averaging of the device and of the VSM averaging filter (522): the value is the weight
	/// of the previous output in 1/1000.
	/// </summary>
	public enum AveragingLevel
	{
		NoAveraging = 0,
		Level500 = 500,
		MediumAveraging = 800,
		HighAveraging = 950,
		Medium800 = MediumAveraging,
		Slow950 = HighAveraging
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
