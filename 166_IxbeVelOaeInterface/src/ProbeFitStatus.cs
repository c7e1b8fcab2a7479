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
		ProbeOccluded = 2,
		// Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
		Unknown = Undefined, Successful = ProbeFitOk, Failed = 45056, NotAttempted = 45057,
	}
}
