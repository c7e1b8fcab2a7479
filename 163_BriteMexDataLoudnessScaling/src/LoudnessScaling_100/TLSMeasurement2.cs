/*
 * Two-entry array of TLSMeasurement; GetSize gives ArrayOf its fixed size of 2.
 */
using System.Xml.Serialization;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_100
{
/// <summary>
/// ; struct TLSMeasurement [x*2]
/// </summary>

	public class TLSMeasurement2 : ArrayOf<TLSMeasurement>
	{
		protected override int GetSize()
			{ return 2; }
	}
}
