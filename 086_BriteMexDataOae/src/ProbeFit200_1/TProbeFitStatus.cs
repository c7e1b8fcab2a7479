/*
 * Probe placement outcome stored as a short; Undefined equals NoValue, -32767.
 */
using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.ProbeFit200_1
{
	public enum TProbeFitStatus: short
	{
		ProbeFitOk = 0,
		ProbeOutsideEarCanal = 1,
		ProbeOccluded = 2,
		Undefined = -32767
	}
}
