using System.Runtime.Serialization;

namespace IxbeVel.Oae.Interface
{
	/// <summary>
	/// Unknown is 0, so an unset result reads as Unknown.
	/// </summary>
	[DataContract]
	public enum MeasurementResult
	{
		Unknown,
		Pass,
		Refer,
		ProbeFitBad,
		MeatalContamination
	}
}
