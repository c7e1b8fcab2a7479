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
		MeatalContamination,
		// Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
		Undefined = Unknown, Fail = 45056, Incomplete = 45057, ManuallyAccepted = 45058,
		PassNotRef = 45059, Stopped = 45060,
		// Names the OAE DP presentation (343) uses (aliases where the meaning is shown, else codes from 45056 up)
		MetalContamination = MeatalContamination,
	}
}
