/*
 * Serializable summary of one test setup: the instrument, the box and coupler-microphone serial
 * numbers, the battery and the coupler type, all fixed by the constructor.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	[DataContract]
	public class HitTest
	{
		/// <summary>
		/// Held by value, so later changes to the caller's variable do not reach this copy.
		/// </summary>
		[DataMember]
		public HearingInstrumentData HearingInstrumentData { get; }

		[DataMember]
		public string HitBoxSerialNumber { get; }

		[DataMember]
		public string HitBoxCouplerMicSerialNumber { get; }

		[DataMember]
		public Battery Battery { get; }

		[DataMember]
		public CouplerType CouplerType { get; }

		public HitTest(HearingInstrumentData hearingInstrumentData, string hitBoxSerialNumber, string hitBoxCouplerMicSerialNumber, Battery battery, CouplerType couplerType)
		{
			HearingInstrumentData = hearingInstrumentData;
			HitBoxSerialNumber = hitBoxSerialNumber;
			HitBoxCouplerMicSerialNumber = hitBoxCouplerMicSerialNumber;
			Battery = battery;
			CouplerType = couplerType;
		}
	}
}
