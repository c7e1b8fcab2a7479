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
        // Names 423 uses (other version)
        // 423's fixed-interval test keeps several points per frequency and averages them, which its data
        // handler does for NewPointEveryFrequencyChange curves only, so both names are the fixed test; the smoothing
        // sweep (upward) is the stores' Logarithmic sweep, which 433's sweep view pairs with InvertedLogarithmic (down)
        NewPointEveryFrequencyChange = FrequencyInFixedIntervals, FrequencySmoothing = Logarithmic, FrequencyInOctaves = 12290, FrequencyInFixedIntervals = 12291,
        // Names 433's Bekesy views use (other version). The fixed-frequency view shows the curves of the
        // fixed-interval test; the sweep view pairs InvertedLogarithmic (sweep down, as 423's octave mode steps down) with
        // Logarithmic; Manual curves (no sweep) are left out of the sweep view's menu.
        Manual = 28672, OpenFix = FrequencyInFixedIntervals, InvertedLogarithmic = FrequencyInOctaves,
        // Names 432's Bekesy start uses (other version): the fixed mode tests each selected frequency in
        // turn (423's fixed-interval mode); the sweep runs from the lowest to the highest frequency (423's smoothing
        // sweep, which steps up from the first frequency); the semi-automatic tracking (the user moves the
        // frequency) is the stores' Continuous, which 533 reads as semi-continuous
        TransferToNextFreq = FrequencyInFixedIntervals, Sweeping = FrequencySmoothing, Tracking = Continuous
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
