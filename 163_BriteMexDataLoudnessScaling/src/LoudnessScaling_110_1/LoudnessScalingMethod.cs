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
		ShortLivedNonAdaptive = 7
	}
	}
