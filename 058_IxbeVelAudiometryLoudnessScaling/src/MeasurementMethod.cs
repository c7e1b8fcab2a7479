using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
	[DataContract]
	public enum MeasurementMethod
	{
		/// <summary>
		/// Unknown is first and so the default value when a member is not set.
		/// </summary>
		[EnumMember]
		Unknown,

		[EnumMember]
		Adaptive,
		
		[EnumMember]
		NonAdaptive,
		
		[EnumMember]
		Manual,
		
		[EnumMember]
		AdaptiveManual,

		[EnumMember]
		NonAdaptiveManual,

		// The automatic runs the loudness scaling presentation (298) names
		[EnumMember]
		AdaptiveAuto,
		[EnumMember]
		NonAdaptiveAuto,

		// The methods of the loudness scaling data
		MaxLLD = 100,
		MaxLLD2,
		Dyn,
		Dyn2,
		Retro,
		Hughson,
	}
}
