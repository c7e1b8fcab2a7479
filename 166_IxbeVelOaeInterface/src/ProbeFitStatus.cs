using System.Runtime.Serialization;

namespace IxbeVel.Oae.Interface
{
	[DataContract]
	public enum ProbeFitStatus
	{
		/// <summary>
		/// Undefined is -1, so default(ProbeFitStatus) is ProbeFitOk, not Undefined.
		/// </summary>
		Undefined = -1,
		ProbeFitOk = 0,
		ProbeOutsideEarCanal = 1,
		ProbeOccluded = 2
	}
}
