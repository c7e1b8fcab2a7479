/*
 * Names the curves that an external target rule exchanges through SetCurve, SetCurveStatus and
 * GetCurve. Each audiogram curve is paired with a status entry, while the loudness scaling curves
 * share one LoudnessScalingStatus entry.
 */
namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	public enum CurveId
	{
		/// <summary>
		/// Values are implicit, starting at 0 and rising by one, so inserting a member shifts every
		/// later value. LoudnessScalingStatus ends at 42.
		/// </summary>
		AudiogramHtl,
		AudiogramHtlStatus,
		AudiogramUcl,
		AudiogramUclStatus,
		AudiogramBc,
		AudiogramBcStatus,
		AudiogramHtlOpposite,
		AudiogramHtlOppositeStatus,
		AudiogramUclOpposite,
		AudiogramUclOppositeStatus,
		AudiogramBcOpposite,
		AudiogramBcOppositeStatus,
		SignalSpectrum,
		AppliedReug,
		AppliedRecd,
		TargetCurveReig,
		TargetCurveReag,
		TargetCurveRear,
		PredictedReug,
		PredictedRecd,
		/// <summary>
		/// The suffix falls from 50 to 0 in steps of 5, giving 11 entries for each side.
		/// </summary>
		LoudnessScaling_50,
		LoudnessScaling_45,
		LoudnessScaling_40,
		LoudnessScaling_35,
		LoudnessScaling_30,
		LoudnessScaling_25,
		LoudnessScaling_20,
		LoudnessScaling_15,
		LoudnessScaling_10,
		LoudnessScaling_5,
		LoudnessScaling_0,
		LoudnessScalingOpposite_50,
		LoudnessScalingOpposite_45,
		LoudnessScalingOpposite_40,
		LoudnessScalingOpposite_35,
		LoudnessScalingOpposite_30,
		LoudnessScalingOpposite_25,
		LoudnessScalingOpposite_20,
		LoudnessScalingOpposite_15,
		LoudnessScalingOpposite_10,
		LoudnessScalingOpposite_5,
		LoudnessScalingOpposite_0,
		// Added for LoudnessScaling
		LoudnessScalingStatus
	}
}
