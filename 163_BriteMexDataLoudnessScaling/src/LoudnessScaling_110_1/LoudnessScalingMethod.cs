using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1 
	{
	public enum LoudnessScalingMethod
		{
		Unknown = 0,
		/// <summary>
		/// Members after Unknown number implicitly from 1, so inserting a member shifts later
		/// values.
		/// </summary>
		Manual,
		NonAdaptive,
		NonAdaptiveManual,
		Adaptive,
		AdaptiveManual,
		// names the Aud plug-in (427 and the aud folders) uses
		ShortLivedAdaptive = 6,
		ShortLivedNonAdaptive = 7,
		// names the audiometry data stores (288-296, 533-535) use
		fdbMaxLLDOwn = 8,
		fdbLLDIGOwn = 9,
		fdbCategorical = 10,
		fdbMCL = 11,
		fdbHughson = 12,
		Max = 13,
		// methods 433's loudness scaling graph names (the ascending/descending achieved
		// sensation methods, the only ones with an unusable area); no member above stands for them
		AscendingAchievedSen = 22950,
		DescendingAchievedSen = 22951
	}
	}
