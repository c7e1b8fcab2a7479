/*
 * Eleven-entry array of per-frequency results, one TLSMeasurementOneFreq each; GetSize gives
 * ArrayOf the size.
 */
using System.Xml.Serialization;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_100
{
/// <summary>
/// ; struct TLSMeasurementOneFreq [11]
/// </summary>

	public class TLSMeasurementOneFreq11 : ArrayOf<TLSMeasurementOneFreq>
	{
		protected override int GetSize()
			{ return 11; }
	}
}
