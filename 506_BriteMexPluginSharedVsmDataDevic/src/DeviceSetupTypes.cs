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
		FiveHertz,
		// rates the REM device manager (481) names
		fr20Hz = 32768,
		Hz16 = 32769,
		// The REM service interface's (489) names: the 8 fps rate; the others no counterpart
		Rate8 = Fps8,
		ContinousHigh = 53248,
		MOST = 53249,
		Normal = 53250,
	}

	/// <summary>
	/// FFT averaging of the device and of the VSM averaging filter (522): the value is the weight
	/// of the previous output in 1/1000.
	/// </summary>
	public enum AveragingLevel
	{
		NoAveraging = 0,
		Level500 = 500,
		Medium800 = 800,
		Slow950 = 950,
		// the filter's levels: medium weighs the previous output by one half (522's unit test)
		MediumAveraging = Level500,
		HighAveraging = Medium800,
		// Names the REM device manager (481) uses; lvl800ms is the 800 level
		lvl800ms = Medium800,
		FullAveraging = 32768,
		// The REM service interface's (489) names: 800 ms, 950 and infinite averaging; the two-average level no counterpart
		Ms800 = Medium800,
		Level950 = Slow950,
		Infinity = FullAveraging,
		Average2 = 53248,
	}

	/// <summary>
	/// The gain the device sets its probe inputs to for a measurement (from the REM
	/// device manager's calls: Manual is its default, the chirp calibration asks for Automatic,
	/// the occlusion-effect measurement for Soft, the reference-microphone calibration for Low).
	/// </summary>
	public enum DeviceGainSetting
	{
		Manual,
		Automatic,
		Normal,
		Soft,
		Low,
		Calibration
	}

	/// <summary>
	/// Filtering of the VU levels the device reports with each FFT packet (the REM
	/// calibration asks for On, the occlusion-effect measurement for Smooth).
	/// </summary>
	public enum VuFilter
	{
		Off,
		On,
		Smooth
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
