namespace BriteMex.Data.Audiogram.Aud200_8
{
	using System;

	#region [ Uses ]
	#endregion [ Uses ]

	#region [ Enumerations ]
	public enum FrequencyUpdateMethod
	{
		IncreasingSweep = 0,
		DecreasingSweep = 1,
		Fixed = 2,
		// names the Aud plug-in (427 and the aud folders) uses
		SweepUp = IncreasingSweep,
		SweepDown = DecreasingSweep,
		// names the audiometry data stores (288-296, 533-535) use
		Continuous = 3,
		Discrete = 4,
		Logarithmic = 5,
        // aud-logic: names 423 uses (other version)
        NewPointEveryFrequencyChange = 12288, FrequencySmoothing = 12289, FrequencyInOctaves = 12290, FrequencyInFixedIntervals = 12291,
        // aud-432b: names 433's Bekesy views use (other version). The fixed-frequency view shows the curves of the
        // fixed-interval test; the sweep view pairs InvertedLogarithmic (sweep down, as 423's octave mode steps down) with
        // Logarithmic; Manual curves (no sweep) are left out of the sweep view's menu.
        Manual = 28672, OpenFix = FrequencyInFixedIntervals, InvertedLogarithmic = FrequencyInOctaves,
        // aud-432b: names 432's Bekesy start uses (other version): the fixed mode tests each selected frequency in
        // turn (423's fixed-interval mode); the sweep runs from the lowest to the highest frequency (423's smoothing
        // sweep, which steps up from the first frequency); the semi-automatic tracking has no counterpart in 423
        TransferToNextFreq = FrequencyInFixedIntervals, Sweeping = FrequencySmoothing, Tracking = 28673
    }

	/// <summary>
	/// Values are single bits, so ear states can be combined; Undefined (0) is no bit set.
	/// </summary>
	[Flags]
	public enum LipReadEarStates
	{
		Undefined = 0,
		None = 1,
		Left = 2,
		Right = 4,
		Both = 8,
		// names the Aud plug-in (427 and the aud folders) uses
		Binaural = Both,
		Mute = None,
		RightLeft = 16
	}
	#endregion [ Enumerations ]
}
